/*
 * Adds no members; callers receive only what ServiceResponse defines.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_RemoveVisualUnitFromDashBoard : ServiceResponse
    {
    }
}
