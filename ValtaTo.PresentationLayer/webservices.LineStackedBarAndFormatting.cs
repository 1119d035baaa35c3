using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace ValtaTo.PresentationLayer
{
    public partial class webservices : System.Web.Services.WebService
    {
        #region Charts

        /// <summary>
        /// A line chart plots the same categories and series as the bar chart, so its data is
        /// built by RunVisualUnitChart_Bar; the client draws it by viewer type.
        /// </summary>
        protected bool RunVisualUnitChart_Line(ClientDtoRequestObject.RunVisualUnitChart clientDtoRequest, ClientDtoResponseObject.RunVisualUnitChart clientDtoResponse, Response_RunVisualUnitWithId responseRunVisualUnit, Helper.ChartVariationType chartVariationType, DTO_ChartSwitch chartSwitch)
        {
            return RunVisualUnitChart_Bar(clientDtoRequest, clientDtoResponse, responseRunVisualUnit, chartVariationType, chartSwitch);
        }

        /// <summary>
        /// Builds stacked-bar data for a single measure over three dimensions: the first X axis
        /// dimension gives the categories, the middle one the stack groups, and the last Y axis
        /// dimension the stacked series. displayChart is set only when a series was added.
        /// </summary>
        protected bool RunVisualUnitChart_StackedBar(ClientDtoRequestObject.RunVisualUnitChart clientDtoRequest, ClientDtoResponseObject.RunVisualUnitChart clientDtoResponse, Response_RunVisualUnitWithId responseRunVisualUnit, Helper.ChartVariationType chartVariationType, DTO_ChartSwitch chartSwitch)
        {
            DataSet dsVisualUnitData = responseRunVisualUnit.VisualUnitData;
            DTO_VisualUnit visualUnit = responseRunVisualUnit.VisualUnit;
            if (Helper.GetDataSetRowCount(dsVisualUnitData) > 0)
            {
                //Chart Unit 6: Two Categories, Single Measure, One or Two Side Categories
                //x: [category, group], side_x: [series]  or  x: [category], side_x: [group, series]
                //y: measure
                #region Chart Types 3, 4
                if (chartVariationType == Helper.ChartVariationType.C_1M_2X_and_1Y ||
                    chartVariationType == Helper.ChartVariationType.C_1M_1X_and_2Y)
                {
                    DataTable dtAnalysed = dsVisualUnitData.Tables[0];
                    DTO_VisualUnitDetail vuDetailCategory = visualUnit.XAxisList[0];
                    DTO_VisualUnitDetail vuDetailGroup = visualUnit.XAxisList.Count == 2 ? visualUnit.XAxisList[1] : visualUnit.YAxisList[0];
                    DTO_VisualUnitDetail vuDetailSeries = visualUnit.YAxisList[visualUnit.YAxisList.Count - 1];
                    DTO_VisualUnitDetail vuDetailMeasure = visualUnit.MeasureList[0];

                    string categoryBinFieldName = GetBinnedFieldName(vuDetailCategory);
                    string groupBinFieldName = GetBinnedFieldName(vuDetailGroup);
                    string seriesBinFieldName = GetBinnedFieldName(vuDetailSeries);
                    string seriesName = string.Format("{0} {1}", vuDetailMeasure.AggregateFunctionName, vuDetailMeasure.MetaData.FieldName);

                    DataTable dtAnalysed_Sorted = SortDataTable(dtAnalysed, string.Format("{0} {1}, {2} {3}, {4} {5}", categoryBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailCategory), groupBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailGroup), seriesBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailSeries)));
                    DataView dvProjectView = new DataView(dtAnalysed_Sorted);
                    DataTable dtDistinctCategoryValues = dvProjectView.ToTable(true, categoryBinFieldName);
                    DataTable dtDistinctGroupValues = SortDataTable(dvProjectView.ToTable(true, groupBinFieldName), string.Format("{0} {1}", groupBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailGroup)));
                    DataTable dtDistinctSeriesValues = SortDataTable(dvProjectView.ToTable(true, seriesBinFieldName), string.Format("{0} {1}", seriesBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailSeries)));

                    clientDtoResponse.chartData.xAxis.title = categoryBinFieldName;
                    clientDtoResponse.chartData.legendTitle = seriesBinFieldName;
                    clientDtoResponse.chartData.yAxis.title = GetFormattedMeasureName(vuDetailMeasure);
                    clientDtoResponse.totalRows = dtDistinctCategoryValues.Rows.Count;

                    int totalRowCounter = 1;
                    string categoryRaw = string.Empty;
                    foreach (DataRow drDistinct in dtDistinctCategoryValues.Rows)
                    {
                        //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                        if (totalRowCounter <= Helper.MaxXAxisCategories)
                        {
                            categoryRaw = drDistinct[categoryBinFieldName].ToString();
                            if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                            clientDtoResponse.chartData.xAxis.category.Add(GetFormattedDimensionDataPoint(vuDetailCategory, drDistinct.Table.Columns[categoryBinFieldName], categoryRaw));
                            totalRowCounter = totalRowCounter + 1;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // One series per (group, series) pair that has rows; series of the same group
                    // are stacked together.
                    int rowCounterSeries = 1;
                    foreach (DataRow drDistinctGroup in dtDistinctGroupValues.Rows)
                    {
                        string groupRawValue = drDistinctGroup[groupBinFieldName].ToString();
                        if (string.IsNullOrEmpty(groupRawValue)) groupRawValue = "(unknown)";

                        foreach (DataRow drDistinctSeries in dtDistinctSeriesValues.Rows)
                        {
                            string seriesRawValue = drDistinctSeries[seriesBinFieldName].ToString();
                            if (string.IsNullOrEmpty(seriesRawValue)) seriesRawValue = "(unknown)";

                            DataRow[] drAnalyzedSeriesArray = dtAnalysed_Sorted.Select(string.Format("[{0}] {1} AND [{2}] {3}", groupBinFieldName, GetSelectFilterClause(groupRawValue), seriesBinFieldName, GetSelectFilterClause(seriesRawValue)));
                            if (drAnalyzedSeriesArray.Count() == 0)
                            {
                                continue;
                            }

                            ClientDtoResponseObject.ChartDataSeries objChartDataSeries = new ClientDtoResponseObject.ChartDataSeries();
                            objChartDataSeries.name = GetFormattedDimensionDataPoint(vuDetailSeries, drDistinctSeries.Table.Columns[seriesBinFieldName], seriesRawValue);
                            objChartDataSeries.group = GetFormattedDimensionDataPoint(vuDetailGroup, drDistinctGroup.Table.Columns[groupBinFieldName], groupRawValue);

                            totalRowCounter = 1;
                            foreach (DataRow drCategory in dtDistinctCategoryValues.Rows)
                            {
                                //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                                if (totalRowCounter <= Helper.MaxXAxisCategories)
                                {
                                    categoryRaw = drCategory[categoryBinFieldName].ToString();
                                    if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";

                                    // A category with no row in this series gets 0, so every
                                    // series lines up with the category list.
                                    DataRow drAnalyzed = drAnalyzedSeriesArray.FirstOrDefault(dr => (string.IsNullOrEmpty(dr[categoryBinFieldName].ToString()) ? "(unknown)" : dr[categoryBinFieldName].ToString()) == categoryRaw);
                                    objChartDataSeries.data.Add(drAnalyzed == null ? 0 : GetChartMeasureDataPoint(vuDetailMeasure.MetaData.DataType, Helper.ConvertToDouble(drAnalyzed[seriesName].ToString())));

                                    ClientDto.DrillThruDP objDrillThruDP = new ClientDto.DrillThruDP();
                                    objDrillThruDP.meId = vuDetailMeasure.MetaDataId;
                                    objDrillThruDP.cellId = string.Format("{0}_{1}", rowCounterSeries, totalRowCounter);
                                    objDrillThruDP.vuDeId = vuDetailMeasure.Id;
                                    DTO_VisualUnitDetail[] vuDetailDimensions = { vuDetailCategory, vuDetailGroup, vuDetailSeries };
                                    string[] rawValues = { categoryRaw, groupRawValue, seriesRawValue };
                                    for (int d = 0; d < vuDetailDimensions.Length; d++)
                                    {
                                        ClientDto.DrillThruDimDP objDrillThruDimDP = new ClientDto.DrillThruDimDP();
                                        objDrillThruDimDP.mdId = vuDetailDimensions[d].MetaDataId;
                                        objDrillThruDimDP.mdBId = vuDetailDimensions[d].MetaDataBin.Id;
                                        objDrillThruDimDP.val = GetFormattedDimensionDataPoint(vuDetailDimensions[d], dtAnalysed_Sorted.Columns[GetBinnedFieldName(vuDetailDimensions[d])], rawValues[d], false, false);
                                        objDrillThruDP.dimDPs.Add(objDrillThruDimDP);
                                    }
                                    clientDtoResponse.drillThruDPList.Add(objDrillThruDP);

                                    totalRowCounter = totalRowCounter + 1;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            clientDtoResponse.chartData.dataSeries.Add(objChartDataSeries);
                            rowCounterSeries = rowCounterSeries + 1;
                        }
                    }

                    if (clientDtoResponse.totalRows > Helper.MaxXAxisCategories)
                    {
                        clientDtoResponse.maxCategoriesMessage = string.Format("Only first {0} of {1} <strong>{2}</strong> values are displayed.", Helper.MaxXAxisCategories, clientDtoResponse.totalRows, categoryBinFieldName);
                    }
                }
                #endregion
            }

            if (clientDtoResponse.chartData.dataSeries.Count > 0)
            {
                clientDtoResponse.displayChart = true;
            }

            return true;
        }

        /// <summary>
        /// Rounds a measure value to two decimals for plotting.
        /// </summary>
        protected double GetChartMeasureDataPoint(Helper.HLDataType dataType, double dataPoint)
        {
            return Math.Round(dataPoint, 2);
        }

        #endregion

        #region Viewer actions

        /// <summary>
        /// The viewer-type links of a visual unit (the table and each chart type available for its
        /// dimensions and measures) and, when the chart has an orientation, the link that swaps
        /// category and series. Empty until the visual unit has run with rows. preview is "Y" for a
        /// temporary visual unit being edited.
        /// </summary>
        protected StringBuilder GetActionsDisplaySection(DTO_VisualUnit dtoVisualUnit, int visualUnitId, UserContext userContext, Helper.VisualUnitViewerType viewerType, List<Helper.VisualUnitViewerType> availableChartTypeList, int totalRows, DTO_ChartSwitch chartSwitch, string preview)
        {
            StringBuilder sbActions = new StringBuilder();
            string[] viewerTypeNames = { "", "Table", "Summary", "Pie", "Bar", "Line", "Stacked Bar" };

            if (dtoVisualUnit != null && totalRows > 0)
            {
                sbActions.AppendFormat("<span id='vu_viewer_types_{0}_{1}' class='vu-viewer-types'>", visualUnitId, preview);
                foreach (Helper.VisualUnitViewerType availableViewerType in new Helper.VisualUnitViewerType[] { Helper.VisualUnitViewerType.Table }.Concat(availableChartTypeList))
                {
                    sbActions.AppendFormat("<span class='{0}' onclick=\"javascript:valtaToWorkspaceVU.changeViewerType({1}, {2}, '{3}'); return false;\">{4}</span>",
                        availableViewerType == viewerType ? "vu-viewer-type-active" : "vu-viewer-type", visualUnitId, (int)availableViewerType, preview, viewerTypeNames[(int)availableViewerType]);
                }
                if (chartSwitch.CategoryMetaDataId != -1)
                {
                    sbActions.AppendFormat("<span class='vu-chart-switch' onclick=\"javascript:valtaToWorkspaceVU.switchChart({0}, {1}, {2}, '{3}'); return false;\" title='Swap category and series'>&#8646;</span>",
                        visualUnitId, chartSwitch.SeriesMetaDataId, chartSwitch.CategoryMetaDataId, preview);
                }
                sbActions.Append("</span>");
            }

            return sbActions;
        }

        /// <summary>
        /// The same actions for the parameters view, addressed to the temporary visual unit when
        /// one is being edited.
        /// </summary>
        protected StringBuilder GetParamsActionsDisplaySection(DTO_VisualUnit dtoVisualUnit, int visualUnitId, int tempVisualUnitId, UserContext userContext, Helper.VisualUnitViewerType viewerType, List<Helper.VisualUnitViewerType> availableChartTypeList, int totalRows, DTO_ChartSwitch chartSwitch)
        {
            return GetActionsDisplaySection(dtoVisualUnit, tempVisualUnitId == -1 ? visualUnitId : tempVisualUnitId, userContext, viewerType, availableChartTypeList, totalRows, chartSwitch, tempVisualUnitId == -1 ? "N" : "Y");
        }

        #endregion

        #region Data points

        /// <summary>
        /// The result column of a dimension: its field name followed by its bin's suffix (none
        /// when the dimension is not binned).
        /// </summary>
        protected string GetBinnedFieldName(DTO_VisualUnitDetail vuDetail)
        {
            return vuDetail.MetaData.FieldName + vuDetail.MetaDataBin.FieldNameSuffix;
        }

        /// <summary>
        /// The measure name as shown, "aggregate field", HTML encoded.
        /// </summary>
        protected string GetFormattedMeasureName(DTO_VisualUnitDetail vuDetail)
        {
            return Helper.Encode(string.Format("{0} {1}", vuDetail.AggregateFunctionName, vuDetail.MetaData.FieldName), Helper.EncodeType.HTMLEncode);
        }

        /// <summary>
        /// The sort direction, "ASC" or "DESC", of a dimension in the given view: tables list
        /// ascending, charts descending.
        /// </summary>
        protected string GetSortOrder(Helper.SortOrderViewType sortOrderViewType, DTO_VisualUnitDetail vuDetail)
        {
            return sortOrderViewType == Helper.SortOrderViewType.Ascending ? "ASC" : "DESC";
        }

        /// <summary>
        /// Sorts, and optionally filters, a table with Helper.SortDataTable.
        /// </summary>
        protected DataTable SortDataTable(DataTable tableToBeSorted, string sortColumn, string filterExpression = "")
        {
            return Helper.SortDataTable(tableToBeSorted, sortColumn, filterExpression);
        }

        /// <summary>
        /// The comparison part of a DataTable.Select expression matching a dimension value;
        /// "(unknown)" and empty values match NULL.
        /// </summary>
        protected string GetSelectFilterClause(string dataPoint)
        {
            if (string.IsNullOrEmpty(dataPoint) || dataPoint == "(unknown)")
            {
                return "IS NULL";
            }
            return string.Format("= '{0}'", dataPoint.Replace("'", "''"));
        }

        /// <summary>
        /// A dimension value as shown: dates without a time of day as MM/dd/yyyy, then HTML
        /// encoded. With both flags false the value is returned as it is, for drill-through.
        /// </summary>
        protected string GetFormattedDimensionDataPoint(DTO_VisualUnitDetail vuDetail, DataColumn dataColumn, string dataPoint, bool htmlEncode = true, bool formatDataPoint = true)
        {
            DateTime dateValue;
            if (formatDataPoint && dataColumn != null && dataColumn.DataType == typeof(DateTime) && DateTime.TryParse(dataPoint, out dateValue))
            {
                dataPoint = dateValue.TimeOfDay == TimeSpan.Zero ? dateValue.ToString("MM/dd/yyyy") : Helper.GetDateTimeFormattedActual(dateValue);
            }
            return htmlEncode ? Helper.Encode(dataPoint, Helper.EncodeType.HTMLEncode) : dataPoint;
        }

        /// <summary>
        /// A measure value as shown: counts as whole numbers, money with two decimals, others with
        /// up to two decimals.
        /// </summary>
        protected string GetFormattedMeasureDataPoint(Helper.HLDataType dataType, double dataPoint)
        {
            switch (dataType)
            {
                case Helper.HLDataType.HLCount:
                    return dataPoint.ToString("#,##0");
                case Helper.HLDataType.Money:
                    return dataPoint.ToString("$#,##0.00");
                default:
                    return dataPoint.ToString("#,##0.##");
            }
        }

        #endregion

        #region Table

        /// <summary>
        /// Re-aggregates the measure column over the given rows with the measure's own function:
        /// totals and distinct counts are added up, averages averaged, minimum and maximum taken.
        /// No rows, or no aggregate function, give 0.
        /// </summary>
        protected double GetGrandValue(Helper.HLAggregateFunction aggregateFunction, string fieldName, DataRow[] dataRows)
        {
            double grandValue = 0;
            List<double> values = dataRows.Select(dr => Helper.ConvertToDouble(dr[fieldName].ToString())).ToList();

            if (values.Count > 0)
            {
                switch (aggregateFunction)
                {
                    case Helper.HLAggregateFunction.Average:
                        grandValue = values.Average();
                        break;
                    case Helper.HLAggregateFunction.Maximum:
                        grandValue = values.Max();
                        break;
                    case Helper.HLAggregateFunction.Minimum:
                        grandValue = values.Min();
                        break;
                    case Helper.HLAggregateFunction.Total:
                    case Helper.HLAggregateFunction.Distinct_Count:
                        grandValue = values.Sum();
                        break;
                }
            }

            return grandValue;
        }

        /// <summary>
        /// A dimension value made fit for a DataTable column name: letters and digits only, so
        /// "(unknown)" gives "unknown".
        /// </summary>
        protected string GetValidColumnName(string columnValue)
        {
            return new string(columnValue.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// The share of a Distinct_Count value in its grand value, " (n%)", looked up by
        /// "{MetaDataId}_{AggregateFunctionName}"; empty for other measures.
        /// </summary>
        protected string GetPercentageValue(Dictionary<string, double> grandValues, DTO_VisualUnitDetail vuMeasure, double value)
        {
            return GetPercentage(grandValues, string.Format("{0}_{1}", vuMeasure.MetaDataId, vuMeasure.AggregateFunctionName), vuMeasure, value);
        }

        /// <summary>
        /// As above, for the grand value of one y2 column value, "{y2}_{MetaDataId}_{AggregateFunctionName}".
        /// </summary>
        protected string GetPercentageValue(Dictionary<string, double> grandValues, DTO_VisualUnitDetail vuMeasure, double value, string columnValue)
        {
            return GetPercentage(grandValues, string.Format("{0}_{1}_{2}", columnValue, vuMeasure.MetaDataId, vuMeasure.AggregateFunctionName), vuMeasure, value);
        }

        /// <summary>
        /// As above, for the grand value of a column, "{column value(s)}_{MetaDataId}_{AggregateFunction}".
        /// </summary>
        protected string GetPercentageValueColumns(Dictionary<string, double> grandValuesForColumns, DTO_VisualUnitDetail vuMeasure, double value, string columnValue)
        {
            return GetPercentage(grandValuesForColumns, string.Format("{0}_{1}_{2}", columnValue, vuMeasure.MetaDataId, vuMeasure.AggregateFunction), vuMeasure, value);
        }

        private string GetPercentage(Dictionary<string, double> grandValues, string key, DTO_VisualUnitDetail vuMeasure, double value)
        {
            double grandValue;
            if (vuMeasure.AggregateFunction == Helper.HLAggregateFunction.Distinct_Count && grandValues.TryGetValue(key, out grandValue) && grandValue != 0)
            {
                return string.Format(" <span class='vu-percentage'>({0:0.#}%)</span>", value * 100 / grandValue);
            }
            return string.Empty;
        }

        /// <summary>
        /// A sortable header text, with an arrow when it is the column the table is sorted on.
        /// Dimension headers are raw field names and are HTML encoded here; measure headers come
        /// encoded.
        /// </summary>
        protected string GetSortedColumnForDisplay(int vuId, bool isDimension, string displayText, string sortColumnName, ClientDtoRequestObject.RunVisualUnitWithId clientDtoRequest)
        {
            string sortedColumnForDisplay = isDimension ? Helper.Encode(displayText, Helper.EncodeType.HTMLEncode) : displayText;
            if (clientDtoRequest.sortColumn == sortColumnName)
            {
                sortedColumnForDisplay += clientDtoRequest.sortOrder == "DESC" ? " &#9660;" : " &#9650;";
            }
            return sortedColumnForDisplay;
        }

        /// <summary>
        /// The paging bar under a table, as the drill-through page builds it.
        /// </summary>
        protected string GetPagingDisplay(DTO_VisualUnit vu, int vuId, int pageSize, int pageNumber, int totalRows)
        {
            StringBuilder sbPaging = new StringBuilder();
            int rowStart = (pageSize * pageNumber) - pageSize + 1;
            int rowEnd = pageSize * pageNumber > totalRows ? totalRows : pageSize * pageNumber;

            sbPaging.AppendFormat("<div id='vu_paging_wrapper_{0}' class='vu-paging-wrapper'>", vuId);
            sbPaging.Append("<div class='right'>");
            if (totalRows > pageSize)
            {
                sbPaging.AppendFormat("<span id='vu_paging_loading_{0}' class='hide'><span class='ajax-loading-box'><span class='ajax-loading-image'>Loading...</span></span></span>", vuId);
                sbPaging.AppendFormat("<span class='padding-left-largest'>{0} - {1} of {2} rows</span>", rowStart, rowEnd, totalRows);
                sbPaging.AppendFormat("<span class='padding-left-medium'></span><span id='vu_jump_page_previous_{0}' class='vu-paging-button' onclick=\"javascript:valtaToWorkspaceVU.jumpPage({1}, 'previous'); return false;\" title='Previous set of rows'>&#9668;</span>", vuId, vuId);
                sbPaging.AppendFormat("<span class='padding-left-small'></span><span id='vu_jump_page_next_{0}' class='vu-paging-button' onclick=\"javascript:valtaToWorkspaceVU.jumpPage({1}, 'next'); return false;\" title='Next set of rows'>&#9658;</span>", vuId, vuId);
            }
            else
            {
                sbPaging.AppendFormat("<span class='padding-left-largest'>{0} {1}</span>", totalRows, totalRows == 1 ? "row" : "rows");
            }
            sbPaging.Append("</div>");
            sbPaging.Append("</div>");
            sbPaging.Append("<div class='clear-both'></div>");

            return sbPaging.ToString();
        }

        /// <summary>
        /// The target of a single-value measure in words, or "-" when none is set.
        /// </summary>
        protected string GetVisualUnitTargetTypeText(Helper.TargetType targetType, string targetValue)
        {
            switch (targetType)
            {
                case Helper.TargetType.Maximize:
                    return string.Format("Aim to exceed {0}", targetValue);
                case Helper.TargetType.Minimize:
                    return string.Format("Stay under {0}", targetValue);
                case Helper.TargetType.Bullseye:
                    return string.Format("Stay close to {0}", targetValue);
                default:
                    return "-";
            }
        }

        #endregion

        #region Drill through

        /// <summary>
        /// A drill-through column header, HTML encoded.
        /// </summary>
        protected string GetFormattedDrillColName(Helper.HLDataType dataType, DataColumn column)
        {
            return Helper.Encode(column.ColumnName, Helper.EncodeType.HTMLEncode);
        }

        /// <summary>
        /// The cell class of a drill-through column: numbers right, everything else left.
        /// </summary>
        protected string GetFormattedDrillColAlignment(Helper.HLDataType dataType, DataColumn column)
        {
            switch (dataType)
            {
                case Helper.HLDataType.HLCount:
                case Helper.HLDataType.HLMoney:
                case Helper.HLDataType.HLDuration:
                case Helper.HLDataType.HLAge:
                case Helper.HLDataType.HLRadiationDose:
                case Helper.HLDataType.HLNumber:
                    return "right";
                default:
                    return "left";
            }
        }

        /// <summary>
        /// A drill-through cell: dates as MM/dd/yyyy hh:mm:ss am, cut to 80 characters when
        /// abbreviate is set, HTML encoded.
        /// </summary>
        protected string GetFormattedDrillDataPoint(Helper.HLDataType dataType, DataColumn column, string dataPoint, bool abbreviate)
        {
            DateTime dateValue;
            if (column.DataType == typeof(DateTime) && DateTime.TryParse(dataPoint, out dateValue))
            {
                dataPoint = Helper.GetDateTimeFormattedActual(dateValue);
            }
            if (abbreviate)
            {
                dataPoint = Helper.FormatDisplayString(dataPoint, 80, "...");
            }
            return Helper.Encode(dataPoint, Helper.EncodeType.HTMLEncode);
        }

        #endregion
    }
}
