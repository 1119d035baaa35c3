using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The bins of the field.
    /// </summary>
    public class Response_GetMetaDataBinList : ServiceResponse
    {
        public List<DTO_MetaDataBin> BinList { get; set; }
    }
}
