namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The visual unit found.
    /// </summary>
    public class Response_GetVisualUnit : ServiceResponse
    {
        public DTO_VisualUnit VisualUnit { get; set; }
    }
}
