<%@ Control Language="C#" Inherits="cylaria.Control.Frame" %>
<%@ Register TagPrefix="cy" TagName="maxmin" Src="~/portal/controls/vsmaxmin.ascx" %>
<table class="frame" width="100%">
<tr><th class="frame_title"><asp:Label id="lblTitle" runat="server" /> <cy:maxmin id="ctlMaxMin" runat="server" /></th></tr>
<tr><td id="Body" runat="server"></td></tr>
</table>
