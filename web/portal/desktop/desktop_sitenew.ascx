<%@ Control Language="C#" Inherits="cylaria.Module.desktop_sitenew" %>
<h3>New site</h3>
<asp:Label id="lblMessage" runat="server" ForeColor="Red" Visible="false" />
<table>
<tr><td>Site name</td><td><asp:TextBox id="txtSiteName" runat="server" /></td></tr>
<tr><td>Title</td><td><asp:TextBox id="txtTitle" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox id="txtDescription" runat="server" /></td></tr>
<tr><td>Skin</td><td><asp:DropDownList id="ddlSkin" runat="server" /></td></tr>
</table>
<asp:Button id="btnSave" runat="server" Text="Save" />
<asp:Button id="btnCancel" runat="server" Text="Cancel" />
