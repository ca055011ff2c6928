<%@ Control Language="C#" Inherits="cylaria.Control.vsTyping" %>
