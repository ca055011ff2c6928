<%@ Control Language="C#" Inherits="cylaria.Module.module_view" %>
<h3>Module</h3>
<asp:HyperLink id="lnkDomainAdd" runat="server" Text="New domain" />
<asp:HyperLink id="lnkActionAdd" runat="server" Text="New action" Visible="false" />
<asp:Xml id="xmlModule" runat="server" />
<asp:Label id="lblMessage" runat="server" /><br />
<asp:Button id="btnGenDef" runat="server" Text="Write definition" />
<asp:Button id="btnCancel" runat="server" Text="Back" />
