namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one listener.
    /// </summary>
    public class Request_GetListener
    {
        public int ListenerId { get; set; }
    }
}
