<%@ Page Language="C#" Inherits="cylaria.Control.vsadmin" %>
<%@ Register TagPrefix="cy" Namespace="cylaria.Core" Assembly="cylaria.Core" %>
<html>
<head runat="server"><title>Administration</title><asp:PlaceHolder id="phMetaData" runat="server" /></head>
<body>
<cy:vsHtmlForm id="aspnetForm" runat="server" enctype="multipart/form-data">
<asp:PlaceHolder id="phHeader" runat="server" />
<asp:PlaceHolder id="phAdminPanel" runat="server" />
<asp:PlaceHolder id="phFooter" runat="server" />
</cy:vsHtmlForm>
</body>
</html>
