using System;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One notification row; NotificationType is stored by its enum name.
    /// </summary>
    public class DTO_Notification
    {
        public DateTime CreatedOn { get; set; }
        public int CreatedUserId { get; set; }
        public Helper.NotificationType NotificationType { get; set; }
    }
}
