/*
 * Has no body of its own and relies entirely on members inherited from ServiceResponse.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_UploadFile : ServiceResponse
    {
    }
}
