<%@ Control Language="C#" Inherits="cylaria.Authentication.userdesktops" %>
<asp:PlaceHolder id="placePortlet" runat="server" />
