namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One message, and the field it is about.
    /// </summary>
    public class MessageResult
    {
        public string Message { get; set; }
        public string Field { get; set; }
    }
}
