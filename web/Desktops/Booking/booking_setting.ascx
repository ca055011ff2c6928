<%@ Control Language="C#" Inherits="Booking.booking_setting" %>
<h3>Booking settings</h3>
<table>
<tr><td>Send bookings to (e-mail)</td><td><asp:TextBox id="txtMailTo" runat="server" /></td></tr>
</table>
<asp:Button id="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button id="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
