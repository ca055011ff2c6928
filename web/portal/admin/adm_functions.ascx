<%@ Control Language="C#" Inherits="cylaria.Admin.adm_functions" %>
<h3>Functions</h3>
<ul>
<li><asp:HyperLink id="lnkUser" runat="server" Text="Users" /></li>
<li><asp:HyperLink id="lnkDesktop" runat="server" Text="Desktops" /></li>
<li><asp:HyperLink id="lnkSite" runat="server" Text="Sites" /></li>
<li><asp:HyperLink id="lnkModule" runat="server" Text="Modules" /></li>
<li><asp:HyperLink id="lnkSQL" runat="server" Text="SQL" /></li>
<li><asp:HyperLink id="lnkData" runat="server" Text="Data" /></li>
<li><asp:HyperLink id="lnkLog" runat="server" Text="Log" /></li>
<li><asp:HyperLink id="lnkEmail" runat="server" Text="Send e-mail" /></li>
<li><asp:HyperLink id="lnkMigration" runat="server" Text="Migration" /></li>
</ul>
Your IP: <asp:Label id="lblIP" runat="server" />
<asp:Button id="btnClearCache" runat="server" Text="Clear cache" />
