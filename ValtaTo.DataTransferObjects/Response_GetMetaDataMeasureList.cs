/*
 * Response holding a metadata list created empty by the constructor instead of left null.
 */
using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    public class Response_GetMetaDataMeasureList : ServiceResponse
    {
        public List<DTO_MetaData> MetaDataList { get; set; }

        public Response_GetMetaDataMeasureList()
        {
            MetaDataList = new List<DTO_MetaData>();
        }
    }
}
