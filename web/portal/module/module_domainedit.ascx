<%@ Control Language="C#" Inherits="cylaria.Module.domain_edit" %>
<h3>Domain</h3>
<table>
<tr><td>Module</td><td><asp:Label id="lblModuleID" runat="server" /></td></tr>
<tr><td>Keyword</td><td><asp:TextBox id="txtKeyword" runat="server" /></td></tr>
<tr><td>Name</td><td><asp:TextBox id="txtName" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox id="txtDescription" runat="server" /></td></tr>
</table>
<asp:Button id="btnSave" runat="server" Text="Save" />
<asp:Button id="btnDelete" runat="server" Text="Delete" Visible="false" />
<asp:Button id="btnBack" runat="server" Text="Back" />
