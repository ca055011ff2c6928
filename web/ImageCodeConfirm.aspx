<%@ Page Language="C#" AutoEventWireup="false" Inherits="cylaria.Control.ImageCodeConfirm" %>
