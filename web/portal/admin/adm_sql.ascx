<%@ Control Language="C#" Inherits="cylaria.Admin.adm_sql" %>
<h3>SQL</h3>
<asp:TextBox id="txtAuthenticate" runat="server" Visible="false" />
<asp:DropDownList id="ddlTablename" runat="server" />
<asp:Button id="btnTable" runat="server" Text="Columns" />
<asp:Button id="btnTree" runat="server" Text="Tables" /><br />
<asp:TextBox id="txtQuery" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /><br />
<asp:Button id="btnRun" runat="server" Text="Run" />
Rows: <asp:Label id="lblMessage" runat="server" />
<asp:DataGrid id="dgResult" runat="server" />
