<%@ Control Language="C#" Inherits="cylaria.Authentication.user_list" %>
<h3>Users</h3>
<asp:DataGrid id="dgUsers" runat="server" />
