/*
 * Adds the found values to ServiceResponse; the list is null until assigned, not empty.
 */
using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The values found.
    /// </summary>
    public class Response_GetFilterSearchListMetaDataValue : ServiceResponse
    {
        public List<DTO_MetaDataValue> ValueList { get; set; }
    }
}
