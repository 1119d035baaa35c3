namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The fields a user chose for a chart's category, series and filter; -1 means not chosen.
    /// </summary>
    public class DTO_ChartSwitch
    {
        public int CategoryMetaDataId { get; set; }
        public int SeriesMetaDataId { get; set; }
        public int FilterMetaDataId { get; set; }

        /// <summary>
        /// Starts with nothing chosen.
        /// </summary>
        public DTO_ChartSwitch()
        {
            CategoryMetaDataId = -1;
            SeriesMetaDataId = -1;
            FilterMetaDataId = -1;
        }
    }
}
