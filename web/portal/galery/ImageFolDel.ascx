<%@ Control Language="C#" Inherits="cylaria.ImageGalery.ImageFolDel" %>
<h3>Delete folder</h3>
Delete the folder <asp:Label id="lblFolder" runat="server" /> and everything in it?
<asp:Button id="btnDelete" runat="server" Text="Delete" /> <asp:Button id="btnBack" runat="server" Text="Back" />
