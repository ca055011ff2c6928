<%@ Control Language="C#" AutoEventWireup="false" Inherits="cylaria.Admin.admindesktop" %>
<asp:PlaceHolder id="placePortlet" runat="server" />
