namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the short description of one visual unit.
    /// </summary>
    public class Request_GetBriefVisualUnitInfo
    {
        public int VisualUnitId { get; set; }
    }
}
