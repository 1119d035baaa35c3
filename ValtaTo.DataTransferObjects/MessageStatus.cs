namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Outcome of a service call: the status, one operation message and the messages by field.
    /// A new status is Failure until a call sets it.
    /// </summary>
    public class MessageStatus
    {
        public enum StatusType
        {
            Failure = 0,
            Success = 1,
        }

        public StatusType OperationStatus { get; set; }
        public MessageResult OperationResult { get; set; }
        public MessageResults MessageResults { get; set; }

        public MessageStatus()
        {
            OperationStatus = StatusType.Failure;
            OperationResult = new MessageResult();
            MessageResults = new MessageResults();
        }
    }
}
