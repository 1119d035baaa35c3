/*
 * Empty response type; it carries only what ServiceResponse itself defines.
 */
namespace ValtaTo.PresentationLayer
{
    public class ResponseUploadFileHandler : ValtaTo.DataTransferObjects.ServiceResponse
    {
    }
}
