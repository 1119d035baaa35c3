namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Places one visual unit on a dashboard.
    /// </summary>
    public class Request_AddVisualUnitToDashBoard
    {
        public int DashBoardId { get; set; }
        public int VisualUnitId { get; set; }
    }
}
