namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The listener found; it starts empty.
    /// </summary>
    public class Response_GetListener : ServiceResponse
    {
        public DTO_DataLoadListener ListenerInfo { get; set; }

        public Response_GetListener()
        {
            ListenerInfo = new DTO_DataLoadListener();
        }
    }
}
