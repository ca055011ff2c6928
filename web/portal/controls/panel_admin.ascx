<%@ Control Language="C#" Inherits="cylaria.Module.panel_admin" %>
<div class="panel_admin">
Module <asp:DropDownList id="ddlModule" runat="server" AutoPostBack="true" />
Action <asp:DropDownList id="ddlAction" runat="server" />
Panel <asp:DropDownList id="ddlPanel" runat="server" />
<asp:Button id="btnAdd" runat="server" Text="Add" />
<asp:Button id="btnAdmin" runat="server" Text="Admin" />
</div>
