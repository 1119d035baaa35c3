using System.Collections.Generic;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One axis, measure or filter of a visual unit, with the SQL pieces (Qry*) the query engine
    /// builds its statement from. The Qry* pieces are read from the metadata rows: the field's
    /// column in its table, the fact table it is joined to (the fact CTE, one per fact table), and
    /// its fact group (the linking CTE, one per group). Bins and value filters take the placeholder
    /// [FieldName] for the field's column.
    /// </summary>
    public class DDTO_VisualUnitDetail
    {
        public char AxisType { get; set; }
        public int MetaDataId { get; set; }
        public DDTO_MetaData MetaData { get; set; }
        public DDTO_MetaDataBin MetaDataBin { get; set; }

        /// <summary>
        /// Every column-detail row of the field (one per fact table it is found in);
        /// DDTO_VisualUnit.Initialize picks MetaData from them.
        /// </summary>
        public List<DDTO_MetaData> MetaDataList { get; set; }
        public Helper.HLAggregateFunction AggregateFunction { get; set; }
        /// <summary>
        /// The SQL aggregate function of a measure, e.g. "count".
        /// </summary>
        public string SqlAggregateFunction { get; set; }
        /// <summary>
        /// A filter's values, comma separated; for a drill-through, the one value clicked.
        /// </summary>
        public string FilterValue { get; set; }
        /// <summary>
        /// The list value chosen as a filter, whose SqlFilter (when set) is the filter.
        /// </summary>
        public DDTO_MetaDataValue FilterValueListItem { get; set; }
        /// <summary>
        /// A drill-through column or value: columns take DrillThruColumnName and
        /// FunctionNameText, values are matched with the DrillThru* column and operator.
        /// </summary>
        public bool IsDrillThru { get; set; }

        private const string FieldNamePlaceHolder = "[FieldName]";

        /// <summary>
        /// The field's column as read from its table, e.g. "PR.FullName", or its function
        /// (FunctionName, FunctionNameText in a drill-through) with {0} and {1} for its two
        /// columns.
        /// </summary>
        private string SqlColumn
        {
            get
            {
                string column1 = MetaData.SqlAliasName1 + "." + MetaData.SqlColumnName1;
                string function = IsDrillThru && !string.IsNullOrEmpty(MetaData.SqlColumnFunctionText) ? MetaData.SqlColumnFunctionText : MetaData.SqlColumnFunction;
                if (string.IsNullOrEmpty(function))
                {
                    return column1;
                }
                string column2 = (string.IsNullOrEmpty(MetaData.SqlAliasName2) ? MetaData.SqlAliasName1 : MetaData.SqlAliasName2) + "." + MetaData.SqlColumnName2;
                return string.Format(function, column1, column2);
            }
        }

        /// <summary>
        /// The filter on the field's values: a chosen list value (its SqlFilter, else its Value),
        /// the values of FilterValue, or the one drill-through value matched with the
        /// DrillThruMatchOperator ("(unknown)" stands for no value).
        /// </summary>
        private string SqlValueFilter
        {
            get
            {
                if (FilterValueListItem != null)
                {
                    return !string.IsNullOrEmpty(FilterValueListItem.SqlFilter)
                        ? FilterValueListItem.SqlFilter.Replace(FieldNamePlaceHolder, QryInnerCTEColName)
                        : string.Format("{0} = '{1}'", QryInnerCTEColName, FilterValueListItem.Value.Replace("'", "''"));
                }
                if (string.IsNullOrEmpty(FilterValue))
                {
                    return "";
                }
                if (!IsDrillThru)
                {
                    List<string> values = new List<string>();
                    foreach (string value in FilterValue.Split(','))
                    {
                        values.Add("'" + value.Trim().Replace("'", "''") + "'");
                    }
                    return string.Format("{0} in ({1})", QryInnerCTEColName, string.Join(",", values));
                }
                string column = MetaDataBin != null && !string.IsNullOrEmpty(MetaDataBin.DrillThruSqlColumnName)
                    ? MetaDataBin.DrillThruSqlColumnName.Replace(FieldNamePlaceHolder, SqlColumn) : QryInnerCTEColName;
                if (FilterValue == "(unknown)")
                {
                    return column + " is null";
                }
                string matchOperator = MetaDataBin != null ? MetaDataBin.DrillThruMatchOperator : MetaData.DrillThruMatchOperator;
                return string.Format("{0} {1} '{2}'", column, string.IsNullOrEmpty(matchOperator) ? "=" : matchOperator, FilterValue.Replace("'", "''"));
            }
        }

        public string QrySqlFactTableName { get { return MetaData.SqlFactTableName; } }
        public string QrySqlFactTableAliasName { get { return MetaData.SqlFactTableAliasName; } }
        public string QrySqlTableName { get { return MetaData.SqlTableName1; } }
        public string QrySqlTableAliasName { get { return MetaData.SqlAliasName1; } }

        /// <summary>
        /// The field's own SqlFilter (e.g. the exams a measure counts) and, for a filter, the
        /// filter on its values, both applied in the fact CTE.
        /// </summary>
        public string QrySqlFilter
        {
            get
            {
                string valueFilter = AxisType == 'F' ? SqlValueFilter : "";
                if (string.IsNullOrEmpty(MetaData.SqlFilter) || string.IsNullOrEmpty(valueFilter))
                {
                    return MetaData.SqlFilter + valueFilter;
                }
                return MetaData.SqlFilter + " and " + valueFilter;
            }
        }

        /// <summary>
        /// Filters are applied in the fact CTE's where clause, so none needs an INTERSECT
        /// statement.
        /// </summary>
        public string QrySqlIntersectStmt { get { return ""; } }

        /// <summary>
        /// The key the field's table is joined on; it has the same name in the fact table.
        /// </summary>
        public string QryFactTableJoinKey { get { return MetaData.SqlFactTableJoinKey; } }

        /// <summary>
        /// The field's column, binned when a bin is set (the bin's SqlColumn around [FieldName]).
        /// </summary>
        public string QryInnerCTEColName
        {
            get { return MetaDataBin != null ? MetaDataBin.SqlColumnName.Replace(FieldNamePlaceHolder, SqlColumn) : SqlColumn; }
        }

        /// <summary>
        /// The fact table's key, the same for every detail of one fact table.
        /// </summary>
        public string QryInnerCTEColNameDefault { get { return QrySqlFactTableAliasName + "." + QryCTEJoinKeyColName; } }
        public string QryInnerCTEFieldName { get { return MetaData.SqlFieldName + (MetaDataBin != null ? "_" + MetaDataBin.Id : ""); } }

        /// <summary>
        /// Fact rows are kept when the field has no value; they show as "(unknown)".
        /// </summary>
        public string QryInnerCTEJoinType { get { return "left"; } }

        public string QryCTEName { get { return "grp" + MetaData.SqlFactGroupName; } }
        public string QryCTEAliasName { get { return "g" + MetaData.SqlFactGroupName; } }
        public string QryCTETableName { get { return "cte" + QrySqlFactTableAliasName; } }
        public string QryCTETableAliasName { get { return "t" + QrySqlFactTableAliasName; } }

        /// <summary>
        /// The key the fact CTEs of one group are joined on (the engine selects the same key).
        /// </summary>
        public string QryCTEJoinKeyColName { get { return QrySqlFactTableName == "FTE" ? "CalendarDateKey" : "FillerOrderKey"; } }

        /// <summary>
        /// A measure is aggregated here, per value of the group's axes.
        /// </summary>
        public string QryCTEColName
        {
            get
            {
                string column = QryCTETableAliasName + "." + QryInnerCTEFieldName;
                return AxisType == 'M' ? SqlAggregateFunction + "(" + column + ")" : column;
            }
        }

        public string QryCTEFieldName { get { return QryInnerCTEFieldName + (AxisType == 'M' ? "_" + AggregateFunction : ""); } }

        /// <summary>
        /// Filters are applied in the fact CTE (QrySqlFilter), so the linking CTE needs none.
        /// </summary>
        public string QryCTEFilter { get { return ""; } }

        /// <summary>
        /// The linking CTE holds one row per value of the axes, so max() only picks a measure's
        /// value for the final group by.
        /// </summary>
        public string QryFieldName { get { return AxisType == 'M' ? "max(" + QryRawFieldName + ")" : QryRawFieldName; } }
        public string QryRawFieldName { get { return QryCTEAliasName + "." + QryCTEFieldName; } }

        /// <summary>
        /// The column name of the result: "{AggregateFunction} {FieldName}" for a measure; the
        /// field name, with the bin's SqlColumnText around [FieldName] when binned, for an axis;
        /// DrillThruColumnName, when set, for a drill-through column.
        /// </summary>
        public string QryDisplayText
        {
            get
            {
                if (AxisType == 'M')
                {
                    return AggregateFunction + " " + MetaData.FieldName;
                }
                if (IsDrillThru && !string.IsNullOrEmpty(MetaData.DrillThruColumnName))
                {
                    return MetaData.DrillThruColumnName;
                }
                return MetaDataBin != null ? MetaDataBin.SqlColumnText.Replace(FieldNamePlaceHolder, MetaData.FieldName) : MetaData.FieldName;
            }
        }
    }
}
