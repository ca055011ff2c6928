<%@ Control Language="C#" Inherits="cylaria.Paging.vsPaging" %>
<table id="tblPaging" runat="server" class="paging">
<tr><td><asp:HyperLink id="lnkFirst" runat="server" Text="First" /> <asp:HyperLink id="lnkBack" runat="server" Text="Back" />
<asp:Xml id="xmlPaging" runat="server" />
<asp:HyperLink id="lnkNext" runat="server" Text="Next" /> <asp:HyperLink id="lnkLast" runat="server" Text="Last" /></td></tr>
</table>
