<%@ Control Language="C#" Inherits="cylaria.Module.window_edit" %>
<h3>Window</h3>
<table>
<tr><td>Title</td><td><asp:TextBox id="txtTitle" runat="server" /></td></tr>
<tr><td>Use frame</td><td><asp:CheckBox id="chkUseFrame" runat="server" /></td></tr>
<tr><td>Frame</td><td><asp:DropDownList id="ddlFramePath" runat="server" /></td></tr>
</table>
<asp:Button id="btnSave" runat="server" Text="Save" />
<asp:Button id="btnCancel" runat="server" Text="Cancel" />
