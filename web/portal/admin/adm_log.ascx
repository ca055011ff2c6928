<%@ Control Language="C#" Inherits="cylaria.Admin.adm_log" %>
<h3>Log</h3>
<table>
<tr><td>From</td><td>To</td></tr>
<tr><td><asp:Calendar id="cldFrom" runat="server" /></td><td><asp:Calendar id="cldTo" runat="server" /></td></tr>
</table>
<asp:Button id="btnRun" runat="server" Text="Show" />
<asp:Xml id="xml" runat="server" />
