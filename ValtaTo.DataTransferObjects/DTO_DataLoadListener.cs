using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A data-load listener with its programs and its last load.
    /// </summary>
    public class DTO_DataLoadListener
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Guid { get; set; }
        public string Type { get; set; }
        public string Available { get; set; }
        public List<DTO_DataLoadListenerProgram> ListenerProgramList { get; set; }
        public DTO_DataLoadProcess LastDataLoadProcess { get; set; }

        /// <summary>
        /// The program list and the last load start empty; a listener that never loaded keeps an
        /// empty LastDataLoadProcess.
        /// </summary>
        public DTO_DataLoadListener()
        {
            ListenerProgramList = new List<DTO_DataLoadListenerProgram>();
            LastDataLoadProcess = new DTO_DataLoadProcess();
        }
    }
}
