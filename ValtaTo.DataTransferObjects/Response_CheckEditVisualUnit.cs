namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// How many other users and how many dashboards use the visual unit.
    /// </summary>
    public class Response_CheckEditVisualUnit : ServiceResponse
    {
        public int UsersUsingVUs { get; set; }
        public int DashBoardsUsingVUs { get; set; }
    }
}
