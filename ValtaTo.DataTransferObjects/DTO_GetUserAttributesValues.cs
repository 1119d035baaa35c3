/*
 * Pairs a metadata id with a list of metadata values.
 */
using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    public class DTO_GetUserAttributesValues
    {
        public int MetaDataId
        {
            get;
            set;
        }
        public List<DTO_MetaDataValue> ValueList
        {
            get;
            set;
        }

        public DTO_GetUserAttributesValues()
        {
            // The list starts empty, so callers can add values without first checking for null.
            ValueList = new List<DTO_MetaDataValue>();
        }
    }
}
