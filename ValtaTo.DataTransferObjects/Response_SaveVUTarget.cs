namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The id of the target saved.
    /// </summary>
    public class Response_SaveVUTarget : ServiceResponse
    {
        public int TargetId { get; set; }
    }
}
