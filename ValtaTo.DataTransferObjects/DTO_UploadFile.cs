using System;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One file uploaded for a listener.
    /// </summary>
    public class DTO_UploadFile
    {
        public int UserId { get; set; }
        public int ListenerId { get; set; }
        public string OriginalFileName { get; set; }
        public DateTime OriginalFileModifiedDate { get; set; }
        public string LoadFileName { get; set; }
    }
}
