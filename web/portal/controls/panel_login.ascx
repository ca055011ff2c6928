<%@ Control Language="C#" Inherits="cylaria.Control.panel_login" %>
<span class="panel_login"><asp:HyperLink id="lnkLogin" runat="server" Text="Sign in" /> | <asp:HyperLink id="lnkRegister" runat="server" Text="Register" /></span>
