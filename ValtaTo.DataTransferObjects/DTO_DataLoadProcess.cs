using System;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One data load run by a listener.
    /// </summary>
    public class DTO_DataLoadProcess
    {
        public int Id { get; set; }
        public int ListenerId { get; set; }
        public long LoadNumber { get; set; }
        public DateTime? StartedOn { get; set; }
        public DateTime? EndedOn { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
