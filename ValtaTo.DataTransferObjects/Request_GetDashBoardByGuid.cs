namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one dashboard by its guid.
    /// </summary>
    public class Request_GetDashBoardByGuid
    {
        public string DashBoardGuid { get; set; }
    }
}
