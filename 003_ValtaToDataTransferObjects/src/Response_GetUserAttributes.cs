using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The user attribute fields and the values each can take.
    /// </summary>
    public class Response_GetUserAttributes : ServiceResponse
    {
        public List<DTO_MetaData> UserAttributesFieldList { get; set; }
        public List<DTO_GetUserAttributesValues> UserAttributesValueList { get; set; }
    }
}
