namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A visual unit to save as a new one, and the dashboard to place it on (0 for none).
    /// </summary>
    public class Request_SaveAsNewVisualUnit
    {
        public DTO_VisualUnit VisualUnit { get; set; }
        public int DashBoardId { get; set; }
    }
}
