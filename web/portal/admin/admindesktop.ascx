<%@ Control Language="C#" Inherits="cylaria.Admin.admindesktop" %>
<asp:PlaceHolder id="placePortlet" runat="server" />
