<%@ Control Language="C#" Inherits="cylaria.Authentication.user_private" %>
<h3>My details</h3>
<table>
<tr><td>User name</td><td><asp:Label id="lblUserName" runat="server" /></td></tr>
<tr><td>Full name</td><td><asp:Label id="lblFullname" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:Label id="lblEmail" runat="server" /></td></tr>
<tr><td>Registered</td><td><asp:Label id="lblRegistedDate" runat="server" /></td></tr>
</table>
