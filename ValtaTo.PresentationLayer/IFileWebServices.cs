/*
 * WCF contract with one operation mapping an upload-file request to its response.
 */
using System.ServiceModel;
using ValtaTo.DataTransferObjects;


namespace ValtaTo.PresentationLayer
{
    [ServiceContract]
    public interface IFileWebServices
    {
        [OperationContract]
        Response_UploadFile UploadFile(Request_UploadFile request);
    }
}
