<%@ Control Language="C#" Inherits="cylaria.Module.module_edit" %>
<h3>Module</h3>
<table>
<tr><td>ModuleID</td><td><asp:TextBox id="txtModuleID" runat="server" /><asp:Label id="lblModuleID" runat="server" Visible="false" /></td></tr>
<tr><td>Name</td><td><asp:TextBox id="txtName" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox id="txtDescription" runat="server" /></td></tr>
</table>
<asp:Button id="btnSave" runat="server" Text="Save" />
<asp:Button id="btnDelete" runat="server" Text="Delete" Visible="false" />
<asp:Button id="btnBack" runat="server" Text="Back" />
