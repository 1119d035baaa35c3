<%@ WebHandler Language="C#" CodeBehind="src/UploadFileHandler.ashx.cs" Class="ValtaTo.PresentationLayer.UploadFileHandler" %>
