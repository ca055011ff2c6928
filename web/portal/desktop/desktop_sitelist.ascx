<%@ Control Language="C#" Inherits="cylaria.Module.desktop_sitelist" %>
<h3>Sites</h3>
<asp:HyperLink id="lnkNew" runat="server" Text="New site" />
<asp:Xml id="xmlList" runat="server" />
