<%@ Control Language="C#" Inherits="DocumentHtml.DocumentEdit" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBox" %>
<FTB:FreeTextBox id="ftbContent" runat="server" Rows="15" Columns="80" /><br />
Cache time (minutes) <asp:TextBox id="txtCacheTime" runat="server" /> <asp:Label id="lblReminder" runat="server" /><br />
<asp:Button id="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
