<%@ Control Language="C#" Inherits="cylaria.Module.module_list" %>
<h3>Modules</h3>
<asp:HyperLink id="lnkNew" runat="server" Text="New module" />
<asp:Xml id="xmlList" runat="server" />
<p>Definition <asp:DropDownList id="ddlDefinions" runat="server" />
<asp:Button id="btnImport" runat="server" Text="Import" />
<asp:Button id="btnCancel" runat="server" Text="Cancel" /></p>
