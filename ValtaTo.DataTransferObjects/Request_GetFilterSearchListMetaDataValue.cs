using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the values of one field that match the given values.
    /// </summary>
    public class Request_GetFilterSearchListMetaDataValue
    {
        public int MetaDataId { get; set; }
        public List<string> FilterValues { get; set; }
    }
}
