<%@ Control Language="C#" Inherits="cylaria.Control.panel_control" %>
<%@ Register TagPrefix="cy" TagName="login" Src="panel_login.ascx" %>
<%@ Register TagPrefix="cy" TagName="logout" Src="panel_logout.ascx" %>
<cy:login id="vslogin" runat="server" /><cy:logout id="vslogout" runat="server" />
