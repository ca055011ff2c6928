<%@ Control Language="C#" Inherits="cylaria.Module.desktop_edit" %>
<h3>Desktop</h3>
<table>
<tr><td>Site</td><td><asp:DropDownList id="ddlSites" runat="server" /></td></tr>
<tr><td>Desktop name</td><td><asp:TextBox id="txtDesktopName" runat="server" /></td></tr>
<tr><td>Title</td><td><asp:TextBox id="txtTitle" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox id="txtDescription" runat="server" /></td></tr>
<tr><td>Order</td><td><asp:TextBox id="txtOrderIndex" runat="server" /></td></tr>
<tr><td>Home page</td><td><asp:CheckBox id="chkIsHome" runat="server" /></td></tr>
<tr><td>Layout</td><td><asp:DropDownList id="ddlPath" runat="server" /></td></tr>
</table>
<asp:Button id="btnSave" runat="server" Text="Save" />
<asp:Button id="btnDelete" runat="server" Text="Delete" Visible="false" />
<asp:Button id="btnBack" runat="server" Text="Back" />
