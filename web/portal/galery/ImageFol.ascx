<%@ Control Language="C#" AutoEventWireup="false" Inherits="cylaria.ImageGalery.ImageFol" %>
<h3>Folders</h3>
<asp:Xml id="xmlTransformer" runat="server" />
New folder <asp:TextBox id="txtFolderName" runat="server" /> <asp:Button id="btnAdd" runat="server" Text="Create" />
