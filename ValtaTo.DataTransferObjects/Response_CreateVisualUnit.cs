namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The id of the preview visual unit created.
    /// </summary>
    public class Response_CreateVisualUnit : ServiceResponse
    {
        public int TempVisualUnitId { get; set; }
    }
}
