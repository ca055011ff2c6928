<%@ Control Language="C#" Inherits="cylaria.Admin.adm_sendemail" %>
<h3>Send e-mail</h3>
<table>
<tr><td>To</td><td><asp:TextBox id="txtTo" runat="server" /></td></tr>
<tr><td>Subject</td><td><asp:TextBox id="txtSubject" runat="server" /></td></tr>
<tr><td>Content</td><td><asp:TextBox id="txtContent" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
</table>
<asp:Button id="btnSend" runat="server" Text="Send" />
