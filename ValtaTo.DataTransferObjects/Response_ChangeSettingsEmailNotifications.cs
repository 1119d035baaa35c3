/*
 * Declares no members of its own, so its whole content is inherited from ServiceResponse.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_ChangeSettingsEmailNotifications : ServiceResponse
    {
    }
}
