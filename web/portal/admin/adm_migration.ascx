<%@ Control Language="C#" Inherits="cylaria.Admin.adm_migration" %>
<h3>Migration</h3>
<table>
<tr><td>Table</td><td><asp:DropDownList id="ddlTable" runat="server" /></td></tr>
<tr><td>From site</td><td><asp:TextBox id="txtFromSite" runat="server" /></td></tr>
<tr><td>To site</td><td><asp:TextBox id="txtToSite" runat="server" /></td></tr>
</table>
<asp:Button id="btnRun" runat="server" Text="Run" />
