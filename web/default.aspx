<%@ Page Language="C#" Inherits="cylaria.Control.vsdefault" %>
<%@ Register TagPrefix="cy" Namespace="cylaria.Core" Assembly="cylaria.Core" %>
<html>
<head runat="server"><asp:PlaceHolder id="phMetaData" runat="server" /></head>
<body>
<cy:vsHtmlForm id="aspnetForm" runat="server">
<asp:PlaceHolder id="phAdmin" runat="server" />
<asp:PlaceHolder id="phDesktop" runat="server" />
</cy:vsHtmlForm>
</body>
</html>
