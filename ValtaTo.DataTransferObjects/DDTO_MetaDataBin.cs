/*
 * Plain settable data holder for one bin. BinDetail is not created here, so it stays null until
 * assigned, and code that reads it must check for null or assign a list first.
 */
using System.Collections.Generic;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A bin (grouping) of a metadata field, with its groups in BinDetail when loaded.
    /// </summary>
    public class DDTO_MetaDataBin
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Default is a plain flag, and nothing in this class stops several bins from having it
        /// set.
        /// </summary>
        public bool Default { get; set; }
        public Helper.HLDataType DataType { get; set; }
        public Helper.SqlDataType SqlDataType { get; set; }
        public string FieldNameSuffix { get; set; }
        public string SqlColumnName { get; set; }
        public string SqlColumnText { get; set; }
        public string SqlGroupNumber { get; set; }
        public string DrillThruSqlColumnName { get; set; }
        public string DrillThruMatchOperator { get; set; }
        public Helper.SortOrder SortOrder { get; set; }
        public List<DDTO_MetaDataBinDetail> BinDetail { get; set; }
    }
}
