using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The people the signed-in user has invited.
    /// </summary>
    public class Response_GetInvitees : ServiceResponse
    {
        public List<DTO_Invitee> Invitees { get; set; }
    }
}
