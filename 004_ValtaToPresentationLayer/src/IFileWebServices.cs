using System.ServiceModel;


namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// WCF contract for file upload calls.
    /// </summary>
    [ServiceContract]
    public interface IFileWebServices
    {
        [OperationContract]
        UploadFileResponse UploadFile(UploadFileRequest request);
    }
}
