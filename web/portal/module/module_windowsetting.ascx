<%@ Control Language="C#" Inherits="cylaria.Module.window_setting" %>
<asp:PlaceHolder id="ph" runat="server" />
