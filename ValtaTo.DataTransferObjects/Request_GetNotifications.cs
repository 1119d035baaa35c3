namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Carries nothing beyond the call itself.
    /// </summary>
    public class Request_GetNotifications
    {
    }
}
