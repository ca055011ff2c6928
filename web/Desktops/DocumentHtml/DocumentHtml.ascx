<%@ Control Language="C#" Inherits="DocumentHtml.DocumentHtml" %>
<asp:Label id="lblContent" runat="server" />
<asp:HyperLink id="lnkEdit" runat="server" Text="Edit" />
