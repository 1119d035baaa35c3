using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user's notifications.
    /// </summary>
    public class Response_GetNotifications : ServiceResponse
    {
        public List<DTO_NotificationMessage> NotificationMessages { get; set; }
    }
}
