<%@ Control Language="C#" Inherits="cylaria.ImageGalery.ImageFile" %>
<%@ Register TagPrefix="cy" TagName="vspaging" Src="~/portal/controls/vspaging.ascx" %>
<h3>Images</h3>
<asp:Xml id="xmlTransformer" runat="server" />
<cy:vspaging id="paging" runat="server" />
Upload image <asp:FileUpload id="uploadFile" runat="server" /> <asp:Button id="btnUpload" runat="server" Text="Upload" />
