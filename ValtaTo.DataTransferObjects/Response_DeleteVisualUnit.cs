/*
 * Reply to a visual unit deletion; it adds nothing to ServiceResponse.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_DeleteVisualUnit : ServiceResponse
    {
    }
}
