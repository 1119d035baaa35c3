<%@ Application Codebehind="Global.asax.cs" Inherits="ValtaTo.PresentationLayer.Global" Language="C#" %>
