namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the signed-in user's settings of the visual units on one dashboard.
    /// </summary>
    public class Request_GetUserVisualUnitsInfo
    {
        public int DashBoardId { get; set; }
    }
}
