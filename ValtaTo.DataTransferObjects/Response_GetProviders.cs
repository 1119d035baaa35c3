using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The providers found.
    /// </summary>
    public class Response_GetProviders : ServiceResponse
    {
        public List<DTO_Provider> Providers { get; set; }
    }
}
