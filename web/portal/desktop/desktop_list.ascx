<%@ Control Language="C#" Inherits="cylaria.Module.desktop_list" %>
<%@ Register TagPrefix="cy" TagName="paging" Src="~/portal/controls/vspaging.ascx" %>
<h3>Desktops</h3>
<asp:HyperLink id="lnkNew" runat="server" Text="New desktop" />
<asp:Button id="btnResetHome" runat="server" Text="Reset home page cache" />
<asp:Xml id="xmlList" runat="server" />
<cy:paging id="kpage" runat="server" />
