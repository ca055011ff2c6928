<%@ Control Language="C#" AutoEventWireup="false" Inherits="cylaria.Authentication.userdesktops" %>
<asp:PlaceHolder id="placePortlet" runat="server" />
