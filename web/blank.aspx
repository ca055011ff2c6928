<%@ Page Language="C#" Inherits="cylaria.Control.vsBlankPage" %>
<html><body></body></html>
