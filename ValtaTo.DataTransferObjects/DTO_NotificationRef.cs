using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One reference of a notification; NotificationId is stamped on it once the notification is stored.
    /// </summary>
    public class DTO_NotificationRef
    {
        public int NotificationId { get; set; }
        public Helper.NotificationRefType RefType { get; set; }
        public int RefIdValue { get; set; }
        public string RefStringValue { get; set; }
    }
}
