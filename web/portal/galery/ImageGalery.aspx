<%@ Page Language="C#" Inherits="cylaria.ImageGalery.ImageGalery" %>
<%@ Register TagPrefix="cy" TagName="ImageFol" Src="ImageFol.ascx" %>
<%@ Register TagPrefix="cy" TagName="ImageFile" Src="ImageFile.ascx" %>
<html>
<head><title>Image gallery</title>
<script type="text/javascript">function doSelect(url) { window.prompt('Image URL', url); }</script>
</head>
<body>
<form id="frmGalery" runat="server" enctype="multipart/form-data">
<table id="tbl" runat="server">
<tr><td><cy:ImageFol id="imageFol" runat="server" /></td></tr>
<tr><td><cy:ImageFile id="imageFile" runat="server" /></td></tr>
</table>
<asp:PlaceHolder id="ph" runat="server" />
</form>
</body>
</html>
