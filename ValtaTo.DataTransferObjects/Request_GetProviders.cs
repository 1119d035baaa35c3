namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the providers whose name contains FindText.
    /// </summary>
    public class Request_GetProviders
    {
        public string FindText { get; set; }
    }
}
