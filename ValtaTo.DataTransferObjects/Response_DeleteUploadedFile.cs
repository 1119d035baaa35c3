/*
 * Adds nothing to ServiceResponse, so it carries only what that base class defines.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_DeleteUploadedFile : ServiceResponse
    {
    }
}
