<%@ WebHandler Language="C#" CodeBehind="UploadFileHandler.ashx.cs" Class="ValtaTo.PresentationLayer.UploadFileHandler" %>
