<%@ Control Language="C#" Inherits="cylaria.Control.vsBlankControl" %>
