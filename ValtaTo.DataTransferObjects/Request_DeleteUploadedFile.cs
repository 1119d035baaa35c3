namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks to delete one uploaded file of a listener.
    /// </summary>
    public class Request_DeleteUploadedFile
    {
        public int ListenerId { get; set; }
        public int UploadFileId { get; set; }
    }
}
