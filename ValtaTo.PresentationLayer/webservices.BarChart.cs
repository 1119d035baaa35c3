/*
 * Turns the first table of an analysed visual-unit data set into bar-chart data on the response:
 * axis titles, category labels, one or more data series, a drill-through entry per plotted cell
 * and, for the filtered variations, a filter list plus its HTML. The chart variation picks one of
 * five independent branches, chosen by how many measures there are and whether the dimensions
 * share one axis list or sit on both. Each variation value matches at most one branch. Branches
 * with two dimensions decide which dimension runs along the axis and which becomes the series or
 * filter, honour a client-requested orientation, and write the choice back into chartSwitch. Every
 * branch caps plotted categories at Helper.MaxXAxisCategories, keeps labels, data points and
 * drill-through entries aligned to that cap, and sets a message when values were left out.
 */
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using Newtonsoft.Json;

namespace ValtaTo.PresentationLayer
{
    public partial class webservices : System.Web.Services.WebService
    {
        /// <summary>
        /// Fills clientDtoResponse in place from responseRunVisualUnit and returns true on its only
        /// return path, even when there are no rows, so callers learn whether anything was plotted
        /// from displayChart rather than the return value. clientDtoRequest is read only by the
        /// filtered multi-measure branch, for the requested filter value and the visual unit id
        /// used in the HTML. chartSwitch is read only by the branches with two dimensions, where a
        /// CategoryMetaDataId of -1 means no orientation was requested.
        /// </summary>
        protected bool RunVisualUnitChart_Bar(ClientDtoRequestObject.RunVisualUnitChart clientDtoRequest, ClientDtoResponseObject.RunVisualUnitChart clientDtoResponse, Response_RunVisualUnitWithId responseRunVisualUnit, Helper.ChartVariationType chartVariationType, DTO_ChartSwitch chartSwitch)
        {
            // The data and the visual unit definition both come from the same run result, so the
            // column names derived from the definition must exist in the data's first table.
            DataSet dsVisualUnitData = responseRunVisualUnit.VisualUnitData;
            DTO_VisualUnit visualUnit = responseRunVisualUnit.VisualUnit;
            // With no rows every branch is skipped, nothing is added to the response and
            // displayChart keeps whatever value it already had.
            if (Helper.GetDataSetRowCount(dsVisualUnitData) > 0)
            {
                ClientDtoResponseObject.ChartDataSeries objChartDataSeries;

                // Only the first table is read; every branch looks up its columns by binned field
                // name and by the measure column name built from aggregate and field name.
                DataTable dtAnalysed = dsVisualUnitData.Tables[0];
                string fieldName, seriesName, seriesBinFieldName, categoryBinFieldName, categoryRawValue, seriesRawValue;
                string categoryDisplayValue, seriesDisplayValue;
                Helper.HLDataType categoryDataType, seriesDataType;

                //Chart Unit 1: Single Category, Single Measure
                //x: [category] , y: measure
                #region Chart Type 0
                if (chartVariationType == Helper.ChartVariationType.C_1M_1X_or_1Y)
                {
                    DTO_VisualUnitDetail vuDetailCategory = null;
                    DTO_VisualUnitDetail vuDetailMeasure = visualUnit.MeasureList[0];
                    categoryBinFieldName = string.Empty;
                    // Measure columns are named by the aggregate, a space, then the field name;
                    // with aggregate Sum and field Sales the value is read from a column named
                    // "Sum Sales".
                    seriesName = string.Format("{0} {1}", vuDetailMeasure.AggregateFunctionName, vuDetailMeasure.MetaData.FieldName);
                    // The single dimension may sit on either axis list; when X does not hold
                    // exactly one entry it is taken from Y, so YAxisList must then have at least
                    // one entry or the index throws.
                    if (visualUnit.XAxisList.Count == 1)
                    {
                        vuDetailCategory = visualUnit.XAxisList[0];
                    }
                    else
                    {
                        vuDetailCategory = visualUnit.YAxisList[0];
                    }
                    // The binned field name is both the column read from each row and the X axis
                    // title.
                    categoryBinFieldName = GetBinnedFieldName(vuDetailCategory);
                    clientDtoResponse.chartData.xAxis.title = categoryBinFieldName;
                    // The Y axis is titled with the formatted measure name, while the series
                    // itself is named after the category field below.
                    clientDtoResponse.chartData.yAxis.title = GetFormattedMeasureName(vuDetailMeasure);

                    //all measures are series, all categories are categories
                    objChartDataSeries = new ClientDtoResponseObject.ChartDataSeries();
                    objChartDataSeries.name = clientDtoResponse.chartData.xAxis.title;

                    // Rows are sorted on the category column alone, in the direction GetSortOrder
                    // returns for this detail; label order, data order and cellId numbering all
                    // follow this sort.
                    DataTable dtAnalysed_Sorted = SortDataTable(dtAnalysed, string.Format("{0} {1}", categoryBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailCategory)));

                    int totalRowCounter = 1;
                    string categoryRaw = string.Empty;
                    string categoryDisplay = string.Empty;
                    // Each row adds one label, not each distinct value, so a category value
                    // repeated across rows would show as repeated bars.
                    foreach (DataRow drAnalyzed in dtAnalysed_Sorted.Rows)
                    {
                        #region Sample
                        // The counter starts at 1 and stops after 200, so at most 200
                        // rows go to the chart. The category list, the data points and the
                        // drill-through list all stop at the same row, so they stay the same
                        // length.
                        if (totalRowCounter <= Helper.MaxXAxisCategories)
                        {
                            categoryRaw = drAnalyzed[categoryBinFieldName].ToString();
                            // Null cells print as an empty string through DBNull, so both null and
                            // empty values are labelled "(unknown)" before formatting.
                            if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                            // The column object is passed along with the raw text so the formatter
                            // can take the column into account for the display label.
                            categoryDisplay = GetFormattedDimensionDataPoint(vuDetailCategory, drAnalyzed.Table.Columns[categoryBinFieldName], categoryRaw);

                            clientDtoResponse.chartData.xAxis.category.Add(categoryDisplay);
                            DataColumn dcMeasureValue = dtAnalysed_Sorted.Columns[seriesName];
                            // The cell goes to text, then to double through
                            // Helper.ConvertToDouble, and GetChartMeasureDataPoint shapes the
                            // number for the measure's data type.
                            objChartDataSeries.data.Add(GetChartMeasureDataPoint(vuDetailMeasure.MetaData.DataType, Helper.ConvertToDouble(drAnalyzed[dcMeasureValue].ToString())));

                            // One drill-through entry per plotted bar; cellId is the 1-based row
                            // position, so the third bar gets "3", and the entry pairs that
                            // position with the measure and the category's metadata and bin
                            // identifiers.
                            ClientDto.DrillThruDP objDrillThruDP = new ClientDto.DrillThruDP();
                            objDrillThruDP.meId = vuDetailMeasure.MetaDataId;
                            objDrillThruDP.cellId = totalRowCounter.ToString();
                            objDrillThruDP.vuDeId = vuDetailMeasure.Id;
                            ClientDto.DrillThruDimDP objDrillThruDimDP = new ClientDto.DrillThruDimDP();
                            objDrillThruDimDP.mdId = vuDetailCategory.MetaDataId;
                            objDrillThruDimDP.mdBId = vuDetailCategory.MetaDataBin.Id;
                            // The drill-through value is the formatted label, the same text shown
                            // on the axis.
                            objDrillThruDimDP.val = categoryDisplay;
                            objDrillThruDP.dimDPs.Add(objDrillThruDimDP);
                            clientDtoResponse.drillThruDPList.Add(objDrillThruDP);

                            totalRowCounter = totalRowCounter + 1;
                        }
                        else
                        {
                            break;
                        }
                        #endregion
                    }
                    // totalRows counts every sorted row, including those left out by the cap.
                    clientDtoResponse.totalRows = dtAnalysed_Sorted.Rows.Count;
                    // After the loop the counter is one past the last row written. With 250 rows
                    // it stops at 201, so the message reads "Only first 200 of 250". With 150 rows
                    // it ends at 151, and no message is set.
                    if (clientDtoResponse.totalRows > totalRowCounter - 1)
                    {
                        clientDtoResponse.maxCategoriesMessage = string.Format("Only first {0} of {1} <strong>{2}</strong> values are displayed.", totalRowCounter - 1, clientDtoResponse.totalRows, categoryBinFieldName);
                    }
                    // The series is added once, after the loop, so this variation always yields
                    // exactly one series.
                    clientDtoResponse.chartData.dataSeries.Add(objChartDataSeries);
                }
                #endregion

                //Chart Unit 2: Single Category, Single Measure, Single or Multiple Side Categories, Single Filter
                //x: [category1]
                //side_x: [category2, filter]
                //y: measure
                #region Chart Type 1
                if (chartVariationType == Helper.ChartVariationType.C_1M_1X_and_1Y)
                {
                    // Start from the stored orientation, X as category and Y as series; these are
                    // used only to count distinct values for the orientation decision and are
                    // reassigned below.
                    DTO_VisualUnitDetail vuDetailCategory = visualUnit.XAxisList[0];
                    DTO_VisualUnitDetail vuDetailSideCategory = visualUnit.YAxisList[0];
                    DTO_VisualUnitDetail vuDetailMeasure = visualUnit.MeasureList[0];

                    string categoryBinFieldName_raw = GetBinnedFieldName(vuDetailCategory);
                    string sideCategoryBinFieldName_raw = GetBinnedFieldName(vuDetailSideCategory);

                    // Measure column name, built the same way as in the single-category branch.
                    seriesName = string.Format("{0} {1}", vuDetailMeasure.AggregateFunctionName, vuDetailMeasure.MetaData.FieldName);
                    categoryRawValue = string.Empty;
                    seriesRawValue = string.Empty;
                    categoryDisplayValue = string.Empty;
                    seriesDisplayValue = string.Empty;
                    seriesBinFieldName = string.Empty;
                    categoryBinFieldName = string.Empty;
                    categoryDataType = vuDetailCategory.MetaData.DataType;
                    seriesDataType = vuDetailSideCategory.MetaData.DataType;
                    DataRow drAnalyzed = null;
                    // Distinct-value tables for each dimension, used here only for their row
                    // counts; they are rebuilt once the orientation is final.
                    DataView dvProjectView = new DataView(dtAnalysed);
                    DataTable dtDistinctCategoryValues = SortDataTable(dvProjectView.ToTable(true, categoryBinFieldName_raw), string.Format("{0} {1}", categoryBinFieldName_raw, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailCategory)));
                    DataTable dtDistinctSideCategoryValues = SortDataTable(dvProjectView.ToTable(true, sideCategoryBinFieldName_raw), string.Format("{0} {1}", sideCategoryBinFieldName_raw, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailSideCategory)));

                    // Date or Time dimensions are preferred along the axis. When both or neither
                    // are Date/Time, the dimension with more distinct values goes along the axis
                    // and a tie keeps X there. Example: X Region with 5 values and Y Product with
                    // 12, neither a date, gives keepOrder false, so Product becomes the category
                    // and Region the series.
                    bool keepOrder = false;
                    if ((categoryDataType == Helper.HLDataType.Date || categoryDataType == Helper.HLDataType.Time) &&
                        (seriesDataType == Helper.HLDataType.Date || seriesDataType == Helper.HLDataType.Time))
                    {
                        // Both are Date/Time: the larger distinct count wins, and equal counts
                        // keep X as the category.
                        if (dtDistinctCategoryValues.Rows.Count >= dtDistinctSideCategoryValues.Rows.Count)
                        {
                            keepOrder = true;
                        }
                    }
                    else if (categoryDataType == Helper.HLDataType.Date || categoryDataType == Helper.HLDataType.Time)
                    {
                        // keepOrder true keeps XAxisList[0] as the category; false swaps the axes.
                        keepOrder = true;
                    }
                    else if (seriesDataType == Helper.HLDataType.Date || seriesDataType == Helper.HLDataType.Time)
                    {
                        // A Date/Time dimension on Y alone is moved to the category position.
                        keepOrder = false;
                    }
                    else
                    {
                        // Neither is Date/Time: the count comparison alone decides.
                        if (dtDistinctCategoryValues.Rows.Count >= dtDistinctSideCategoryValues.Rows.Count)
                        {
                            keepOrder = true;
                        }
                    }

                    // When the client requested an orientation, it replaces the decision above.
                    if (chartSwitch.CategoryMetaDataId != -1)
                    {
                        // The outcome depends only on whether any X-axis detail has the Number
                        // data type: if one does, the stored order is kept, otherwise the axes are
                        // swapped.
                        IEnumerable<DTO_VisualUnitDetail> xAxisMeasures = visualUnit.XAxisList.Where(x => x.MetaData.DataType == Helper.HLDataType.Number);
                        if (!Helper.IsNullOrEmpty(xAxisMeasures))
                        {
                            keepOrder = true;
                        }
                        else
                        {
                            keepOrder = false;
                        }
                    }

                    if (keepOrder)
                    {
                        vuDetailCategory = visualUnit.XAxisList[0];
                        vuDetailSideCategory = visualUnit.YAxisList[0];
                    }
                    else
                    {
                        vuDetailCategory = visualUnit.YAxisList[0];
                        vuDetailSideCategory = visualUnit.XAxisList[0];
                    }

                    // The orientation actually used is written back to the response; a
                    // FilterMetaDataId of -1 marks that this variation carries no filter.
                    clientDtoResponse.chartSwitch.CategoryMetaDataId = vuDetailCategory.MetaDataId;
                    clientDtoResponse.chartSwitch.SeriesMetaDataId = vuDetailSideCategory.MetaDataId;
                    clientDtoResponse.chartSwitch.FilterMetaDataId = -1;

                    // Names and types are recomputed because keepOrder may have swapped the two
                    // dimensions.
                    categoryBinFieldName = GetBinnedFieldName(vuDetailCategory);
                    seriesBinFieldName = GetBinnedFieldName(vuDetailSideCategory);

                    categoryDataType = vuDetailCategory.MetaData.DataType;
                    seriesDataType = vuDetailSideCategory.MetaData.DataType;
                    // Rows are sorted by category, then by series, each in its own direction; the
                    // distinct tables below are taken from this sorted view and then sorted again
                    // on their own column.
                    DataTable dtAnalysed_Sorted = SortDataTable(dtAnalysed, string.Format("{0} {1}, {2} {3}", categoryBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailCategory), seriesBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailSideCategory)));
                    dvProjectView = new DataView(dtAnalysed_Sorted);
                    dtDistinctCategoryValues = SortDataTable(dvProjectView.ToTable(true, categoryBinFieldName), string.Format("{0} {1}", categoryBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailCategory)));
                    dtDistinctSideCategoryValues = SortDataTable(dvProjectView.ToTable(true, seriesBinFieldName), string.Format("{0} {1}", seriesBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailSideCategory)));

                    clientDtoResponse.chartData.xAxis.title = categoryBinFieldName;
                    clientDtoResponse.chartData.legendTitle = seriesBinFieldName;
                    clientDtoResponse.chartData.yAxis.title = GetFormattedMeasureName(vuDetailMeasure);

                    // Here totalRows is the number of distinct categories, which drives the
                    // truncation message at the end.
                    clientDtoResponse.totalRows = dtDistinctCategoryValues.Rows.Count;

                    int totalRowCounter = 1;
                    string categoryRaw = string.Empty;
                    string categoryDisplay = string.Empty;
                    // Labels are emitted once; the per-series loop below walks this same distinct
                    // table with the same cap, so every series ends with exactly as many points as
                    // there are labels.
                    foreach (DataRow drDistinct in dtDistinctCategoryValues.Rows)
                    {
                        //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                        if (totalRowCounter <= Helper.MaxXAxisCategories)
                        {
                            categoryRaw = drDistinct[categoryBinFieldName].ToString();
                            if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                            categoryDisplay = GetFormattedDimensionDataPoint(vuDetailCategory, drDistinct.Table.Columns[categoryBinFieldName], categoryRaw);
                            clientDtoResponse.chartData.xAxis.category.Add(categoryDisplay);
                            totalRowCounter = totalRowCounter + 1;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // rowCounterSeries is the 1-based series index used as the first half of
                    // cellId; the number of series is not capped.
                    int rowCounterSeries = 1;
                    foreach (DataRow drDistinctSeries in dtDistinctSideCategoryValues.Rows)
                    {
                        // One series per distinct side-category value, named by its formatted
                        // value.
                        objChartDataSeries = new ClientDtoResponseObject.ChartDataSeries();

                        // The "(unknown)" substitution happens before the value is used to select
                        // rows, so the row filter below is built from that text for empty values.
                        seriesRawValue = drDistinctSeries[seriesBinFieldName].ToString();
                        if (string.IsNullOrEmpty(seriesRawValue)) seriesRawValue = "(unknown)";
                        seriesDisplayValue = GetFormattedDimensionDataPoint(vuDetailSideCategory, drDistinctSeries.Table.Columns[seriesBinFieldName], seriesRawValue);
                        objChartDataSeries.name = seriesDisplayValue;

                        //Sampling
                        DataRow[] drAnalyzedSeriesArray = dtAnalysed_Sorted.Select(string.Format("[{0}] {1}", seriesBinFieldName, GetSelectFilterClause(seriesRawValue)));

                        // The rows for this series were just picked with a DataTable.Select filter
                        // built by GetSelectFilterClause from the raw series value; the category
                        // counter restarts so each series covers the same capped positions.
                        totalRowCounter = 1;
                        foreach (DataRow drCategory in dtDistinctCategoryValues.Rows)
                        {
                            //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                            if (totalRowCounter <= Helper.MaxXAxisCategories)
                            {
                                categoryRaw = drCategory[categoryBinFieldName].ToString();
                                if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                                categoryDisplay = GetFormattedDimensionDataPoint(vuDetailCategory, drCategory.Table.Columns[categoryBinFieldName], categoryRaw);
                                // Each category looks for the first series row whose category text
                                // equals its own, with "(unknown)" applied on both sides. Example:
                                // series East has rows for Jan and Mar only, with categories Jan,
                                // Feb, Mar the data becomes [Jan value, 0, Mar value].
                                if (drAnalyzedSeriesArray.Count() > 0)
                                {
                                    bool valueFound = false;
                                    foreach (DataRow drTemp in drAnalyzedSeriesArray)
                                    {
                                        // The scan is linear over the series rows for every
                                        // category, so work grows with categories times rows per
                                        // series.
                                        drAnalyzed = drTemp;
                                        categoryRawValue = drAnalyzed[categoryBinFieldName].ToString();
                                        if (string.IsNullOrEmpty(categoryRawValue)) categoryRawValue = "(unknown)";
                                        if (categoryRaw == categoryRawValue)
                                        {
                                            DataColumn dcMeasureValue = dtAnalysed_Sorted.Columns[seriesName];
                                            objChartDataSeries.data.Add(GetChartMeasureDataPoint(vuDetailMeasure.MetaData.DataType, Helper.ConvertToDouble(drAnalyzed[dcMeasureValue].ToString())));
                                            valueFound = true;
                                            break;
                                        }
                                    }
                                    // A combination with no row gets 0 so the point stays aligned
                                    // with its label.
                                    if (!valueFound)
                                    {
                                        objChartDataSeries.data.Add(0);
                                    }
                                }
                                else
                                {
                                    // A series with no selected rows is filled entirely with
                                    // zeros, one per plotted category.
                                    objChartDataSeries.data.Add(0);
                                }

                                // The drill-through values come from the formatting overload
                                // called with two false arguments, separately from the axis label
                                // computed above.
                                categoryDisplayValue = GetFormattedDimensionDataPoint(vuDetailCategory, drCategory.Table.Columns[categoryBinFieldName], categoryRaw, false, false);
                                seriesDisplayValue = GetFormattedDimensionDataPoint(vuDetailSideCategory, drDistinctSeries.Table.Columns[seriesBinFieldName], seriesRawValue, false, false);

                                // cellId is series index then category position, so "2_5" is the
                                // second series at the fifth category; each entry carries both
                                // dimensions. Entries are added for zero-filled cells too, giving
                                // series count times plotted categories in all.
                                ClientDto.DrillThruDP objDrillThruDP = new ClientDto.DrillThruDP();
                                objDrillThruDP.meId = vuDetailMeasure.MetaDataId;
                                objDrillThruDP.cellId = string.Format("{0}_{1}", rowCounterSeries, totalRowCounter);
                                objDrillThruDP.vuDeId = vuDetailMeasure.Id;
                                ClientDto.DrillThruDimDP objDrillThruDimDP = new ClientDto.DrillThruDimDP();
                                objDrillThruDimDP.mdId = vuDetailCategory.MetaDataId;
                                objDrillThruDimDP.mdBId = vuDetailCategory.MetaDataBin.Id;
                                objDrillThruDimDP.val = categoryDisplayValue;
                                objDrillThruDP.dimDPs.Add(objDrillThruDimDP);
                                ClientDto.DrillThruDimDP objDrillThruSource1 = new ClientDto.DrillThruDimDP();
                                objDrillThruSource1.mdId = vuDetailSideCategory.MetaDataId;
                                objDrillThruSource1.mdBId = vuDetailSideCategory.MetaDataBin.Id;
                                objDrillThruSource1.val = seriesDisplayValue;
                                objDrillThruDP.dimDPs.Add(objDrillThruSource1);
                                clientDtoResponse.drillThruDPList.Add(objDrillThruDP);

                                totalRowCounter = totalRowCounter + 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // The series is appended only after all its points are added.
                        clientDtoResponse.chartData.dataSeries.Add(objChartDataSeries);
                        rowCounterSeries = rowCounterSeries + 1;
                    }

                    // Unlike the single-category branch, the shown count is fixed at 200 in the
                    // message, the most categories emitted.
                    if (clientDtoResponse.totalRows > Helper.MaxXAxisCategories)
                    {
                        clientDtoResponse.maxCategoriesMessage = string.Format("Only first {0} of {1} <strong>{2}</strong> values are displayed.", Helper.MaxXAxisCategories, clientDtoResponse.totalRows, categoryBinFieldName);
                    }
                }
                #endregion

                //Chart Unit 3: Two Categories, Single Measure
                //x: [category1, category2]
                //y: measure
                #region Chart Type 2
                if (chartVariationType == Helper.ChartVariationType.C_1M_2X_or_2Y)
                {
                    // Both dimensions share one axis list; X is used when it holds exactly two
                    // entries, otherwise Y must hold at least two.
                    DTO_VisualUnitDetail vuDetailCategory = null;
                    DTO_VisualUnitDetail vuDetailSideCategory = null;
                    DTO_VisualUnitDetail vuDetailMeasure = visualUnit.MeasureList[0];
                    fieldName = string.Empty;
                    seriesName = string.Empty;

                    categoryDataType = Helper.HLDataType.Text;
                    seriesDataType = Helper.HLDataType.Text;

                    if (visualUnit.XAxisList.Count == 2)
                    {
                        vuDetailCategory = visualUnit.XAxisList[0];
                        vuDetailSideCategory = visualUnit.XAxisList[1];
                    }
                    else
                    {
                        vuDetailCategory = visualUnit.YAxisList[0];
                        vuDetailSideCategory = visualUnit.YAxisList[1];
                    }
                    categoryBinFieldName = GetBinnedFieldName(vuDetailCategory);
                    seriesBinFieldName = GetBinnedFieldName(vuDetailSideCategory);

                    // These types feed the Date/Time preference in the orientation decision below.
                    categoryDataType = vuDetailCategory.MetaData.DataType;
                    seriesDataType = vuDetailSideCategory.MetaData.DataType;

                    // Measure column name, built from aggregate and field name as in the other
                    // branches.
                    seriesName = string.Format("{0} {1}", vuDetailMeasure.AggregateFunctionName, vuDetailMeasure.MetaData.FieldName);
                    categoryRawValue = string.Empty;
                    seriesRawValue = string.Empty;
                    categoryDisplayValue = string.Empty;
                    seriesDisplayValue = string.Empty;
                    DataRow drAnalyzed;

                    DataView dvProjectView = new DataView(dtAnalysed);
                    // Unlike the other two-dimension branches, these distinct tables are not
                    // passed through SortDataTable; they serve only the count comparison.
                    DataTable dtDistinctCategoryValues = dvProjectView.ToTable(true, categoryBinFieldName);
                    DataTable dtDistinctSideCategoryValues = dvProjectView.ToTable(true, seriesBinFieldName);

                    // Same preference as the one-on-each-axis branch: a Date/Time dimension goes
                    // along the axis, otherwise the one with more distinct values, with a tie
                    // keeping list order.
                    bool keepOrder = false;
                    if ((categoryDataType == Helper.HLDataType.Date || categoryDataType == Helper.HLDataType.Time) &&
                        (seriesDataType == Helper.HLDataType.Date || seriesDataType == Helper.HLDataType.Time))
                    {
                        if (dtDistinctCategoryValues.Rows.Count >= dtDistinctSideCategoryValues.Rows.Count)
                        {
                            keepOrder = true;
                        }
                    }
                    else if (categoryDataType == Helper.HLDataType.Date || categoryDataType == Helper.HLDataType.Time)
                    {
                        keepOrder = true;
                    }
                    else if (seriesDataType == Helper.HLDataType.Date || seriesDataType == Helper.HLDataType.Time)
                    {
                        keepOrder = false;
                    }
                    else
                    {
                        if (dtDistinctCategoryValues.Rows.Count >= dtDistinctSideCategoryValues.Rows.Count)
                        {
                            keepOrder = true;
                        }
                    }

                    // A requested orientation is honoured by comparing the requested category id
                    // with the first dimension of whichever list holds both; any other id swaps
                    // the two.
                    if (chartSwitch.CategoryMetaDataId != -1)
                    {
                        if (visualUnit.XAxisList.Count == 2)
                        {
                            if (visualUnit.XAxisList[0].MetaDataId == chartSwitch.CategoryMetaDataId)
                            {
                                keepOrder = true;
                            }
                            else
                            {
                                keepOrder = false;
                            }
                        }
                        else
                        {
                            if (visualUnit.YAxisList[0].MetaDataId == chartSwitch.CategoryMetaDataId)
                            {
                                keepOrder = true;
                            }
                            else
                            {
                                keepOrder = false;
                            }
                        }
                    }

                    // keepOrder true keeps list order, so [0] is the category and [1] the series.
                    // False swaps them.
                    if (visualUnit.XAxisList.Count == 2)
                    {
                        if (keepOrder)
                        {
                            vuDetailCategory = visualUnit.XAxisList[0];
                            vuDetailSideCategory = visualUnit.XAxisList[1];
                        }
                        else
                        {
                            vuDetailCategory = visualUnit.XAxisList[1];
                            vuDetailSideCategory = visualUnit.XAxisList[0];
                        }
                    }
                    else
                    {
                        if (keepOrder)
                        {
                            vuDetailCategory = visualUnit.YAxisList[0];
                            vuDetailSideCategory = visualUnit.YAxisList[1];
                        }
                        else
                        {
                            vuDetailCategory = visualUnit.YAxisList[1];
                            vuDetailSideCategory = visualUnit.YAxisList[0];
                        }
                    }

                    // The orientation used is written back; no filter applies to this variation,
                    // hence -1.
                    clientDtoResponse.chartSwitch.CategoryMetaDataId = vuDetailCategory.MetaDataId;
                    clientDtoResponse.chartSwitch.SeriesMetaDataId = vuDetailSideCategory.MetaDataId;
                    clientDtoResponse.chartSwitch.FilterMetaDataId = -1;

                    // Names and types are recomputed after the possible swap.
                    categoryBinFieldName = GetBinnedFieldName(vuDetailCategory);
                    seriesBinFieldName = GetBinnedFieldName(vuDetailSideCategory);

                    categoryDataType = vuDetailCategory.MetaData.DataType;
                    seriesDataType = vuDetailSideCategory.MetaData.DataType;
                    // Sorted by category then series, each with the direction GetSortOrder gives
                    // for its detail.
                    DataTable dtAnalysed_Sorted = SortDataTable(dtAnalysed, string.Format("{0} {1}, {2} {3}", categoryBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailCategory), seriesBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailSideCategory)));

                    // DataView.ToTable with distinct set keeps the first occurrence of each value
                    // in view order, so categories follow the sort above, while series values
                    // follow their first appearance in that category-first order and are not
                    // re-sorted.
                    dvProjectView = new DataView(dtAnalysed_Sorted);
                    dtDistinctCategoryValues = dvProjectView.ToTable(true, categoryBinFieldName);
                    dtDistinctSideCategoryValues = dvProjectView.ToTable(true, seriesBinFieldName);

                    clientDtoResponse.chartData.xAxis.title = categoryBinFieldName;
                    clientDtoResponse.chartData.legendTitle = seriesBinFieldName;
                    clientDtoResponse.chartData.yAxis.title = GetFormattedMeasureName(vuDetailMeasure);

                    // totalRows is the distinct category count, used only for the truncation
                    // message.
                    clientDtoResponse.totalRows = dtDistinctCategoryValues.Rows.Count;

                    int totalRowCounter = 1;
                    string categoryRaw = string.Empty;
                    string categoryDisplay = string.Empty;
                    foreach (DataRow drDistinct in dtDistinctCategoryValues.Rows)
                    {
                        //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                        if (totalRowCounter <= Helper.MaxXAxisCategories)
                        {
                            categoryRaw = drDistinct[categoryBinFieldName].ToString();
                            if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                            categoryDisplay = GetFormattedDimensionDataPoint(vuDetailCategory, drDistinct.Table.Columns[categoryBinFieldName], categoryRaw);
                            clientDtoResponse.chartData.xAxis.category.Add(categoryDisplay);
                            totalRowCounter = totalRowCounter + 1;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // From here the logic matches the one-on-each-axis branch: one series per
                    // distinct side value, zero-filled where a combination has no row, with
                    // cellIds of the form series_category.
                    int rowCounterSeries = 1;
                    foreach (DataRow drDistinctSeries in dtDistinctSideCategoryValues.Rows)
                    {
                        objChartDataSeries = new ClientDtoResponseObject.ChartDataSeries();

                        seriesRawValue = drDistinctSeries[seriesBinFieldName].ToString();
                        if (string.IsNullOrEmpty(seriesRawValue)) seriesRawValue = "(unknown)";
                        seriesDisplayValue = GetFormattedDimensionDataPoint(vuDetailSideCategory, drDistinctSeries.Table.Columns[seriesBinFieldName], seriesRawValue);
                        objChartDataSeries.name = seriesDisplayValue;

                        //Sampling
                        DataRow[] drAnalyzedSeriesArray = dtAnalysed_Sorted.Select(string.Format("[{0}] {1}", seriesBinFieldName, GetSelectFilterClause(seriesRawValue)));

                        totalRowCounter = 1;
                        foreach (DataRow drCategory in dtDistinctCategoryValues.Rows)
                        {
                            //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                            if (totalRowCounter <= Helper.MaxXAxisCategories)
                            {
                                categoryRaw = drCategory[categoryBinFieldName].ToString();
                                if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                                categoryDisplay = GetFormattedDimensionDataPoint(vuDetailCategory, drCategory.Table.Columns[categoryBinFieldName], categoryRaw);
                                // An empty selection means the series has no rows, so every
                                // plotted category gets 0.
                                if (drAnalyzedSeriesArray.Count() > 0)
                                {
                                    bool valueFound = false;
                                    foreach (DataRow drTemp in drAnalyzedSeriesArray)
                                    {
                                        drAnalyzed = drTemp;
                                        categoryRawValue = drAnalyzed[categoryBinFieldName].ToString();
                                        if (string.IsNullOrEmpty(categoryRawValue)) categoryRawValue = "(unknown)";
                                        if (categoryRaw == categoryRawValue)
                                        {
                                            DataColumn dcMeasureValue = dtAnalysed_Sorted.Columns[seriesName];
                                            objChartDataSeries.data.Add(GetChartMeasureDataPoint(vuDetailMeasure.MetaData.DataType, Helper.ConvertToDouble(drAnalyzed[dcMeasureValue].ToString())));
                                            valueFound = true;
                                            break;
                                        }
                                    }
                                    if (!valueFound)
                                    {
                                        objChartDataSeries.data.Add(0);
                                    }
                                }
                                else
                                {
                                    objChartDataSeries.data.Add(0);
                                }

                                categoryDisplayValue = GetFormattedDimensionDataPoint(vuDetailCategory, drCategory.Table.Columns[categoryBinFieldName], categoryRaw, false, false);
                                seriesDisplayValue = GetFormattedDimensionDataPoint(vuDetailSideCategory, drDistinctSeries.Table.Columns[seriesBinFieldName], seriesRawValue, false, false);

                                ClientDto.DrillThruDP objDrillThruDP = new ClientDto.DrillThruDP();
                                objDrillThruDP.meId = vuDetailMeasure.MetaDataId;
                                // For example, the first series at the fourth category gets "1_4".
                                objDrillThruDP.cellId = string.Format("{0}_{1}", rowCounterSeries, totalRowCounter);
                                objDrillThruDP.vuDeId = vuDetailMeasure.Id;
                                ClientDto.DrillThruDimDP objDrillThruDimDP = new ClientDto.DrillThruDimDP();
                                objDrillThruDimDP.mdId = vuDetailCategory.MetaDataId;
                                objDrillThruDimDP.mdBId = vuDetailCategory.MetaDataBin.Id;
                                objDrillThruDimDP.val = categoryDisplayValue;
                                objDrillThruDP.dimDPs.Add(objDrillThruDimDP);
                                ClientDto.DrillThruDimDP objDrillThruSource1 = new ClientDto.DrillThruDimDP();
                                objDrillThruSource1.mdId = vuDetailSideCategory.MetaDataId;
                                objDrillThruSource1.mdBId = vuDetailSideCategory.MetaDataBin.Id;
                                objDrillThruSource1.val = seriesDisplayValue;
                                objDrillThruDP.dimDPs.Add(objDrillThruSource1);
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

                    // The message reports the cap as the shown count and the distinct category
                    // total.
                    if (clientDtoResponse.totalRows > Helper.MaxXAxisCategories)
                    {
                        clientDtoResponse.maxCategoriesMessage = string.Format("Only first {0} of {1} <strong>{2}</strong> values are displayed.", Helper.MaxXAxisCategories, clientDtoResponse.totalRows, categoryBinFieldName);
                    }
                }
                #endregion

                //Chart Unit 4: Single Category, Multiple Measures
                //x: [category]
                //y: measure1, measure2, measure3, ...
                #region Chart Types 6, 8, 10, 12
                if (chartVariationType == Helper.ChartVariationType.C_2M_1X_or_1Y ||
                    chartVariationType == Helper.ChartVariationType.C_3M_1X_or_1Y ||
                    chartVariationType == Helper.ChartVariationType.C_4M_1X_or_1Y ||
                    chartVariationType == Helper.ChartVariationType.C_5M_1X_or_1Y)
                {
                    // Several measures share one dimension, taken from X when it holds exactly one
                    // entry and from Y otherwise.
                    DTO_VisualUnitDetail vuDetailCategory = null;
                    categoryBinFieldName = string.Empty;
                    if (visualUnit.XAxisList.Count == 1)
                    {
                        vuDetailCategory = visualUnit.XAxisList[0];
                    }
                    else
                    {
                        vuDetailCategory = visualUnit.YAxisList[0];
                    }
                    categoryBinFieldName = GetBinnedFieldName(vuDetailCategory);
                    clientDtoResponse.chartData.xAxis.title = categoryBinFieldName;

                    string categoryRaw = string.Empty;
                    string categoryDisplay = string.Empty;

                    // Rows are sorted on the category column, and all measures read from these
                    // same sorted rows.
                    DataTable dtAnalysed_Sorted = SortDataTable(dtAnalysed, string.Format("{0} {1}", categoryBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailCategory)));
                    int totalRowCounter = 1;
                    // Labels are taken one per sorted row, so repeated category values would give
                    // repeated labels.
                    foreach (DataRow drAnalyzed in dtAnalysed_Sorted.Rows)
                    {
                        #region Category Scan
                        //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                        if (totalRowCounter <= Helper.MaxXAxisCategories)
                        {
                            categoryRaw = drAnalyzed[categoryBinFieldName].ToString();
                            if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                            categoryDisplay = GetFormattedDimensionDataPoint(vuDetailCategory, drAnalyzed.Table.Columns[categoryBinFieldName], categoryRaw);
                            clientDtoResponse.chartData.xAxis.category.Add(categoryDisplay);
                            totalRowCounter = totalRowCounter + 1;
                        }
                        else
                        {
                            break;
                        }
                        #endregion
                    }

                    // Each measure becomes its own series read from its own column over the same
                    // capped rows, so all series line up with the labels. With three measures and
                    // more rows than the cap, the drill-through list grows by three times
                    // MaxXAxisCategories.
                    int rowCounterSeries = 1;
                    foreach (DTO_VisualUnitDetail vuDetailMeasure in visualUnit.MeasureList)
                    {
                        // Series name and column name are the same text, so the legend shows the
                        // aggregate and field name.
                        seriesName = string.Format("{0} {1}", vuDetailMeasure.AggregateFunctionName, vuDetailMeasure.MetaData.FieldName);

                        objChartDataSeries = new ClientDtoResponseObject.ChartDataSeries();

                        objChartDataSeries.name = seriesName;

                        #region Display Scan
                        totalRowCounter = 1;
                        foreach (DataRow drAnalyzed in dtAnalysed_Sorted.Rows)
                        {
                            //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                            if (totalRowCounter <= Helper.MaxXAxisCategories)
                            {
                                categoryRaw = drAnalyzed[categoryBinFieldName].ToString();
                                if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                                categoryDisplay = GetFormattedDimensionDataPoint(vuDetailCategory, drAnalyzed.Table.Columns[categoryBinFieldName], categoryRaw);

                                DataColumn dcMeasureValue = dtAnalysed_Sorted.Columns[seriesName];
                                objChartDataSeries.data.Add(GetChartMeasureDataPoint(vuDetailMeasure.MetaData.DataType, Helper.ConvertToDouble(drAnalyzed[dcMeasureValue].ToString())));

                                ClientDto.DrillThruDP objDrillThruDP = new ClientDto.DrillThruDP();
                                objDrillThruDP.meId = vuDetailMeasure.MetaDataId;
                                // cellId is measure index then row position, so "3_1" is the third
                                // measure at the first category.
                                objDrillThruDP.cellId = string.Format("{0}_{1}", rowCounterSeries, totalRowCounter);
                                objDrillThruDP.vuDeId = vuDetailMeasure.Id;
                                ClientDto.DrillThruDimDP objDrillThruDimDP = new ClientDto.DrillThruDimDP();
                                objDrillThruDimDP.mdId = vuDetailCategory.MetaDataId;
                                objDrillThruDimDP.mdBId = vuDetailCategory.MetaDataBin.Id;
                                // The drill-through entry carries only the category dimension,
                                // since the measures are the series.
                                objDrillThruDimDP.val = categoryDisplay;
                                objDrillThruDP.dimDPs.Add(objDrillThruDimDP);
                                clientDtoResponse.drillThruDPList.Add(objDrillThruDP);

                                totalRowCounter = totalRowCounter + 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        #endregion

                        clientDtoResponse.chartData.dataSeries.Add(objChartDataSeries);
                        rowCounterSeries = rowCounterSeries + 1;
                    }
                    // totalRows is set after the loops and counts all sorted rows, not only the
                    // plotted ones.
                    clientDtoResponse.totalRows = dtAnalysed_Sorted.Rows.Count;

                    if (clientDtoResponse.totalRows > Helper.MaxXAxisCategories)
                    {
                        clientDtoResponse.maxCategoriesMessage = string.Format("Only first {0} of {1} <strong>{2}</strong> values are displayed.", Helper.MaxXAxisCategories, clientDtoResponse.totalRows, categoryBinFieldName);
                    }
                }
                #endregion

                //Chart Unit 5: Single Category, Multiple Measures, Single Filter
                //x: [category1]
                //side_x: [filter]
                //y: measure1, measure2, measure3, ...
                #region Chart Types 7, 9, 11, 13
                if (chartVariationType == Helper.ChartVariationType.C_2M_1X_and_1Y ||
                    chartVariationType == Helper.ChartVariationType.C_3M_1X_and_1Y ||
                    chartVariationType == Helper.ChartVariationType.C_4M_1X_and_1Y ||
                    chartVariationType == Helper.ChartVariationType.C_5M_1X_and_1Y)
                {
                    // One dimension runs along the axis and the other becomes a single-select
                    // filter; only rows matching the selected filter value are charted, with one
                    // series per measure.
                    string seriesRawValueSelected = string.Empty;
                    seriesRawValue = string.Empty;
                    string categoryBinFieldName_xAxis;
                    string seriesBinFieldName_yAxis;

                    // The stored X/Y pair is used only to count distinct values for the default
                    // orientation.
                    DTO_VisualUnitDetail vuDetailCategory = visualUnit.XAxisList[0];
                    DTO_VisualUnitDetail vuDetailSeries = visualUnit.YAxisList[0];
                    DTO_VisualUnitDetail categoryPassThru = null;
                    DTO_VisualUnitDetail seriesPassThru =null;

                    categoryBinFieldName = GetBinnedFieldName(vuDetailCategory);
                    seriesBinFieldName = GetBinnedFieldName(vuDetailSeries);

                    DataView dvProjectView = new DataView(dtAnalysed);
                    DataTable dtDistinctCategoryValues = SortDataTable(dvProjectView.ToTable(true, categoryBinFieldName), string.Format("{0} {1}", categoryBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailCategory)));
                    DataTable dtDistinctSeriesValues = SortDataTable(dvProjectView.ToTable(true, seriesBinFieldName), string.Format("{0} {1}", seriesBinFieldName, GetSortOrder(Helper.SortOrderViewType.Descending, vuDetailSeries)));

                    string categoryRaw = string.Empty;
                    seriesRawValue = string.Empty;
                    string categoryDisplay = string.Empty;
                    seriesDisplayValue = string.Empty;

                    //calc for: the category default and the resulting filter default. 
                    bool keepOrder = false;
                    // Without a request the dimension with more distinct values goes along the
                    // axis and a tie keeps X there; unlike the two-dimension branches, Date/Time
                    // types are not considered.
                    if (dtDistinctCategoryValues.Rows.Count >= dtDistinctSeriesValues.Rows.Count)
                    {
                        keepOrder = true;
                    }
                    //Request from the UI requested an explicit orientation
                    if (chartSwitch.CategoryMetaDataId != -1)
                    {
                        // The outcome depends only on whether any X-axis detail has the Number
                        // data type: if one does, X stays on the axis, otherwise the two swap.
                        IEnumerable<DTO_VisualUnitDetail> xAxisMeasures = visualUnit.XAxisList.Where(x => x.MetaData.DataType == Helper.HLDataType.Number);
                        if (!Helper.IsNullOrEmpty(xAxisMeasures))
                        {
                            keepOrder = true;
                        }
                        else
                        {
                            keepOrder = false;
                        }
                    }

                    // categoryPassThru is plotted along the axis and seriesPassThru supplies the
                    // filter values; all code after this point uses these two.
                    if (keepOrder)
                    {
                        categoryPassThru = visualUnit.XAxisList[0];
                        seriesPassThru =  visualUnit.YAxisList[0];
                    }
                    else
                    {
                        categoryPassThru = visualUnit.YAxisList[0];
                        seriesPassThru = visualUnit.XAxisList[0];
                    }

                    // The orientation used is written back; FilterMetaDataId stays -1 even here,
                    // while the filter itself is described by filterList.
                    clientDtoResponse.chartSwitch.CategoryMetaDataId = categoryPassThru.MetaDataId;
                    clientDtoResponse.chartSwitch.SeriesMetaDataId = seriesPassThru.MetaDataId;
                    clientDtoResponse.chartSwitch.FilterMetaDataId = -1;

                    //Populate the piblication entities to be flipped, if needed
                    categoryBinFieldName_xAxis = GetBinnedFieldName(categoryPassThru);
                    seriesBinFieldName_yAxis = GetBinnedFieldName(seriesPassThru);

                    // Raw and formatted filter values are kept in two lists filled together, so
                    // index i in one matches index i in the other.
                    List<string> rawValueList = new List<string>();
                    List<string> rawDisplayList = new List<string>();

                    string rawValue = string.Empty;
                    string rawDisplay = string.Empty;
                    string filterable_rawValue = string.Empty;
                    string filterable_rawDisplay = string.Empty;

                    // rowPosition only marks the first sorted value, which is the default
                    // selection when no filter was requested.
                    int rowPosition = 1;
                    string requestedFilterRawValue = string.Empty;
                    // Only the first entry of the request's chartFilter is read; any later entries
                    // are ignored.
                    if (clientDtoRequest.chartFilter.Count() > 0) {
                        requestedFilterRawValue = clientDtoRequest.chartFilter[0].filterValue;
                    }

                    // The filter values are built from the series field and ordered using its
                    // sort setting.
                    DataTable dtDistinctSeriesValues_Sorted = SortDataTable(dvProjectView.ToTable(true, seriesBinFieldName_yAxis), string.Format("{0} {1}", seriesBinFieldName_yAxis, GetSortOrder(Helper.SortOrderViewType.Descending, seriesPassThru)));
                    // The selected value is the requested raw value when one matches exactly, or,
                    // with no request, the first value in sort order. A request that matches
                    // nothing leaves the selection empty, so no list item is marked active and an
                    // empty string is passed to GetSelectFilterClause for the chart rows.
                    foreach (DataRow drSeries in dtDistinctSeriesValues_Sorted.Rows)
                    {
                        rawValue = drSeries[seriesBinFieldName_yAxis].ToString();
                        // Empty and null filter values are listed as "(unknown)", the same
                        // substitution used for category labels.
                        if (string.IsNullOrEmpty(rawValue)) rawValue = "(unknown)";
                        rawDisplay = GetFormattedDimensionDataPoint(seriesPassThru, drSeries.Table.Columns[seriesBinFieldName_yAxis], rawValue);

                        rawValueList.Add(rawValue);
                        rawDisplayList.Add(rawDisplay);

                        if (!string.IsNullOrEmpty(requestedFilterRawValue))
                        {
                            if (rawValue == requestedFilterRawValue)
                            {
                                filterable_rawValue = rawValue;
                                filterable_rawDisplay = rawDisplay;
                            }
                        }
                        else
                        {
                            if (rowPosition == 1)
                            {
                                filterable_rawValue = rawValue;
                                filterable_rawDisplay = rawDisplay;
                            }
                        }
                        rowPosition = rowPosition + 1;
                    }

                    //Populate the filter list
                    ClientDtoResponseObject.ChartFilter filterStructure = new ClientDtoResponseObject.ChartFilter();
                    filterStructure.filterVUDetail = seriesPassThru;
                    filterStructure.rawValue = filterable_rawValue;
                    filterStructure.rawValueList = rawValueList;
                    filterStructure.displayValue = filterable_rawDisplay;
                    filterStructure.displayValueList = rawDisplayList;
                    clientDtoResponse.filterList.Add(filterStructure);

                    // The same filter is also rendered as HTML: a heading with the HTML-encoded
                    // field name, then a list whose id includes the visual unit id.
                    StringBuilder sbFilterHTML = new StringBuilder();
                    sbFilterHTML.AppendFormat("<div class='filter-name'>Filter by {0}</div>", HttpUtility.HtmlEncode(filterStructure.filterVUDetail.MetaData.FieldName));
                    sbFilterHTML.AppendFormat("<ul id='vu_chart_filter_list_{0}' class='filter-list'>", clientDtoRequest.visualUnitId);

                    //Populate the structure
                    int arrayPosition = 0;
                    // Each item calls valtaToWorkspaceVU.filterVisualUnitChart with the element,
                    // the visual unit id, the filter dimension's metadata id and the raw value.
                    // The raw value is first JavaScript-string-encoded for the single-quoted
                    // literal, then attribute-encoded because it sits inside the double-quoted
                    // onclick; the visible text is the formatted value, HTML-encoded. The item
                    // equal to the selection gets the active class.
                    foreach (string str in rawValueList)
                    {
                        //Build Filter HTML in addition to the structure data
                        sbFilterHTML.AppendFormat("<li class='{0}' onclick=\"javascript:valtaToWorkspaceVU.filterVisualUnitChart(this, {1}, {2}, '{3}'); return false;\">{4}</li>",
                            str == filterable_rawValue ? "filter-list-item-active" : "filter-list-item",
                            clientDtoRequest.visualUnitId,
                            filterStructure.filterVUDetail.MetaDataId,
                            HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(str)),
                            HttpUtility.HtmlEncode(rawDisplayList[arrayPosition]));

                        // arrayPosition keeps the display list in step with the raw value being
                        // written.
                        arrayPosition++;
                    }
                    sbFilterHTML.AppendFormat("</ul>");
                    clientDtoResponse.filterListAsHtml = sbFilterHTML.ToString();

                    // The third argument limits rows to the selected filter value, with the filter
                    // expression built the same way as the series lookups in other branches; the
                    // remaining rows are sorted on the axis dimension.
                    DataTable dtAnalysed_Sorted = SortDataTable(dtAnalysed, string.Format("{0} {1}", categoryBinFieldName_xAxis, GetSortOrder(Helper.SortOrderViewType.Descending, categoryPassThru)), string.Format("[{0}] {1}", seriesBinFieldName_yAxis, GetSelectFilterClause(filterable_rawValue)));

                    categoryRaw = string.Empty;
                    categoryDisplay = string.Empty;

                    // The axis title is the plotted dimension's binned name, which may be the
                    // stored Y dimension after a swap.
                    clientDtoResponse.chartData.xAxis.title = categoryBinFieldName_xAxis;

                    int totalRowCounter = 1;
                    // Labels are taken one per filtered row, so each category value is expected
                    // once per filter value for the labels to be distinct.
                    foreach (DataRow drDistinct in dtAnalysed_Sorted.Rows)
                    {
                        #region Category Scan
                        //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                        if (totalRowCounter <= Helper.MaxXAxisCategories)
                        {
                            categoryRaw = drDistinct[categoryBinFieldName_xAxis].ToString();
                            if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                            categoryDisplay = GetFormattedDimensionDataPoint(categoryPassThru, drDistinct.Table.Columns[categoryBinFieldName_xAxis], categoryRaw);
                            clientDtoResponse.chartData.xAxis.category.Add(categoryDisplay);
                            totalRowCounter = totalRowCounter + 1;
                        }
                        else
                        {
                            break;
                        }
                        #endregion
                    }

                    // One series per measure, each read over the same filtered, capped rows so the
                    // points line up with the labels.
                    int rowCounterSeries = 1;
                    foreach (DTO_VisualUnitDetail vuDetailMeasure in visualUnit.MeasureList)
                    {
                        seriesName = string.Format("{0} {1}", vuDetailMeasure.AggregateFunctionName, vuDetailMeasure.MetaData.FieldName);

                        objChartDataSeries = new ClientDtoResponseObject.ChartDataSeries();
                        objChartDataSeries.name = seriesName;

                        #region Display Scan
                        totalRowCounter = 1;
                        foreach (DataRow drAnalyzed in dtAnalysed_Sorted.Rows)
                        {
                            //For charts, we must limit total columns shown to avoid Row Poisition Metric mismatch
                            if (totalRowCounter <= Helper.MaxXAxisCategories)
                            {
                                categoryRaw = drAnalyzed[categoryBinFieldName_xAxis].ToString();
                                if (string.IsNullOrEmpty(categoryRaw)) categoryRaw = "(unknown)";
                                categoryDisplay = GetFormattedDimensionDataPoint(categoryPassThru, drAnalyzed.Table.Columns[categoryBinFieldName_xAxis], categoryRaw);

                                DataColumn dcMeasureValue = dtAnalysed_Sorted.Columns[seriesName];
                                objChartDataSeries.data.Add(GetChartMeasureDataPoint(vuDetailMeasure.MetaData.DataType, Helper.ConvertToDouble(drAnalyzed[dcMeasureValue].ToString())));

                                ClientDto.DrillThruDP objDrillThruDP = new ClientDto.DrillThruDP();
                                objDrillThruDP.meId = vuDetailMeasure.MetaDataId;
                                // cellId is measure index then row position within the filtered
                                // rows.
                                objDrillThruDP.cellId = string.Format("{0}_{1}", rowCounterSeries, totalRowCounter);
                                objDrillThruDP.vuDeId = vuDetailMeasure.Id;
                                ClientDto.DrillThruDimDP objDrillThruDimDP = new ClientDto.DrillThruDimDP();
                                objDrillThruDimDP.mdId = categoryPassThru.MetaDataId;
                                objDrillThruDimDP.mdBId = categoryPassThru.MetaDataBin.Id;
                                objDrillThruDimDP.val = categoryDisplay;
                                objDrillThruDP.dimDPs.Add(objDrillThruDimDP);
                                // The second drill-through dimension is the filter, given as the
                                // raw selected value rather than formatted text, identical for
                                // every cell.
                                ClientDto.DrillThruDimDP objDrillThruDimDPSource2 = new ClientDto.DrillThruDimDP();
                                objDrillThruDimDPSource2.mdId = seriesPassThru.MetaDataId;
                                objDrillThruDimDPSource2.mdBId = seriesPassThru.MetaDataBin.Id;
                                objDrillThruDimDPSource2.val = filterable_rawValue;
                                objDrillThruDP.dimDPs.Add(objDrillThruDimDPSource2);
                                clientDtoResponse.drillThruDPList.Add(objDrillThruDP);

                                totalRowCounter = totalRowCounter + 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        #endregion

                        clientDtoResponse.chartData.dataSeries.Add(objChartDataSeries);
                        rowCounterSeries = rowCounterSeries + 1;
                    }
                    // totalRows counts only rows that passed the filter, so the truncation message
                    // refers to the filtered set.
                    clientDtoResponse.totalRows = dtAnalysed_Sorted.Rows.Count;

                    if (clientDtoResponse.totalRows > Helper.MaxXAxisCategories)
                    {
                        clientDtoResponse.maxCategoriesMessage = string.Format("Only first {0} of {1} <strong>{2}</strong> values are displayed.", Helper.MaxXAxisCategories, clientDtoResponse.totalRows, categoryBinFieldName_xAxis);
                    }
                }
                #endregion
            }

            // displayChart is only ever set to true here, and only when at least one series was
            // added; an unmatched variation or an empty data set leaves it unchanged.
            if (clientDtoResponse.chartData.dataSeries.Count > 0)
            {
                clientDtoResponse.displayChart = true;
            }

            return true;
        }
    }
}
