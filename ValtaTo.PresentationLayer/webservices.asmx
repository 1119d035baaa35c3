<%@ WebService Language="C#" CodeBehind="webservices.cs" Class="ValtaTo.PresentationLayer.webservices" %>
