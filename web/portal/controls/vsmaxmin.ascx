<%@ Control Language="C#" Inherits="cylaria.Control.vsMaxMin" %>
<a id="Body_h" runat="server">hide</a> <a id="Body_s" runat="server">show</a>
