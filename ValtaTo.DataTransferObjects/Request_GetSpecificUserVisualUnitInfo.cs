namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the signed-in user's settings of one visual unit.
    /// </summary>
    public class Request_GetSpecificUserVisualUnitInfo
    {
        public int VisualUnitId { get; set; }
    }
}
