<%@ Control Language="C#" Inherits="cylaria.Module.window_move" %>
