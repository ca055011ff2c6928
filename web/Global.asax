<%@ Application Language="C#" Inherits="cylaria.Core.vsGlobal" %>
