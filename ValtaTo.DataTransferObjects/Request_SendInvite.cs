/*
 * Holds a request to send invitations: a list of DTO_Invitee entries and the text of the
 * accompanying email message.
 */
using System.Collections.Generic; 

namespace ValtaTo.DataTransferObjects
{
    public class Request_SendInvite
    {
        private List<DTO_Invitee> invitees; 
        public List<DTO_Invitee> Invitees { get { return this.invitees; } set { this.invitees = value; } }
        private string emailMessage; 
        public string EmailMessage { get { return this.emailMessage; } set { this.emailMessage = value; } }
        public Request_SendInvite()
        {
            // Starting with an empty list lets callers add invitees directly without creating the
            // list first.
            this.Invitees = new List<DTO_Invitee>();
        }
    }
}
