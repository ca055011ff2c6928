<%@ Control Language="C#" Inherits="cylaria.Module.action_edit" %>
<h3>Action</h3>
<table>
<tr><td>Domain</td><td><asp:Label id="lblDomain" runat="server" /></td></tr>
<tr><td>Keyword</td><td><asp:TextBox id="txtKeyword" runat="server" /></td></tr>
<tr><td>Control</td><td><asp:DropDownList id="ddlControlPath" runat="server" /></td></tr>
<tr><td>Setting</td><td><asp:DropDownList id="ddlSettingPath" runat="server" /></td></tr>
<tr><td>View</td><td><asp:CheckBox id="chkIsView" runat="server" /></td></tr>
</table>
<asp:Button id="btnSave" runat="server" Text="Save" />
<asp:Button id="btnDelete" runat="server" Text="Delete" Visible="false" />
<asp:Button id="btnBack" runat="server" Text="Back" />
