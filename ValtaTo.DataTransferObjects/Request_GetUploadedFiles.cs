namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the files uploaded for one listener.
    /// </summary>
    public class Request_GetUploadedFiles
    {
        public int ListenerId { get; set; }
    }
}
