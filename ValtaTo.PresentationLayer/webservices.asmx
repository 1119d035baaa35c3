<%@ WebService Language="C#" CodeBehind="src/webservices.cs" Class="ValtaTo.PresentationLayer.webservices" %>
