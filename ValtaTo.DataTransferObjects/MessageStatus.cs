namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Outcome of a service call: the status, one operation message and the messages by field.
    /// A new status is Fail until a call sets it.
    /// </summary>
    public class MessageStatus
    {
        /// <summary>
        /// Each spelling names one of two values: the failure names are all Fail and the success
        /// names are all Success.
        /// </summary>
        public enum StatusType
        {
            Fail = 0,
            Failure = Fail,
            Error = Fail,
            Success = 1,
            SUCCESS = Success,
            success = Success,
            Ok = Success,
        }

        public StatusType OperationStatus { get; set; }
        public MessageResult OperationResult { get; set; }
        public MessageResults MessageResults { get; set; }

        public MessageStatus()
        {
            OperationStatus = StatusType.Fail;
            OperationResult = new MessageResult();
            MessageResults = new MessageResults();
        }
    }
}
