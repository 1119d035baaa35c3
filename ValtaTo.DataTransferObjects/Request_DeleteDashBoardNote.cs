namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks to delete one dashboard note.
    /// </summary>
    public class Request_DeleteDashBoardNote
    {
        public int NoteId { get; set; }
    }
}
