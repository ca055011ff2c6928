<%@ Control Language="C#" Inherits="Booking.booking_room" %>
<h3>Room booking</h3>
<asp:Label id="lblMessage" runat="server" ForeColor="Red" />
<table>
<tr><td>Salutation</td><td><asp:TextBox id="txtSalutation" runat="server" /></td></tr>
<tr><td>Full name</td><td><asp:TextBox id="txtFullName" runat="server" /></td></tr>
<tr><td>Phone</td><td><asp:TextBox id="txtPhone" runat="server" /></td></tr>
<tr><td>Fax</td><td><asp:TextBox id="txtFax" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="txtEmail" runat="server" /></td></tr>
<tr><td>Address</td><td><asp:TextBox id="txtAddress" runat="server" /></td></tr>
<tr><td>City</td><td><asp:TextBox id="txtCity" runat="server" /></td></tr>
<tr><td>Country</td><td><asp:TextBox id="txtCountry" runat="server" /></td></tr>
<tr><td>Room</td><td><asp:DropDownList id="ddlRoom" runat="server">
<asp:ListItem>Single</asp:ListItem>
<asp:ListItem>Double</asp:ListItem>
<asp:ListItem>Twin</asp:ListItem>
<asp:ListItem>Suite</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>Arrival (month, day, year)</td><td><asp:DropDownList id="ddlMonthAr" runat="server" /> <asp:DropDownList id="ddlDayAr" runat="server" /> <asp:DropDownList id="ddlYearAr" runat="server" /></td></tr>
<tr><td>Departure (month, day, year)</td><td><asp:DropDownList id="ddlMonthDep" runat="server" /> <asp:DropDownList id="ddlDayDep" runat="server" /> <asp:DropDownList id="ddlYearDep" runat="server" /></td></tr>
<tr><td>Information</td><td><asp:TextBox id="txtInfomation" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>Code</td><td><asp:TextBox id="txtCodeConfirm" runat="server" /> <img src="/ImageCodeConfirm.aspx" alt="code" /></td></tr>
</table>
<asp:Button id="btnSubmit" runat="server" Text="Book" OnClick="btnSubmit_Click" />
