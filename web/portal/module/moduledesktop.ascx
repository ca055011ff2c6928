<%@ Control Language="C#" Inherits="cylaria.Module.module" %>
<asp:PlaceHolder id="placePorlet" runat="server" />
