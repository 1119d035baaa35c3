/*
 * Response carrying AggregateList, which has no initializer and so stays null until assigned.
 */
using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    public class Response_GetMetaDataAggregateList : ServiceResponse
    {
        public List<DTO_MetaDataAggregate> AggregateList { get; set; }
    }
}
