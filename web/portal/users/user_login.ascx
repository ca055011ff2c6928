<%@ Control Language="C#" Inherits="cylaria.Authentication.user_login" %>
<h3>Sign in</h3>
<asp:Label id="lblMessage" runat="server" ForeColor="Red" />
<table>
<tr><td>User name</td><td><asp:TextBox id="txtUserName" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" /></td></tr>
</table>
<asp:Button id="btnLogin" runat="server" Text="Sign in" />
