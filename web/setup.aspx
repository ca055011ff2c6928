<%@ Page Language="C#" Inherits="cylaria.Control.vsSetup" %>
<html>
<head><title>Setup</title></head>
<body>
<form id="frmSetup" runat="server">
<h2>Portal setup: <asp:Label id="lblSiteName" runat="server" /></h2>
<asp:Label id="lblError" runat="server" ForeColor="Red" Visible="false" />
<table>
<tr><td>Title</td><td><asp:TextBox id="txtTitle" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox id="txtDescription" runat="server" /></td></tr>
<tr><td>Admin name</td><td><asp:TextBox id="txtUserAdmin" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Confirm</td><td><asp:TextBox id="txtConfirm" runat="server" TextMode="Password" /></td></tr>
<tr><td>Full name</td><td><asp:TextBox id="txtFullName" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="txtEmail" runat="server" /></td></tr>
</table>
<asp:Button id="btnSetup" runat="server" Text="Setup" />
</form>
</body>
</html>
