/*
 * Reply that adds one integer, the count of new notifications, to what ServiceResponse provides.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_GetNewNotificationCount : ServiceResponse
    {
        private int notificationCount; 
        public int NotificationCount { get { return this.notificationCount; } set { this.notificationCount = value; } }
    }
}
