<%@ Control Language="C#" Inherits="cylaria.Authentication.user_register" %>
<h3>Register</h3>
<asp:Label id="lblMessage" runat="server" ForeColor="Red" />
<table>
<tr><td>User name</td><td><asp:TextBox id="txtUserName" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Confirm password</td><td><asp:TextBox id="txtConfirm" runat="server" TextMode="Password" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="txtEmail" runat="server" /></td></tr>
<tr><td>Full name</td><td><asp:TextBox id="txtFullName" runat="server" /></td></tr>
</table>
<asp:Button id="btnRegister" runat="server" Text="Register" />
