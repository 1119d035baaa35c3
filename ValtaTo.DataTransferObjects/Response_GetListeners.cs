using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The listeners found; the list starts empty.
    /// </summary>
    public class Response_GetListeners : ServiceResponse
    {
        public List<DTO_DataLoadListener> ListenerInfoList { get; set; }

        public Response_GetListeners()
        {
            ListenerInfoList = new List<DTO_DataLoadListener>();
        }
    }
}
