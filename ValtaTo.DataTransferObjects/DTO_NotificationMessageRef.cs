using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One reference of a notification message.
    /// </summary>
    public class DTO_NotificationMessageRef
    {
        public Helper.NotificationRefType RefType { get; set; }
        public int RefIdValue { get; set; }
        public string RefStringValue { get; set; }
    }
}
