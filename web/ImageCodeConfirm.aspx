<%@ Page Language="C#" Inherits="cylaria.Control.ImageCodeConfirm" %>
