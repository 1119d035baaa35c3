namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one visual unit.
    /// </summary>
    public class Request_GetVisualUnit
    {
        public int VisualUnitId { get; set; }
    }
}
