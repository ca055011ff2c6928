<%@ Control Language="C#" Inherits="cylaria.Control.panel_logout" %>
<span class="panel_logout"><asp:HyperLink id="lnkPrivateInfo" runat="server" /> | <asp:HyperLink id="lnkLogOut" runat="server" Text="Sign out" /></span>
