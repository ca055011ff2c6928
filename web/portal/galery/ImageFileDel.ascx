<%@ Control Language="C#" Inherits="cylaria.ImageGalery.ImageFileDel" %>
<h3>Delete image</h3>
Delete the image <asp:Label id="lblFile" runat="server" />?
<asp:Button id="btnDelete" runat="server" Text="Delete" /> <asp:Button id="btnBack" runat="server" Text="Back" />
