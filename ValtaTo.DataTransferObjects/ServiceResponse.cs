namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Base of every response; Status is created here, so callers set its OperationStatus at once.
    /// </summary>
    public class ServiceResponse
    {
        public MessageStatus Status { get; set; }

        public ServiceResponse()
        {
            Status = new MessageStatus();
        }
    }
}
