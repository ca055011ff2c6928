<%@ Control Language="C#" Inherits="cylaria.Module.desktop" %>
<asp:PlaceHolder id="placePorlet" runat="server" />
