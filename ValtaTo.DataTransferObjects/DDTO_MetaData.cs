/*
 * Plain data holder with no behaviour: every member is an auto-property, so a new instance has
 * null strings, a zero FieldKey and the default value of each Helper enum until a loader fills it.
 * Column, table, table type and alias come in two numbered sets, and the SqlFact properties
 * describe a separate fact table with its group, join key and alias.
 */
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One metadata field with the tables, columns and SQL fragments the query engine builds from.
    /// </summary>
    public class DDTO_MetaData
    {
        public int FieldKey { get; set; }
        public string CategoryName { get; set; }
        public string FieldName { get; set; }
        public string FieldDesc { get; set; }
        public string FieldType { get; set; }
        public Helper.HLDataType DataType { get; set; }
        /// <summary>
        /// Nothing in this class ties this string to DataType, so whoever fills the object must set
        /// both to agree.
        /// </summary>
        public string DataTypeString { get; set; }
        public string SqlColumnFunction { get; set; }
        public string SqlColumnFunctionText { get; set; }
        public string SqlColumnName1 { get; set; }
        public string SqlTableName1 { get; set; }
        public Helper.SqlTableType SqlTableType1 { get; set; }
        public string SqlAliasName1 { get; set; }
        public string SqlColumnName2 { get; set; }
        public string SqlTableName2 { get; set; }
        public Helper.SqlTableType SqlTableType2 { get; set; }
        public string SqlAliasName2 { get; set; }
        public string SqlFactTableName { get; set; }
        public string SqlFactGroupName { get; set; }
        public string SqlFactTableJoinKey { get; set; }
        public string SqlFactTableAliasName { get; set; }
        public string SqlFieldName { get; set; }
        public Helper.SqlDataType SqlDataType { get; set; }
        public string SqlFilter { get; set; }
        public string DrillThruColumnName { get; set; }
        public string DrillThruMatchOperator { get; set; }
    }
}
