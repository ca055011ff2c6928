<%@ Control Language="C#" Inherits="Booking.booking_flight" %>
<h3>Flight booking</h3>
<asp:Label id="lblMessage" runat="server" ForeColor="Red" />
<table>
<tr><td>From</td><td><asp:DropDownList id="ddlFrom" runat="server" /></td></tr>
<tr><td>To</td><td><asp:DropDownList id="ddlTo" runat="server" /></td></tr>
<tr><td>Departure (dd/mm/yyyy)</td><td><asp:TextBox id="txtDeparture" runat="server" /></td></tr>
<tr><td>Return (dd/mm/yyyy)</td><td><asp:TextBox id="txtReturn" runat="server" /></td></tr>
<tr><td>Travelers</td><td><asp:DropDownList id="ddlTravelers" runat="server" /></td></tr>
<tr><td>Code</td><td><asp:TextBox id="txtCodeConfirm" runat="server" /> <img src="/ImageCodeConfirm.aspx" alt="code" /></td></tr>
</table>
<asp:Button id="btnBook" runat="server" Text="Book" OnClick="btnBook_Click" />
