namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The id of the preview visual unit created to explore.
    /// </summary>
    public class Response_ExploreVisualUnit : ServiceResponse
    {
        public int TempVisualUnitId { get; set; }
    }
}
