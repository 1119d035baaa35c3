namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the visual units of one dashboard.
    /// </summary>
    public class Request_GetDashBoardVisualUnits
    {
        public int DashBoardId { get; set; }
    }
}
