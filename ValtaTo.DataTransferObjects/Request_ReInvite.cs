namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Invites one person again.
    /// </summary>
    public class Request_ReInvite
    {
        public DTO_Invitee Invitee { get; set; }
    }
}
