using System.Collections.Generic;
using System.Linq;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A visual unit's definition as the query engine runs it: its axes, measures and filters.
    /// </summary>
    public class DDTO_VisualUnit
    {
        public int Id { get; set; }
        public int ViewerType { get; set; }
        public IEnumerable<DDTO_VisualUnitDetail> XAxisList { get; set; }
        public IEnumerable<DDTO_VisualUnitDetail> YAxisList { get; set; }
        public IEnumerable<DDTO_VisualUnitDetail> MeasureList { get; set; }
        public IEnumerable<DDTO_VisualUnitDetail> FilterableList { get; set; }

        public DDTO_VisualUnit()
        {
            XAxisList = new List<DDTO_VisualUnitDetail>();
            YAxisList = new List<DDTO_VisualUnitDetail>();
            MeasureList = new List<DDTO_VisualUnitDetail>();
            FilterableList = new List<DDTO_VisualUnitDetail>();
        }

        /// <summary>
        /// Prepares the details before the query is built: a field found in several fact tables
        /// is read from the fact table of the measures (from the first row of its MetaDataList
        /// when none of them has it), so that all the unit's fields join the same fact rows.
        /// </summary>
        public void Initialize()
        {
            List<DDTO_VisualUnitDetail> details = XAxisList.Concat(YAxisList).Concat(MeasureList).Concat(FilterableList).ToList();
            List<string> factTableNames = MeasureList.Select(m => m.MetaData.SqlFactTableName).ToList();
            foreach (DDTO_VisualUnitDetail detail in details.Where(d => d.MetaDataList != null && d.MetaDataList.Count > 0))
            {
                detail.MetaData = detail.MetaDataList.FirstOrDefault(m => factTableNames.Contains(m.SqlFactTableName)) ?? detail.MetaDataList[0];
            }
        }
    }
}
