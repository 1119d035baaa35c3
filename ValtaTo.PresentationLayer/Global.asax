<%@ Application Codebehind="src/Global.asax.cs" Inherits="ValtaTo.PresentationLayer.Global" Language="C#" %>
