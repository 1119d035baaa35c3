namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the customer's listeners, filtered by availability ("Y"/"N").
    /// </summary>
    public class Request_GetListeners
    {
        public string Available { get; set; }
    }
}
