namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The role dashboards with their details; the same reply as Response_GetRoleDashBoards.
    /// </summary>
    public class Response_GetRoleDashBoards_Details : Response_GetRoleDashBoards
    {
    }
}
