using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The user attribute fields, the values each can take, and the values the user has saved;
    /// ProviderId is the user's provider, -1 for none.
    /// </summary>
    public class Response_GetUserAttributes : ServiceResponse
    {
        public List<DTO_MetaData> UserAttributesFieldList { get; set; }
        public List<DTO_GetUserAttributesValues> UserAttributesValueList { get; set; }
        public List<DTO_UserAttribute> UserSavedAttributes { get; set; }
        public int ProviderId { get; set; }
    }
}
