using System;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The id and time of the note added.
    /// </summary>
    public class Response_AddNewDashBoardNote : ServiceResponse
    {
        public int DashBoardNoteId { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
