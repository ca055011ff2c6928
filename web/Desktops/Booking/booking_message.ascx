<%@ Control Language="C#" Inherits="Booking.booking_message" %>
<asp:Label id="lblInfo" runat="server" />
