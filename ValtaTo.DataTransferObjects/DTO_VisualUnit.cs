using System;
using System.Collections.Generic;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A visual unit with its axes, measures and filters, as the pages and the client use it.
    /// </summary>
    public class DTO_VisualUnit
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int UserId { get; set; }
        public int RefreshInterval { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime LastUpdatedOn { get; set; }
        public List<DTO_VisualUnitDetail> XAxisList { get; set; }
        public List<DTO_VisualUnitDetail> YAxisList { get; set; }
        public List<DTO_VisualUnitDetail> MeasureList { get; set; }
        public List<DTO_VisualUnitDetail> FilterableList { get; set; }

        /// <summary>
        /// The four lists start empty, so callers can count and add without a null check.
        /// </summary>
        public DTO_VisualUnit()
        {
            XAxisList = new List<DTO_VisualUnitDetail>();
            YAxisList = new List<DTO_VisualUnitDetail>();
            MeasureList = new List<DTO_VisualUnitDetail>();
            FilterableList = new List<DTO_VisualUnitDetail>();
        }
    }
}
