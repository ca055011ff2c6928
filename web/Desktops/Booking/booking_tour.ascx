<%@ Control Language="C#" Inherits="Booking.booking_tour" %>
<h3>Tour booking</h3>
<asp:Label id="lblMessage" runat="server" ForeColor="Red" />
<table>
<tr><td>Guest name</td><td><asp:TextBox id="txtGuestName" runat="server" /></td></tr>
<tr><td>Guest type</td><td><asp:RadioButtonList id="radGuestType" runat="server">
<asp:ListItem>Individual</asp:ListItem>
<asp:ListItem>Family</asp:ListItem>
<asp:ListItem>Group</asp:ListItem>
</asp:RadioButtonList></td></tr>
<tr><td>City</td><td><asp:TextBox id="txtCity" runat="server" /></td></tr>
<tr><td>Country</td><td><asp:TextBox id="txtCountry" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="txtEmail" runat="server" /></td></tr>
<tr><td>Alternate e-mail</td><td><asp:TextBox id="txtAlternateEmail" runat="server" /></td></tr>
<tr><td>Adults</td><td><asp:TextBox id="txtAdult" runat="server" /></td></tr>
<tr><td>Children</td><td><asp:TextBox id="txtChild" runat="server" /></td></tr>
<tr><td>Detail</td><td><asp:TextBox id="txtDetail" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>Code</td><td><asp:TextBox id="txtCodeConfirm" runat="server" /> <img src="/ImageCodeConfirm.aspx" alt="code" /></td></tr>
</table>
<asp:Button id="btnSubmit" runat="server" Text="Book" OnClick="btnSubmit_Click" />
