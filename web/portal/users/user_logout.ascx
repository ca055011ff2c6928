<%@ Control Language="C#" Inherits="cylaria.Authentication.user_logout" %>
