namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Includes one visual unit in the signed-in user's e-mail notifications, or leaves it out.
    /// </summary>
    public class Request_ToggleVUInEmailNotifications
    {
        public int VisualUnitId { get; set; }
        public int Toggle { get; set; }
    }
}
