<%@ Control Language="C#" Inherits="cylaria.Control.vsdesktop" %>
<%@ Register TagPrefix="cy" TagName="panel" Src="~/portal/controls/panel_control.ascx" %>
<%@ Register TagPrefix="cy" TagName="typing" Src="~/portal/controls/vstyping.ascx" %>
<table class="desktop" width="100%">
<tr><td colspan="3" class="topbar"><cy:panel id="ctlPanel" runat="server" /><cy:typing id="ctlTyping" runat="server" /></td></tr>
<tr>
<td id="LeftPanel" runat="server" class="leftpanel" valign="top"></td>
<td id="CenterPanel" runat="server" class="centerpanel" valign="top"></td>
<td id="RightPanel" runat="server" class="rightpanel" valign="top"></td>
</tr>
</table>
