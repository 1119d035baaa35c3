/*
 * Declares no fields or methods, so every value comes from its ServiceResponse base.
 */
using ValtaTo.DataTransferObjects;

namespace ValtaTo.DataTransferObjects
{
    public class Response_ToggleVUInEmailNotifications : ServiceResponse
    {
    }
}
