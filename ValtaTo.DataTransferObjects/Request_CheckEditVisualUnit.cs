namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks who else uses one visual unit before it is edited.
    /// </summary>
    public class Request_CheckEditVisualUnit
    {
        public int VisualUnitId { get; set; }
    }
}
