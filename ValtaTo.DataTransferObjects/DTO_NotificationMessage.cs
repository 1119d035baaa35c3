using System.Collections.Generic;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One notification as shown to the user, with the references it was built from.
    /// </summary>
    public class DTO_NotificationMessage
    {
        public int Id { get; set; }
        public Helper.NotificationType Type { get; set; }
        public string CreatedOnFull { get; set; }
        public string CreatedOnDiff { get; set; }
        public bool New { get; set; }
        public string Message { get; set; }
        public List<DTO_NotificationMessageRef> References { get; set; }

        public DTO_NotificationMessage()
        {
            References = new List<DTO_NotificationMessageRef>();
        }
    }
}
