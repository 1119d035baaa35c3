/*
 * Flat data holder joining a detail row to its metadata and its bin. The MetaDataBin properties,
 * FieldNameSuffix, FactTableName and SortOrder copy single bin fields onto this object instead of
 * nesting a DDTO_MetaDataBin. MetaData is a nested object that starts null, and every int id
 * starts at zero until it is set.
 */
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One VisualUnitDetail row with its metadata and the flattened fields of its bin.
    /// </summary>
    public class DDTO_VisualUnitDetailForPresentation
    {
        public int Id { get; set; }
        public int VisualUnitId { get; set; }
        public int MetaDataId { get; set; }
        /// <summary>
        /// AxisType is a single char, and its allowed values are not checked here.
        /// </summary>
        public char AxisType { get; set; }
        public int MetaDataFilterId { get; set; }
        public string FilterValue { get; set; }
        public Helper.HLFilterValueType FilterValueType { get; set; }
        public int FilterValueListId { get; set; }
        public Helper.HLAggregateFunction AggregateFunction { get; set; }
        public int DisplayOrder { get; set; }
        public int RubricId { get; set; }
        public string FilterDisplayText { get; set; }
        public int DrillThruSetId { get; set; }
        public int DefaultTargetId { get; set; }
        public DDTO_MetaDataForPresentation MetaData { get; set; }
        public int MetaDataBinId { get; set; }
        public string MetaDataBinName { get; set; }
        public string MetaDataBinDescription { get; set; }
        public bool MetaDataBinDefault { get; set; }
        public Helper.SqlDataType MetaDataBinSqlDataType { get; set; }
        public string FieldNameSuffix { get; set; }
        public string FactTableName { get; set; }
        public Helper.SortOrder SortOrder { get; set; }
    }
}
