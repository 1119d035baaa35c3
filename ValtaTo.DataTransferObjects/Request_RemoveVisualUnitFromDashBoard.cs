namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Takes one visual unit off a dashboard.
    /// </summary>
    public class Request_RemoveVisualUnitFromDashBoard
    {
        public int DashBoardId { get; set; }
        public int VisualUnitId { get; set; }
    }
}
