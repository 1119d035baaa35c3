/*
 * Turns the aggregated result set of one visual unit into HTML table markup, and collects the
 * drill-through and sort metadata that goes with that markup. BuildVisualUnitData picks one of
 * nine layouts from how many row dimensions (XAxisList) and column dimensions (YAxisList) there
 * are. Most paged layouts first build a second DataTable, where typed columns hold sortable values
 * and "__Display" columns hold finished <td> markup. They then sort that table and write only the
 * rows inside the requested page. The request object supplies the sort state and may get a default
 * sort written back to it, while the response object gathers drillThruDPList and sortColumnList
 * entries as cells are written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Services;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using System.Data.OleDb;

using ValtaTo.PresentationLayer;
using ValtaTo.ServiceLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;




namespace ValtaTo.PresentationLayer
{
    public partial class webservices : System.Web.Services.WebService
    {
        #region "Visual Units"

        /// <summary>
        /// Builds the HTML pivot table for one visual unit. The layout is picked by how many row
        /// dimensions (XAxisList) and column dimensions (YAxisList) there are, from 0 to 2 each.
        /// Any other count falls through every branch, so the output has empty HTML while
        /// TotalPages and TotalRows stay 0. Drill-through cells and sortable header cells are
        /// appended to clientDtoResponse as the HTML is written, so their cell ids must match the
        /// ids in the markup.
        /// </summary>
        public DTO_BuildVisualUnitDataOutput BuildVisualUnitData(DTO_BuildVisualUnitDataInput vuDataInput,
                                              ClientDtoRequestObject.RunVisualUnitWithId clientDtoRequest,
                                              ClientDtoResponseObject.RunVisualUnitWithId clientDtoResponse)
        {
            // IsSingleVU is only set inside the no-dimension layout. DataDisplayAsHtml, TotalPages
            // and TotalRows are assigned once, after every branch, so the caller always gets an
            // object back, even when no layout matched and the markup is empty.
            DTO_BuildVisualUnitDataOutput output = new DTO_BuildVisualUnitDataOutput();

            // vuId is the prefix of every element id written below: the wrapper, the table, the
            // sort header cells and every data cell. Several visual units rendered into one page
            // therefore end up with distinct ids.
            int vuId = vuDataInput.VisualUnitId;
            Helper.VisualUnitViewerType viewerType = vuDataInput.ViewerType;

            // vu supplies the three lists the layouts depend on: XAxisList (row dimensions),
            // YAxisList (column dimensions) and MeasureList (the value columns, kept in their list
            // order everywhere).
            DTO_VisualUnit vu = vuDataInput.VisualUnit;

            DataSet ds = vuDataInput.VisualUnitData;
            // pageSize and pageNumber are 1-based inputs for the paged layouts. The layouts
            // without a row dimension overwrite them or never read them.
            int pageSize = vuDataInput.PageSize;
            int pageNumber = vuDataInput.PageNumber;
            // grandTotal is a local copy. The layouts that switch it off when there is a single
            // column value only change this call's output, and the input object keeps its flag.
            bool grandTotal = vuDataInput.GrandTotal;

            // Every layout reads its rows from the first table of the data set. Measure values are
            // looked up by column names of the form "{AggregateFunctionName} {FieldName}", with a
            // single space between the parts. Dimension values are looked up by the name returned
            // from GetBinnedFieldName. The rebuilt tables made later use "__" in place of that
            // space.
            DataTable dt = ds.Tables[0];
            // Every layout runs only when this count is positive. A result set with no rows gets
            // the "No data found" block instead.
            int rowCount = Helper.GetDataSetRowCount(ds);

            // Holds the Distinct_Count grand values used as bases for percentage suffixes, filled
            // before any row is rendered. The simpler layouts key them
            // "{MetaDataId}_{AggregateFunctionName}". The layouts whose totals are grouped by a
            // second column dimension put the y2 value in front. Dictionary.Add throws on a
            // repeated key, so each key can be written only once per call.
            Dictionary<string, double> grandValues = new Dictionary<string, double>();
            // Holds, for every measure, its aggregate over the source rows of each column value or
            // column-value pair. Keys are "{y1}_{MetaDataId}_{AggregateFunction}" or
            // "{y1}_{y2}_{MetaDataId}_{AggregateFunction}". Only layouts with at least one row
            // dimension and at least one column dimension fill it, and it is only read through
            // GetPercentageValueColumns.
            Dictionary<string, double> grandValuesForColumns = new Dictionary<string, double>();
            // All markup goes into this single builder. Each layout opens and closes its own
            // wrapper div and table, and the paging block is appended after the table in the
            // layouts that have one.
            StringBuilder sb = new StringBuilder();

            // startRow and endRow mark the 1-based, inclusive window of rendered rows. They stay 0
            // in the no-dimension layout and in the layouts without row dimensions, which render
            // everything at once.
            int startRow = 0;
            int endRow = 0;
            // totalRows and totalPages are returned to the caller. The no-dimension layout leaves
            // both at 0, and the two layouts without row dimensions set both to 1.
            int totalRows = 0;
            int totalPages = 0;

            if (rowCount > 0)
            {
                // single data point ...
                if ((vu.XAxisList.Count == 0) && (vu.YAxisList.Count == 0))
                {
                    // No dimensions at all. Each measure becomes one row holding its name, value,
                    // target text, target bar and rubric label.
                    output.IsSingleVU = true;

                    // The "-svu" classes give this layout its own styling. It has no header row,
                    // no sort cells, no grand-total row and no paging block.
                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper-svu'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table-svu'>", vuId);

                    // j is the position of the measure in MeasureList. It goes into the cell id
                    // and is also passed to editVisualUnitTarget and editVisualUnitRubric, so the
                    // client handler is told which measure of this unit was clicked.
                    int j = 0;
                    // c stays 1 and j counts measures from 0, so cell ids here look like
                    // "{vuId}_0_1", "{vuId}_1_1", and so on.
                    int c = 1;

                    string cellId = string.Empty;

                    double value;

                    // Measures are written in MeasureList order, one table row each, so j and the
                    // cell ids follow that order. An empty MeasureList gives an empty table inside
                    // the wrapper.
                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                    {
                        string rubricLabel = "-";
                        // fieldValue is the result-set column that holds this measure: the
                        // aggregate name, one space, then the field name.
                        string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);
                        // The empty list only gives the variable a starting value. One of the
                        // assignments below always replaces it.
                        List<DTO_RubricDetail> rubricDetails = new List<DTO_RubricDetail>();
                        // For user-specific requests the user's rubric is used, and it falls back
                        // to the shared rubric when the user's list is empty.
                        if (clientDtoResponse.userSpecific == true)
                        {
                            // On user-specific requests both m.UserRubric and its RubricDetailList
                            // are dereferenced, so neither may be null there. An empty user list
                            // is what triggers the fallback to the shared rubric.
                            rubricDetails = m.UserRubric.RubricDetailList;
                            if (m.UserRubric.RubricDetailList.Count == 0)
                            {
                                rubricDetails = m.Rubric.RubricDetailList;
                            }
                        }
                        else
                        {
                            // Requests that are not user-specific never read UserRubric, so it may
                            // be null on those requests.
                            rubricDetails = m.Rubric.RubricDetailList;
                        }

                        // GetDataSetFieldValue is given only the data set and a column name, with
                        // no row, so this layout reads one value per measure. ConvertToDouble
                        // turns that value into the number used for the rubric test, the target
                        // bar and the displayed value alike.
                        value = Helper.ConvertToDouble(Helper.GetDataSetFieldValue(ds, fieldValue));

                        //----- only if inside an intelligent report...
                        if (clientDtoRequest.tempVisualUnitId == -1)
                        {
                            // When no rubric range matches, the label stays "-". That is the same
                            // text shown when rubric evaluation is skipped, so the two cases look
                            // alike in the rubric cell.
                            rubricLabel = "-";
                            // Every rubric detail is tested and no loop exits early, so when
                            // ranges overlap the last matching detail sets the label. Above and
                            // Below are strict comparisons and Between includes both ends. With
                            // Low 10 and High 20, a value of 20 matches Between but not Above.
                            foreach (DTO_RubricDetail r in rubricDetails)
                            {
                                // Range types other than Above, Between and Below are not handled
                                // by the switch, so they leave the label as it is. The bounds are
                                // read through .Value, which throws InvalidOperationException when
                                // the bound needed is null: Above needs HighValue, Below needs
                                // LowValue, and Between needs both. With Low 10 and High 20, a
                                // value of 25 matches Above and 5 matches Below.
                                switch (r.RangeType)
                                {
                                    case Helper.RubricRangeType.Above:
                                        if (value > r.HighValue.Value)
                                        {
                                            rubricLabel = r.RangeName;
                                        }
                                        break;
                                    case Helper.RubricRangeType.Between:
                                        if ((value >= r.LowValue.Value) && (value <= r.HighValue.Value))
                                        {
                                            rubricLabel = r.RangeName;
                                        }
                                        break;
                                    case Helper.RubricRangeType.Below:
                                        if (value < r.LowValue.Value)
                                        {
                                            rubricLabel = r.RangeName;
                                        }
                                        break;
                                }
                            }
                        }

                        // One cell id connects all the cells of a measure row: the value cell
                        // (td_), the target text cell (td_ta_t_), the target bar cell (td_ta_b_)
                        // and the rubric cell (td_ru_). It is also the id registered for
                        // drill-through.
                        cellId = string.Format("{0}_{1}_{2}", vuId, j, c);

                        // for drill thru purposes ...
                        ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                        // A drill entry in this layout carries no dimension values, because the
                        // layout has no dimensions. Only the measure's metadata id, the cell id
                        // and the visual unit detail id are set.
                        drillThruDP.meId = m.MetaDataId;
                        drillThruDP.cellId = cellId;
                        drillThruDP.vuDeId = m.Id;
                        clientDtoResponse.drillThruDPList.Add(drillThruDP);

                        // None with a target of 0 is the default when neither target is set. That
                        // default gives a dash in the bar cell below and is passed unchanged to
                        // GetVisualUnitTargetTypeText for the text cell.
                        Helper.TargetType targetType = Helper.TargetType.None;
                        double targetValue = 0;

                        // A user target takes precedence over the default target. An id of 0 or
                        // less means that target is not set.
                        if (m.UserTargetId > 0)
                        {
                            targetType = m.UserTarget.TargetType;
                            targetValue = m.UserTarget.TargetValue;
                        }
                        else if (m.DefaultTargetId > 0)
                        {
                            targetType = m.DefaultTarget.TargetType;
                            targetValue = m.DefaultTarget.TargetValue;
                        }

                        sb.Append("<tr>");
                        // The measure name cell has no id and no click handler. Only the value
                        // cell takes part in drill-through.
                        sb.AppendFormat("<td class='vu-svu-header-row'>{0}</td>", GetFormattedMeasureName(m));
                        // The value cell's id is "td_" followed by the cell id registered for
                        // drill-through, and the vu-drill-cell class marks it as a drill cell. Its
                        // text comes from GetFormattedMeasureDataPoint, called with the field's
                        // data type.
                        sb.AppendFormat("<td id='td_{0}' class='vu-svu-data vu-drill-cell'>{1}</td>", cellId, GetFormattedMeasureDataPoint(m.MetaData.DataType, value));


                        // The target and rubric cells are only styled as editable when
                        // tempVisualUnitId is -1, the same condition that turns on rubric
                        // evaluation.
                        sb.AppendFormat("<td id='td_ta_t_{0}' class='{1}' onclick=\"javascript:valtaToWorkspace.editVisualUnitTarget({2}, {3}, '{4}'); return false;\">{5}</td>",
                                                    cellId, clientDtoRequest.tempVisualUnitId == -1 ? "vu-svu-target-text" : "vu-svu-target-text-readonly",
                                                    vuId, j, cellId, GetVisualUnitTargetTypeText(targetType, GetFormattedMeasureDataPoint(m.MetaData.DataType, targetValue)));

                        // Without a target, the bar cell keeps the same id pattern but holds only
                        // a dash, so every measure row still has five cells.
                        if (targetType == Helper.TargetType.None)
                        {
                            sb.AppendFormat("<td id='td_ta_b_{0}' class='vu-svu-target-bar'>-</td>", cellId);
                        }
                        else
                        {
                            // All eight bar numbers start at 0. If neither comparison below holds,
                            // both bars are written with zero width and zero offset.
                            double barWidth1 = 0, barLeft1 = 0, percentageWidth1 = 0, percentageLeft1 = 0;
                            double barWidth2 = 0, barLeft2 = 0, percentageWidth2 = 0, percentageLeft2 = 0;

                            // Both classes stay empty when neither comparison holds, or when the
                            // target type is not one of the three handled values.
                            string class1 = string.Empty, class2 = string.Empty;


                            // Bars are scaled against a 250px track, taking the larger of value
                            // and target as full width. Below target, with value 50 and target
                            // 200: barWidth1 = 62, barLeft1 = 188, percentageWidth2 = 25.
                            if (value <= targetValue)
                            {
                                // When targetValue is 0 and value is also 0 or less, the
                                // value/targetValue division produces NaN, or an infinity for a
                                // negative value.
                                barWidth1 = Math.Round(250.0 * value / targetValue); barLeft1 = 250 - barWidth1; percentageWidth1 = 0; percentageLeft1 = barWidth1 + 1;
                                // In this branch the first label shows value as a percentage of
                                // target, and the second label is always 100. With value 1 and
                                // target 4, 250 × 0.25 = 62.5, which Math.Round rounds to the even
                                // 62. That gives barLeft1 188, percentageLeft1 63, barWidth2 52
                                // and percentageWidth2 25.
                                barWidth2 = barWidth1 - 10; barLeft2 = 240; percentageWidth2 = Math.Round((value / targetValue) * 100); percentageLeft2 = 100;
                                // The first bar is always blue. The second bar's class depends on
                                // the target type and on the value being at or below the target:
                                // Maximize gives green, Minimize gives orange and Bullseye gives
                                // white.
                                class1 = "bar-blue";
                                switch (targetType)
                                {
                                    case Helper.TargetType.Maximize:
                                        class2 = "bar-green";
                                        break;
                                    case Helper.TargetType.Minimize:
                                        class2 = "bar-orange";
                                        break;
                                    case Helper.TargetType.Bullseye:
                                        class2 = "bar-white";
                                        break;
                                }
                            }
                            else if (value > targetValue)
                            {
                                // Above target the scaling is reversed, so the first bar is the
                                // target measured against the value. With value 300 and target
                                // 200, 250 × 200 / 300 = 166.67, which rounds to 167. That gives
                                // barLeft1 83, percentageLeft1 168 and barWidth2 157, and the two
                                // labels read 100% and round(150) = 150%.
                                barWidth1 = Math.Round(250.0 * targetValue / value); barLeft1 = 250 - barWidth1; percentageWidth1 = 0; percentageLeft1 = barWidth1 + 1;
                                barWidth2 = barWidth1 - 10; barLeft2 = 240; percentageWidth2 = 100; percentageLeft2 = Math.Round((value / targetValue) * 100);
                                // Above target, Maximize gives red, Minimize gives white and
                                // Bullseye gives green for the second bar.
                                class1 = "bar-blue";
                                switch (targetType)
                                {
                                    case Helper.TargetType.Maximize:
                                        class2 = "bar-red";
                                        break;
                                    case Helper.TargetType.Minimize:
                                        class2 = "bar-white";
                                        break;
                                    case Helper.TargetType.Bullseye:
                                        class2 = "bar-green";
                                        break;
                                }
                            }

                            // This cell is written whenever a target type is set, including when
                            // neither comparison held, as happens with a NaN value. In that case
                            // it has zero widths and empty classes.
                            sb.AppendFormat("<td id='td_ta_b_{0}' class='vu-svu-target-bar'>", cellId);
                            sb.Append("<div class='target-bar'>");
                            // The first bar's width is barWidth1, placed at percentageWidth1
                            // (always 0). The second bar's width is barLeft1, placed at
                            // percentageLeft1 (barWidth1 + 1). So the two segments sit side by
                            // side and add up to about 251px.
                            sb.AppendFormat("<div class='bar {0}' style='width:{1}px; left:{2}px'></div>", class1, barWidth1, percentageWidth1);
                            // The first percentage label is placed at barWidth2 (barWidth1 - 10).
                            // The second is fixed at barLeft2 = 240.
                            sb.AppendFormat("<div class='perc' style='left:{0}px'>{1}%</div>", barWidth2, percentageWidth2);
                            sb.AppendFormat("<div class='bar {0}' style='width:{1}px; left:{2}px'></div>", class2, barLeft1, percentageLeft1);
                            sb.AppendFormat("<div class='perc' style='left:{0}px'>{1}%</div>", barLeft2, percentageLeft2);
                            sb.Append("</div>");
                            sb.Append("</td>");
                        }

                        // The rubric cell calls editVisualUnitRubric with the unit id, the measure
                        // position and the cell id. The onclick handler is written in both cases.
                        // Only the class changes to the read-only variant when tempVisualUnitId is
                        // not -1.
                        sb.AppendFormat("<td id='td_ru_{0}' class='{1}' onclick=\"javascript:valtaToWorkspace.editVisualUnitRubric({2}, {3}, '{4}'); return false;\">{5}</td>",
                                                cellId, clientDtoRequest.tempVisualUnitId == -1 ? "vu-svu-rubric" : "vu-svu-rubric-readonly",
                                                vuId, j, cellId, rubricLabel);

                        sb.Append("</tr>");

                        // j advances once per measure, after all five cells of the row, so the
                        // next measure gets the next cell id.
                        j++;
                    }

                    sb.Append("</table>");
                    sb.Append("</div>");
                }
                else if ((vu.XAxisList.Count == 1) && (vu.YAxisList.Count == 0))
                {
                    // One row dimension and no column dimension. Each source row becomes a table
                    // row, with the x1 value in the first column and one column per measure. The
                    // rows are sorted, paged and can end with a grand-total row.
                    DTO_VisualUnitDetail x1 = vu.XAxisList[0];

                    // x1BinFieldName names the x1 column in the source. It is also the sort name
                    // registered for the x1 header and the name of the typed x1 column in the
                    // rebuilt table.
                    string x1BinFieldName = GetBinnedFieldName(x1);

                    // totalCols works with the 1-based counter i to add vu-mark-cell to every
                    // measure column except the last, through the test i < totalCols. With three
                    // measures, columns 1 and 2 are marked and column 3 is not.
                    int totalCols = vu.MeasureList.Count;
                    int i = 1;


                    string x1Value = string.Empty;
                    double value = 0;
                    // c1 numbers header and data columns from 1. j numbers source rows from 1 in
                    // build order and feeds the drill cell ids.
                    int c1 = 1, j = 1;
                    string cellId = "";

                    DataTable drp = null;

                    // When no sort column is given, the source is pre-sorted by x1, and x1 is
                    // written back to the request as the default sort. When a sort column is
                    // given, the raw table order is kept here, and the sort is applied later to
                    // the rebuilt table.
                    if (string.IsNullOrEmpty(clientDtoRequest.sortColumn))
                    {
                        // SortDataTable receives a sort expression of the form "{column} {order}".
                        // The order string comes from GetSortOrder for an ascending view of x1.
                        drp = SortDataTable(dt, String.Format("{0} {1}", x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1)));

                        // The default is stored back on the request. GetSortedColumnForDisplay and
                        // the response below then see x1 as the active sort, and the rebuilt table
                        // is sorted on its x1 column again later.
                        clientDtoRequest.sortColumn = x1BinFieldName;
                        clientDtoRequest.sortOrder = GetSortOrder(Helper.SortOrderViewType.Ascending, x1);
                    }
                    else
                    {
                        // With a user sort, drp keeps the data set's own order. The order the user
                        // sees comes from sorting the rebuilt table further down.
                        drp = dt;
                    }

                    // Only Distinct_Count measures get a grand value up front. GetPercentageValue
                    // looks it up by "{MetaDataId}_{AggregateFunctionName}" to append a
                    // percentage.
                    if (grandTotal)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            if (m.AggregateFunction == Helper.HLAggregateFunction.Distinct_Count)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // The base covers every source row, since drp.Select() with no
                                // filter returns all rows, and not just the current page. Two
                                // measures with the same MetaDataId and AggregateFunctionName
                                // would make Dictionary.Add throw ArgumentException.
                                grandValues.Add(string.Format("{0}_{1}", m.MetaDataId, m.AggregateFunctionName), GetGrandValue(m.AggregateFunction, fieldValue, drp.Select()));
                            }
                        }
                    }

                    // One table row is written per source row, so totalRows is simply the row
                    // count of the source table.
                    totalRows = drp.Rows.Count;
                    // The page window is 1-based and inclusive. With pageSize 10 and pageNumber 3:
                    // startRow 21, endRow min(30, totalRows). A pageSize of 0 makes totalPages the
                    // result of casting infinity to int.
                    totalPages = (int)Math.Ceiling((double)totalRows / (double)pageSize);

                    // startRow depends only on pageSize and pageNumber. A pageNumber past the last
                    // page therefore gives a startRow above endRow: no data rows are written, but
                    // the headers and the total row still are.
                    startRow = ((pageSize * pageNumber) - pageSize) + 1;
                    // endRow is clamped to totalRows. With pageSize 25, totalRows 60 and
                    // pageNumber 3, startRow is 51, endRow is min(75, 60) = 60, and totalPages is
                    // ceil(60 / 25) = 3.
                    endRow = pageSize * pageNumber > totalRows ? totalRows : (pageSize * pageNumber);

                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table'>", vuId);
                    sb.Append("<tr class='vu-header-row'>");
                    // The x1 header cell gets id "tds_{vuId}_1". GetSortedColumnForDisplay
                    // receives the header text, the sort name to compare against, and the request
                    // that holds the active sort.
                    sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-fixed-cell vu-mark-cell vu-sort-cell'>{2}</td>", vuId, c1, GetSortedColumnForDisplay(vuId, true, x1BinFieldName, x1BinFieldName, clientDtoRequest));

                    ClientDto.SortColDP scdp = new ClientDto.SortColDP();
                    // Header cell numbering starts at 1 for the dimension column, and each measure
                    // header takes the next number. The client maps these numbers to sortColName.
                    scdp.cellId = c1.ToString();
                    scdp.sortColName = x1BinFieldName;
                    clientDtoResponse.sortColumnList.Add(scdp);


                    c1 += 1;

                    i = 1;
                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                    {
                        // IMPORTANT ==> to maintain same formatting as predefined...
                        string tdFvalue = string.Format("{0}__{1}", m.AggregateFunctionName, m.MetaData.FieldName);

                        // Each measure header registers its "{Agg}__{Field}" name. That is exactly
                        // the name of its typed column in the rebuilt table, so a later request
                        // that sorts on it passes the Contains check before sorting.
                        ClientDto.SortColDP scdp1 = new ClientDto.SortColDP();
                        scdp1.cellId = c1.ToString();
                        scdp1.sortColName = tdFvalue;
                        clientDtoResponse.sortColumnList.Add(scdp1);

                        // Header ids continue as "tds_{vuId}_2", "tds_{vuId}_3" and so on, in
                        // MeasureList order, matching the cellId recorded in each sort entry.
                        sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-mea-cell {2} vu-sort-cell'>{3}</td>", vuId, c1, i < totalCols ? "vu-mark-cell" : "", GetSortedColumnForDisplay(vuId, false, GetFormattedMeasureName(m), tdFvalue, clientDtoRequest));
                        c1 += 1;
                        i += 1;
                    }
                    sb.Append("</tr>");


                    // The response echoes the sort that is about to be applied, including a
                    // default that was just written to the request when none was given.
                    clientDtoResponse.sortColumn = clientDtoRequest.sortColumn;
                    clientDtoResponse.sortOrder = clientDtoRequest.sortOrder;

                    // before sorting create a new table and pass on the data back to the screen ...
                    DataTable newDt = new DataTable();

                    string columnName = string.Empty, fValue = string.Empty;

                    // first column is not a measure (a dimension value for bin 1)..
                    newDt.Columns.Add(x1BinFieldName, GetColumnType(x1));
                    // Each typed column is followed by a "__Display" column that holds finished
                    // <td> markup. The output pass later walks the columns in order and writes
                    // only the Display ones, so the column order here decides the cell order in
                    // every row.
                    newDt.Columns.Add(String.Format("{0}__{1}", x1BinFieldName, "Display"), typeof(string));

                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                    {
                        fValue = string.Format("{0}__{1}", m.AggregateFunctionName, m.MetaData.FieldName);

                        // Measure values are stored as double, so sorting on a measure column
                        // compares numbers rather than text.
                        newDt.Columns.Add(fValue, typeof(double));
                        newDt.Columns.Add(String.Format("{0}__{1}", fValue, "Display"), typeof(string));
                    }




                    // Every source row is rebuilt, not just the current page, because the
                    // requested sort has to see all rows before the page window is applied.
                    foreach (DataRow dr in drp.Rows)
                    {
                        DataRow drNew = newDt.NewRow();

                        // ToString on a DBNull value returns an empty string. Null and empty
                        // dimension values therefore both get the "(unknown)" substitution below.
                        x1Value = dr[x1BinFieldName].ToString();

                        // Empty or null dimension values are shown and drilled as "(unknown)".
                        if (String.IsNullOrEmpty(x1Value))
                        {
                            x1Value = "(unknown)";
                        }

                        // The raw x1 value is copied into the typed column so that sorting on the
                        // dimension uses its real type, not its display text.
                        SetColumnData(x1, dr, drNew, x1BinFieldName);

                        // The display cell shows the formatted dimension value.
                        // GetFormattedDimensionDataPoint builds it from x1, the source column and
                        // the text, which may already have been replaced by "(unknown)".
                        drNew[String.Format("{0}__{1}", x1BinFieldName, "Display")] = String.Format("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>",
                                            GetFormattedDimensionDataPoint(x1, dr.Table.Columns[x1BinFieldName], x1Value));


                        // The column and mark counters restart for every row, so the first measure
                        // of each row is always column 1.
                        c1 = 1;
                        i = 1;
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // Drill cell ids are "{vuId}_{row}_{col}". The row number is the
                            // position before the user's sort, so the ids stay tied to the data
                            // and not to the display order.
                            cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                            // One drill entry is registered for each measure cell. It carries the
                            // measure's metadata and the x1 value and bin id that narrow the
                            // drill.
                            ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                            drillThruDP.meId = m.MetaDataId;
                            drillThruDP.cellId = cellId;
                            drillThruDP.vuDeId = m.Id;

                            ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                            x1DrillThruDimDP.mdId = x1.MetaDataId;
                            x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                            // The drill value is the text after substitution, so a blank x1 is
                            // sent as "(unknown)".
                            x1DrillThruDimDP.val = x1Value;

                            drillThruDP.dimDPs.Add(x1DrillThruDimDP);

                            // for drill thru purposes ...
                            clientDtoResponse.drillThruDPList.Add(drillThruDP);

                            // The measure is read by its space-separated result-set name and
                            // converted through its string form by ConvertToDouble.
                            value = Helper.ConvertToDouble(dr[String.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName)].ToString());

                            fValue = string.Format("{0}__{1}", m.AggregateFunctionName, m.MetaData.FieldName);

                            // The raw double goes into the typed column for sorting. The formatted
                            // value, with any percentage suffix, goes into the Display column.
                            drNew[fValue] = value;
                            // The cell markup keeps the drill id "td_{cellId}" registered above,
                            // and vu-mark-cell is added to every measure except the last.
                            drNew[String.Format("{0}__{1}", fValue, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId,
                                                                                                    i < totalCols ? "vu-mark-cell" : "",
                                                                                                    GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));

                            c1 += 1;
                            i += 1;
                        }

                        newDt.Rows.Add(drNew);

                        // j counts source rows in build order. For example, the second measure of
                        // the third source row gets id "{vuId}_3_2", because c1 starts at 1 in
                        // every row.
                        j += 1;
                    }

                    //----------------

                    DataTable newDt1 = null;

                    // The requested sort is only applied when it names a column of the rebuilt
                    // table. Unknown names leave the build order in place. The name is bracketed
                    // because it contains "__" and may contain other characters.
                    if (!string.IsNullOrEmpty(clientDtoRequest.sortColumn) && newDt.Columns.Contains(clientDtoRequest.sortColumn))
                    {
                        // SortDataTable gets the bracketed column name and the order string
                        // exactly as they arrive on the request.
                        newDt1 = SortDataTable(newDt, String.Format("[{0}] {1}", clientDtoRequest.sortColumn, clientDtoRequest.sortOrder));
                    }
                    else
                    {
                        newDt1 = newDt;
                    }

                    // j is reused here to count rows in display order from 1, for comparison with
                    // the page window.
                    j = 1;
                    foreach (DataRow dr in newDt1.Rows)
                    {
                        // Only Display columns within the page window are output. The loop stops
                        // as soon as it passes endRow.
                        if (j >= startRow && j <= endRow)
                        {
                            sb.Append("<tr class='vu-data-row'>");
                            foreach (DataColumn c in newDt1.Columns)
                            {
                                // Any column whose name ends in "Display" is output, which
                                // includes the value columns if a field name itself ended that
                                // way.
                                if (c.ColumnName.EndsWith("Display"))
                                {
                                    sb.Append(dr[c].ToString());
                                }
                            }
                            sb.Append("</tr>");
                        }
                        else if (j > endRow)
                        {
                            break;
                        }
                        j += 1;
                    }

                    // The total row comes after the data rows in the same table and is written on
                    // every page.
                    if (grandTotal)
                    {
                        sb.Append("<tr class='vu-total-row'>");
                        // The grand-total row is computed over every source row, not just the
                        // current page.
                        sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");

                        i = 1;
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // A measure with no aggregate function shows an en dash in the total
                            // row instead of a value.
                            if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                value = GetGrandValue(m.AggregateFunction, fieldValue, drp.Select());

                                // Total cells go through GetPercentageValue with the total as the
                                // value, just like the data cells.
                                sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i < totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));
                            }
                            else
                            {
                                sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i < totalCols ? "vu-mark-cell" : "");
                            }
                            i += 1;
                        }

                        sb.Append("</tr>");
                    }

                    sb.Append("</table>");
                    sb.Append("</div>");

                    // GetPagingDisplay builds the paging controls from the page size, the current
                    // page and the total row count computed above.
                    sb.Append(GetPagingDisplay(vu, vuId, pageSize, pageNumber, totalRows));
                }
                else if ((vu.XAxisList.Count == 0) && (vu.YAxisList.Count == 1))
                {
                    // One column dimension and no row dimension. Every y1 value becomes a column
                    // group holding one cell per measure, all in a single data row, optionally
                    // followed by a grand-total group on the right.
                    DTO_VisualUnitDetail y1 = vu.YAxisList[0];


                    string y1BinFieldName = GetBinnedFieldName(y1);

                    // this would be the total measures ..
                    int totalCols = vu.MeasureList.Count;
                    int i = 1;

                    // This branch always sorts by y1 and ignores any requested sort column. No
                    // sort headers are registered.
                    DataTable drp = SortDataTable(dt, String.Format("{0} {1}", y1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y1)));

                    // A grand-total group alongside a single column value would only repeat it, so
                    // it is hidden.
                    if (drp.Rows.Count == 1)
                    {
                        grandTotal = false;
                    }

                    // Paging does not apply here, because the whole table is one data row. The
                    // paging values passed to GetPagingDisplay and returned to the caller are all
                    // 1.
                    pageSize = 1;
                    pageNumber = 1;
                    totalRows = 1;
                    totalPages = 1;

                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table'>", vuId);

                    string y1Value = string.Empty;
                    double value = 0;

                    // column values as row headers
                    sb.Append("<tr class='vu-header-row'>");
                    // First header row: one group cell per drp row, each spanning as many columns
                    // as there are measures. Headers and data cells both loop over drp rows
                    // directly rather than over distinct y1 values, so each source row yields its
                    // own column group.
                    foreach (DataRow dr in drp.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        sb.AppendFormat("<td class='vu-mea-cell vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y1, dr.Table.Columns[y1BinFieldName], y1Value));
                    }

                    if (grandTotal)
                    {
                        // The grand group header spans the same number of columns as one y1 group.
                        sb.AppendFormat("<td class='vu-grand-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, "Grand Totals, etc.");
                    }


                    sb.Append("</tr>");

                    // show column names ...
                    sb.Append("<tr class='vu-header-row'>");
                    // The second header row repeats the measure names under every y1 group. Here
                    // vu-mark-cell goes on the last measure of each group (i == totalCols),
                    // whereas the layout with one row dimension marks all but the last.
                    foreach (DataRow dr in drp.Rows)
                    {
                        i = 1;
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            sb.AppendFormat("<td class='{0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "",
                                GetFormattedMeasureName(m));
                            i += 1;
                        }
                    }

                    if (grandTotal)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // The measure names of the grand-total group carry no class.
                            sb.AppendFormat("<td>{0}</td>", GetFormattedMeasureName(m));
                        }
                    }
                    sb.Append("</tr>");



                    // j numbers y1 groups and c1 numbers measures within a group. With 2 measures,
                    // the second group's cells are "{vuId}_2_1" and "{vuId}_2_2".
                    int j = 1;
                    int c1 = 1;
                    string cellId = string.Empty;

                    // show row data ....
                    sb.Append("<tr class='vu-data-row'>");
                    // All y1 groups go into one <tr>, so j counts column groups here and not rows.
                    foreach (DataRow dr in drp.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        c1 = 1;
                        i = 1;
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            cellId = string.Format("{0}_{1}_{2}", vuId, j, c1);

                            // for drill thru purposes ...
                            ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                            drillThruDP.meId = m.MetaDataId;
                            drillThruDP.cellId = cellId;
                            drillThruDP.vuDeId = m.Id;

                            ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                            y1DrillThruDimDP.mdId = y1.MetaDataId;
                            y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                            // Each drill entry carries only the y1 value, with "(unknown)" in
                            // place of blanks, as in the header.
                            y1DrillThruDimDP.val = y1Value;

                            drillThruDP.dimDPs.Add(y1DrillThruDimDP);

                            // for drill thru purposes ...
                            clientDtoResponse.drillThruDPList.Add(drillThruDP);

                            // Each drp row supplies the values for its own group. Measure columns
                            // are read by their space-separated names, as in the other layouts.
                            value = Helper.ConvertToDouble(dr[String.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName)].ToString());
                            // Cells in this layout get no percentage suffix.
                            sb.AppendFormat("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value));
                            c1 += 1;
                            i += 1;
                        }

                        j += 1;
                    }

                    // Grand-total cells are added to the same data row, after every y1 group.
                    if (grandTotal)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // Each grand cell aggregates the measure over all source rows
                                // through GetGrandValue.
                                value = GetGrandValue(m.AggregateFunction, fieldValue, drp.Select());

                                sb.AppendFormat("<td class='vu-grand-cell'>{0}</td>", GetFormattedMeasureDataPoint(m.MetaData.DataType, value));
                            }
                            else
                            {
                                sb.Append("<td class='vu-grand-cell'>&ndash;</td>");
                            }

                        }
                    }

                    sb.Append("</tr>");

                    sb.Append("</table>");
                    sb.Append("</div>");

                    sb.Append(GetPagingDisplay(vu, vuId, pageSize, pageNumber, totalRows));
                }
                else if ((vu.XAxisList.Count == 1) && (vu.YAxisList.Count == 1))
                {
                    // One row dimension and one column dimension. This is a pivot with one table
                    // row per distinct x1 value and a column group per distinct y1 value holding
                    // each measure. A row-total group can follow on the right, and a column-total
                    // row at the bottom, when grandTotal stays on.
                    DTO_VisualUnitDetail x1 = vu.XAxisList[0];
                    DTO_VisualUnitDetail y1 = vu.YAxisList[0];

                    string x1BinFieldName = GetBinnedFieldName(x1);
                    string y1BinFieldName = GetBinnedFieldName(y1);

                    int totalCols = vu.MeasureList.Count;
                    int i = 1;
                    // c1 starts at 0 in this layout, so the header sort ids start at "0" and so do
                    // the data cell columns.
                    int c1 = 0;
                    int j = 1;
                    double value = 0;
                    string cellId = string.Empty;
                    // found records whether a source row exists for the current (x1, y1) cell.
                    // When it does not, the zero fill further down runs.
                    bool found = false;
                    string columnName = string.Empty;

                    DataTable drp = null;

                    if (string.IsNullOrEmpty(clientDtoRequest.sortColumn))
                    {
                        // As in the layout with one row dimension, the default sort is x1
                        // ascending and is written back to the request.
                        drp = SortDataTable(dt, String.Format("{0} {1}", x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1)));

                        clientDtoRequest.sortColumn = x1BinFieldName;
                        clientDtoRequest.sortOrder = GetSortOrder(Helper.SortOrderViewType.Ascending, x1);
                    }
                    else
                    {
                        drp = dt;
                    }

                    // first dimension is sorted data set ...
                    DataTable drX1 = new DataView(drp).ToTable(true, new string[1] { x1BinFieldName });
                    // ToTable(true, ...) keeps only distinct x1 values. Sorting them sets the
                    // order of the rebuilt rows before any user sort is applied.
                    drX1 = SortDataTable(drX1, String.Format("{0} {1}", x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1)));

                    // second dimension is sorted data set ...
                    DataTable drY1 = new DataView(drp).ToTable(true, new string[1] { y1BinFieldName });
                    // The distinct y1 values in ascending order set the order of the column groups
                    // in the headers, in the rebuilt table and in the total row.
                    drY1 = SortDataTable(drY1, String.Format("{0} {1}", y1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y1)));

                    // With only one column value, the row-total block would only repeat it, so
                    // grand totals are turned off.
                    if (drY1.Rows.Count == 1)
                    {
                        grandTotal = false;
                    }

                    // grand values for each column value ...
                    foreach (DataRow dr in drY1.Rows)
                    {
                        // Both the filter and the dictionary key use the raw y1 text, without the
                        // "(unknown)" substitution.
                        string y1ColumnValue = dr[y1BinFieldName].ToString();

                        // Filter clauses come from GetSelectFilterClause, which builds the
                        // comparison part of a DataTable.Select expression for a value.
                        DataRow[] drColumnRows = drp.Select(String.Format("[{0}] {1}", y1BinFieldName, this.GetSelectFilterClause(y1ColumnValue)));

                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                            // Dictionary.Add throws if two distinct y1 values produce the same
                            // key.
                            grandValuesForColumns.Add(string.Format("{0}_{1}_{2}", y1ColumnValue, m.MetaDataId, m.AggregateFunction), GetGrandValue(m.AggregateFunction, fieldValue, drColumnRows));
                        }
                    }

                    if (grandTotal == true)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            if (m.AggregateFunction == Helper.HLAggregateFunction.Distinct_Count)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // Only Distinct_Count measures get a base over all rows, keyed by
                                // MetaDataId and AggregateFunctionName. Other measures get no
                                // entry here.
                                grandValues.Add(string.Format("{0}_{1}", m.MetaDataId, m.AggregateFunctionName), GetGrandValue(m.AggregateFunction, fieldValue, drp.Select()));
                            }
                        }
                    }

                    // One row is rendered per distinct x1 value, so paging counts x1 values. For
                    // example, 23 x1 values with pageSize 10 give totalPages ceil(2.3) = 3.
                    totalRows = drX1.Rows.Count;
                    totalPages = (int)Math.Ceiling((double)totalRows / (double)pageSize);

                    startRow = ((pageSize * pageNumber) - pageSize) + 1;
                    endRow = pageSize * pageNumber > totalRows ? totalRows : (pageSize * pageNumber);

                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table'>", vuId);

                    string tdFvalue = string.Empty;

                    string x1Value = string.Empty, y1Value = string.Empty, rowY1Value = string.Empty;

                    // column values as row headers
                    sb.Append("<tr class='vu-header-row'>");
                    // This header spans two rows because the column headers have two levels. c1
                    // starts at 0 in this branch, so the x1 sort cell is numbered 0.
                    sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-fixed-cell vu-mark-cell vu-sort-cell' rowspan='2'>{2}</td>", vuId, c1, GetSortedColumnForDisplay(vuId, true, x1BinFieldName, x1BinFieldName, clientDtoRequest));

                    ClientDto.SortColDP scdp = new ClientDto.SortColDP();
                    // The x1 sort entry gets cell id "0", matching its header id "tds_{vuId}_0".
                    scdp.cellId = c1.ToString();
                    scdp.sortColName = x1BinFieldName;
                    clientDtoResponse.sortColumnList.Add(scdp);

                    // After the x1 header, c1 advances through every measure header of every y1
                    // group. With 2 y1 values and 3 measures, the sort ids run from 1 to 6.
                    c1 += 1;
                    foreach (DataRow dr in drY1.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        // Each y1 group header spans one column per measure. vu-grp-cell is added
                        // only when there is more than one measure.
                        sb.AppendFormat("<td class='vu-dim-val-cell vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y1, dr.Table.Columns[y1BinFieldName], y1Value));
                    }

                    if (grandTotal)
                    {
                        // The row-total group header spans one column per measure, like each y1
                        // group.
                        sb.AppendFormat("<td class='vu-grand-cell' colspan='{0}'>{1}</td>", totalCols, "Grand Totals, etc.");
                    }

                    sb.Append("</tr>");

                    // show column names ...
                    sb.Append("<tr class='vu-header-row'>");
                    foreach (DataRow dr in drY1.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        i = 1;
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // Sort names for pivoted columns are "{validY1}__{Agg}__{Field}",
                            // matching the rebuilt table's column names.
                            tdFvalue = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                            ClientDto.SortColDP scdp1 = new ClientDto.SortColDP();
                            scdp1.cellId = c1.ToString();
                            scdp1.sortColName = tdFvalue;
                            // Each sort entry pairs the header's c1 number with the pivoted column
                            // name, so a click can be turned into a sort on that column.
                            clientDtoResponse.sortColumnList.Add(scdp1);

                            // Every measure header in a group is a sort cell, and vu-mark-cell
                            // goes on the last measure of each group.
                            sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-sort-cell {2}'>{3}</td>", vuId, c1, i == totalCols ? "vu-mark-cell" : "", GetSortedColumnForDisplay(vuId, false, GetFormattedMeasureName(m), tdFvalue, clientDtoRequest));
                            c1 += 1;
                            i += 1;
                        }
                    }

                    if (grandTotal)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // The measure headers of the row-total group have no sort id, although
                            // their GrandTotals columns exist in the rebuilt table.
                            sb.AppendFormat("<td>{0}</td>", GetFormattedMeasureName(m));
                        }
                    }

                    sb.Append("</tr>");

                    clientDtoResponse.sortColumn = clientDtoRequest.sortColumn;
                    clientDtoResponse.sortOrder = clientDtoRequest.sortOrder;


                    // before sorting create a new table and pass on the data back to the screen ...
                    DataTable newDt = new DataTable();

                    // first column is not a measure (a dimension value for bin 1)..
                    newDt.Columns.Add(x1BinFieldName, GetColumnType(x1));
                    // The x1 typed column and its Display column come first, so every rendered row
                    // starts with the x1 cell.
                    newDt.Columns.Add(String.Format("{0}__{1}", x1BinFieldName, "Display"), typeof(string));

                    // The rebuilt table gets a typed column and a Display column for every (y1,
                    // measure) pair, in the same order as the header cells.
                    foreach (DataRow dr in drY1.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        // "unknown" here has no parentheses, unlike the data loop, which uses
                        // "(unknown)" when filling columns. For an empty y1 the names only match
                        // if GetValidColumnName maps both to the same text.
                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "unknown";
                        }

                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // GetValidColumnName turns the y1 text into the first part of the
                            // column name. The rest is the aggregate and field, joined by "__".
                            columnName = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                            // DataColumnCollection.Add throws a DuplicateNameException when two y1
                            // values give the same valid column name.
                            newDt.Columns.Add(columnName, typeof(double));
                            newDt.Columns.Add(String.Format("{0}__{1}", columnName, "Display"), typeof(string));
                        }
                    }

                    if (grandTotal == true)
                    {
                        // this would be for the grand totals ...
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // Row-total columns come after all y1 groups and are named
                            // "GrandTotals__{Agg}__{Field}". They therefore render on the right
                            // and can be sorted on by name.
                            columnName = string.Format("{0}__{1}__{2}", "GrandTotals", m.AggregateFunctionName, m.MetaData.FieldName);

                            newDt.Columns.Add(columnName, typeof(double));
                            newDt.Columns.Add(String.Format("{0}__{1}", columnName, "Display"), typeof(string));
                        }
                    }


                    j = 1;
                    // One rebuilt row is made per distinct x1 value, in ascending x1 order, and j
                    // gives that row's number in the cell ids.
                    foreach (DataRow dr in drX1.Rows)
                    {

                        DataRow drNew = newDt.NewRow();


                        x1Value = dr[x1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(x1Value))
                        {
                            x1Value = "(unknown)";
                        }

                        // SetColumnData copies the x1 value from the distinct row into the typed
                        // x1 column, which is what a sort on x1 compares.
                        SetColumnData(x1, dr, drNew, x1BinFieldName);

                        drNew[String.Format("{0}__{1}", x1BinFieldName, "Display")] = String.Format("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>",
                                            GetFormattedDimensionDataPoint(x1, dr.Table.Columns[x1BinFieldName], x1Value));

                        // The source rows for this x1 value, used both to find each (x1, y1) cell
                        // and to total the row.
                        DataRow[] drRows = drp.Select(String.Format("[{0}] {1}", x1BinFieldName, this.GetSelectFilterClause(x1Value)));

                        c1 = 0;
                        // The cell column counter restarts at 0 for each row, so cell ids run
                        // {vuId}_{j}_0 and upward across all y1 blocks.
                        foreach (DataRow drRow1 in drY1.Rows)
                        {
                            // The same "(unknown)" substitution is applied to the column value
                            // here and, below, to each source row's y1. Blank values on both sides
                            // therefore compare as equal.
                            y1Value = drRow1[y1BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y1Value))
                            {
                                y1Value = "(unknown)";
                            }

                            found = false;

                            // Only the first source row with a matching y1 is used. The source is
                            // expected to hold one aggregated row per (x1, y1).
                            if (drRows.Count() > 0)
                            {
                                // drRows holds only the rows for this x1, so for each y1 value the
                                // search is a linear scan of that small set.
                                foreach (DataRow drRow in drRows)
                                {
                                    rowY1Value = drRow[y1BinFieldName].ToString();

                                    if (string.IsNullOrEmpty(rowY1Value))
                                    {
                                        rowY1Value = "(unknown)";
                                    }

                                    if (y1Value == rowY1Value)
                                    {
                                        // i restarts for each y1 group, so vu-mark-cell lands on
                                        // the last measure of the group, while c1 keeps counting
                                        // across groups.
                                        i = 1;
                                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                        {
                                            cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                            // for drill thru purposes ...
                                            ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                            drillThruDP.meId = m.MetaDataId;
                                            drillThruDP.cellId = cellId;
                                            drillThruDP.vuDeId = m.Id;

                                            ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                            x1DrillThruDimDP.mdId = x1.MetaDataId;
                                            x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                            x1DrillThruDimDP.val = x1Value;

                                            ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                            y1DrillThruDimDP.mdId = y1.MetaDataId;
                                            y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                                            y1DrillThruDimDP.val = y1Value;

                                            drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                            drillThruDP.dimDPs.Add(y1DrillThruDimDP);

                                            // for drill thru purposes ...
                                            clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                            // The value comes from the matched source row, read by
                                            // the space-separated measure column name.
                                            value = Helper.ConvertToDouble(drRow[string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName)].ToString());

                                            columnName = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                            drNew[columnName] = value;
                                            // GetPercentageValueColumns receives the per-column
                                            // aggregates, the measure, the cell value and the y1
                                            // text after substitution.
                                            drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId,
                                                                                                                    i == totalCols ? "vu-mark-cell" : "",
                                                                                                                    GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, y1Value));

                                            c1 += 1;
                                            i += 1;
                                        }

                                        // Setting found and breaking ends the scan at the first
                                        // match and skips the zero fill below.
                                        found = true;
                                        break;
                                    }
                                }
                            }

                            // Missing (x1, y1) combinations are written as 0. They still get
                            // drill-through entries so that every shown cell can be clicked.
                            if (found == false)
                            {
                                i = 1;
                                value = 0;
                                foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                {
                                    // Zero cells continue the same c1 sequence, so their ids stay
                                    // in step with the columns of the row.
                                    cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                    // for drill thru purposes ...
                                    ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                    drillThruDP.meId = m.MetaDataId;
                                    drillThruDP.cellId = cellId;
                                    drillThruDP.vuDeId = m.Id;

                                    ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                    x1DrillThruDimDP.mdId = x1.MetaDataId;
                                    x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                    x1DrillThruDimDP.val = x1Value;

                                    ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                    y1DrillThruDimDP.mdId = y1.MetaDataId;
                                    y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                                    y1DrillThruDimDP.val = y1Value;

                                    drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                    drillThruDP.dimDPs.Add(y1DrillThruDimDP);

                                    clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                    columnName = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                    // Missing cells store 0 in the typed column as well, so
                                    // sorting treats them as zero rather than as DBNull.
                                    drNew[columnName] = value;
                                    drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId,
                                                                                                            i == totalCols ? "vu-mark-cell" : "",
                                                                                                            GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, y1Value));

                                    c1 += 1;
                                    i += 1;
                                }
                            }
                        }

                        // Row totals are written into the GrandTotals columns of the same rebuilt
                        // row, so they are sorted and paged along with it.
                        if (grandTotal == true)
                        {
                            // find the row totals ...
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                // The row total re-aggregates the x1 rows with the measure's own
                                // function through GetGrandValue, instead of adding up the cells
                                // shown.
                                value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drRows);

                                columnName = string.Format("{0}__{1}__{2}", "GrandTotals", m.AggregateFunctionName, m.MetaData.FieldName);

                                // The numeric total is stored even for measures without an
                                // aggregate, so sorting on a GrandTotals column still works. Only
                                // the Display text becomes a dash.
                                drNew[columnName] = value;

                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                {
                                    drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell'>{0}</td>", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));
                                }
                                else
                                {
                                    drNew[String.Format("{0}__{1}", columnName, "Display")] = "<td class='vu-grand-cell'>&ndash;</td>";
                                }
                            }
                        }

                        newDt.Rows.Add(drNew);
                        j += 1;
                    }


                    DataTable newDt1 = null;

                    // As in the layout with one row dimension, the requested sort is applied only
                    // when it names a column of the rebuilt table. When totals are on, that
                    // includes the GrandTotals columns.
                    if (!string.IsNullOrEmpty(clientDtoRequest.sortColumn) && newDt.Columns.Contains(clientDtoRequest.sortColumn))
                    {
                        newDt1 = SortDataTable(newDt, String.Format("[{0}] {1}", clientDtoRequest.sortColumn, clientDtoRequest.sortOrder));
                    }
                    else
                    {
                        newDt1 = newDt;
                    }

                    // j restarts at 1 to count rows in display order against the page window.
                    j = 1;
                    foreach (DataRow dr in newDt1.Rows)
                    {
                        if (j >= startRow && j <= endRow)
                        {
                            sb.Append("<tr class='vu-data-row'>");
                            foreach (DataColumn c in newDt1.Columns)
                            {
                                if (c.ColumnName.EndsWith("Display"))
                                {
                                    sb.Append(dr[c].ToString());
                                }
                            }
                            sb.Append("</tr>");
                        }
                        else if (j > endRow)
                        {
                            break;
                        }
                        j += 1;
                    }

                    // The column-total row filters on y1 again, this time with "(unknown)"
                    // substituted for empty values. For an empty y1 this filter may match no rows,
                    // and that gives 0.
                    if (grandTotal == true)
                    {
                        // find the column totals ...
                        sb.Append("<tr class='vu-total-row'>");
                        // The total row opens with a label cell under the x1 column.
                        sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");

                        foreach (DataRow dr1 in drY1.Rows)
                        {
                            y1Value = dr1[y1BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y1Value))
                            {
                                y1Value = "(unknown)";
                            }

                            // drColumns holds every source row for this y1 value, across all x1
                            // values.
                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1}", y1BinFieldName, this.GetSelectFilterClause(y1Value)));

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                {
                                    // An empty selection gives 0 without calling GetGrandValue.
                                    if (drColumns.Count() > 0)
                                    {
                                        value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drColumns);
                                    }
                                    else
                                    {
                                        value = 0;
                                    }

                                    // Each column-total cell aggregates only the rows of its own
                                    // y1 value and adds the same per-column percentage lookup as
                                    // the data cells.
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, y1Value));
                                }
                                else
                                {
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                }

                                i += 1;
                            }
                        }

                        // The last total cells, one per measure, are aggregates over all source
                        // rows.
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // The last total block aggregates each measure over every source
                                // row.
                                value = GetGrandValue(m.AggregateFunction, fieldValue, drp.Select());

                                sb.AppendFormat("<td class='vu-grand-cell'>{0}</td>", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));
                            }
                            else
                            {
                                sb.Append("<td class='vu-grand-cell'>&ndash;</td>");
                            }
                        }

                        sb.Append("</tr>");
                    }

                    sb.Append("</table>");
                    sb.Append("</div>");

                    // The paging block counts distinct x1 values, the same totalRows used for the
                    // window.
                    sb.Append(GetPagingDisplay(vu, vuId, pageSize, pageNumber, totalRows));
                }

                    // this is a two dimensional simple list ...
                else if ((vu.XAxisList.Count == 2) && (vu.YAxisList.Count == 0))
                {
                    // Two row dimensions and no column dimension. There is one table row for every
                    // (x1, x2) combination of distinct values, whether or not the data has it,
                    // with x1 and x2 in the first two columns and one column per measure.
                    DTO_VisualUnitDetail x1 = vu.XAxisList[0];
                    DTO_VisualUnitDetail x2 = vu.XAxisList[1];

                    string x1BinFieldName = GetBinnedFieldName(x1);
                    string x2BinFieldName = GetBinnedFieldName(x2);


                    int totalCols = vu.MeasureList.Count;
                    int i = 1;

                    string x1Value = string.Empty, x2Value = string.Empty, rowX2Value = string.Empty;

                    double value = 0;

                    int c1 = 1;
                    int j = 1;

                    string cellId = string.Empty;
                    string columnName = string.Empty;

                    bool found = false;

                    // at this stage we know data set returned has rows ...


                    DataTable drp = null;

                    if (string.IsNullOrEmpty(clientDtoRequest.sortColumn))
                    {
                        // The default sort orders by x1 and then x2, but only x1 is recorded as
                        // the request's sort column.
                        drp = SortDataTable(dt, String.Format("{0} {1}, {2} {3}",
                                                    x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1),
                                                    x2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x2)));

                        clientDtoRequest.sortColumn = x1BinFieldName;
                        clientDtoRequest.sortOrder = GetSortOrder(Helper.SortOrderViewType.Ascending, x1);
                    }
                    else
                    {
                        drp = dt;
                    }

                    // first dimension is sorted data set ...
                    DataTable drX1 = new DataView(drp).ToTable(true, new string[1] { x1BinFieldName });
                    // The distinct x1 and x2 lists are sorted separately. Their nested loops
                    // produce the cross product in x1-major order.
                    drX1 = SortDataTable(drX1, String.Format("{0} {1}", x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1)));

                    DataTable drX2 = new DataView(drp).ToTable(true, new string[1] { x2BinFieldName });
                    drX2 = SortDataTable(drX2, String.Format("{0} {1}", x2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x2)));

                    if (grandTotal == true)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            if (m.AggregateFunction == Helper.HLAggregateFunction.Distinct_Count)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // As in the other simple layouts, only Distinct_Count measures get
                                // a base over all rows.
                                grandValues.Add(string.Format("{0}_{1}", m.MetaDataId, m.AggregateFunctionName), GetGrandValue(m.AggregateFunction, fieldValue, drp.Select()));
                            }
                        }
                    }

                    // Row count is the full cross product, so empty combinations count toward
                    // paging. Example: 5 × 4 = 20 rows.
                    totalRows = drX1.Rows.Count * drX2.Rows.Count;
                    totalPages = (int)Math.Ceiling((double)totalRows / (double)pageSize);

                    startRow = ((pageSize * pageNumber) - pageSize) + 1;
                    // For example, 4 x1 values × 5 x2 values give 20 rows. With pageSize 8, page 3
                    // covers rows 17 to 20, and totalPages is 3.
                    endRow = pageSize * pageNumber > totalRows ? totalRows : (pageSize * pageNumber);

                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table'>", vuId);

                    // do the column headings first ...
                    sb.Append("<tr class='vu-header-row'>");
                    // The header sort id is 1 for x1 and 2 for x2, and the measures follow from 3.
                    sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-fixed-cell vu-mark-cell vu-sort-cell'>{2}</td>", vuId, c1, GetSortedColumnForDisplay(vuId, true, x1BinFieldName, x1BinFieldName, clientDtoRequest));

                    ClientDto.SortColDP scdp = new ClientDto.SortColDP();
                    scdp.cellId = c1.ToString();
                    scdp.sortColName = x1BinFieldName;
                    clientDtoResponse.sortColumnList.Add(scdp);

                    c1 += 1;
                    sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-fixed-cell vu-mark-cell vu-sort-cell'>{2}</td>", vuId, c1, GetSortedColumnForDisplay(vuId, true, x2BinFieldName, x2BinFieldName, clientDtoRequest));

                    ClientDto.SortColDP scdp1 = new ClientDto.SortColDP();
                    scdp1.cellId = c1.ToString();
                    scdp1.sortColName = x2BinFieldName;
                    clientDtoResponse.sortColumnList.Add(scdp1);

                    c1 += 1;

                    i = 1;
                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                    {
                        // Measure sort names are "{Agg}__{Field}", the same names as the typed
                        // measure columns in the rebuilt table.
                        columnName = string.Format("{0}__{1}", m.AggregateFunctionName, m.MetaData.FieldName);

                        ClientDto.SortColDP scdp2 = new ClientDto.SortColDP();
                        scdp2.cellId = c1.ToString();
                        scdp2.sortColName = columnName;
                        clientDtoResponse.sortColumnList.Add(scdp2);

                        // Measure headers get vu-mark-cell on all but the last measure, the same
                        // rule as the data cells.
                        sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-mea-cell vu-sort-cell {2}'>{3}</td>", vuId, c1, i < totalCols ? "vu-mark-cell" : "", GetSortedColumnForDisplay(vuId, false, GetFormattedMeasureName(m), columnName, clientDtoRequest));
                        c1 += 1;
                        i += 1;
                    }
                    sb.Append("</tr>");

                    clientDtoResponse.sortColumn = clientDtoRequest.sortColumn;
                    clientDtoResponse.sortOrder = clientDtoRequest.sortOrder;


                    // before sorting create a new table and pass on the data back to the screen ...
                    DataTable newDt = new DataTable();

                    // first column is not a measure (a dimension value for bin 1 and 2)..
                    newDt.Columns.Add(x1BinFieldName, GetColumnType(x1));
                    // The two dimension columns, each followed by its Display column, come first,
                    // so every row starts with the x1 and x2 cells.
                    newDt.Columns.Add(String.Format("{0}__{1}", x1BinFieldName, "Display"), typeof(string));
                    newDt.Columns.Add(x2BinFieldName, GetColumnType(x2));
                    newDt.Columns.Add(String.Format("{0}__{1}", x2BinFieldName, "Display"), typeof(string));

                    // data values of axis 3 ...
                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                    {
                        columnName = string.Format("{0}__{1}", m.AggregateFunctionName, m.MetaData.FieldName);

                        newDt.Columns.Add(columnName, typeof(double));
                        newDt.Columns.Add(string.Format("{0}__{1}", columnName, "Display"), typeof(string));
                    }

                    // j counts combinations from 1 across the whole cross product.
                    j = 1;

                    foreach (DataRow dr in drX1.Rows)
                    {
                        x1Value = dr[x1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(x1Value))
                        {
                            x1Value = "(unknown)";
                        }

                        // The source rows for this x1, searched for each x2 in turn.
                        DataRow[] drRows = drp.Select(String.Format("[{0}] {1}", x1BinFieldName, this.GetSelectFilterClause(x1Value)));

                        // The inner loop visits every distinct x2 for every x1, so rows are also
                        // made for combinations that have no data.
                        foreach (DataRow dr1 in drX2.Rows)
                        {
                            // A fresh row is made for each combination. Its measure columns stay
                            // DBNull until they are filled.
                            DataRow drNew = newDt.NewRow();

                            x2Value = dr1[x2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(x2Value))
                            {
                                x2Value = "(unknown)";
                            }

                            // Both dimension values are set on every cross-product row so that
                            // either one can be sorted on.
                            SetColumnData(x1, dr, drNew, x1BinFieldName);

                            drNew[String.Format("{0}__{1}", x1BinFieldName, "Display")] = String.Format("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>",
                                                GetFormattedDimensionDataPoint(x1, dr.Table.Columns[x1BinFieldName], x1Value));

                            // The typed x2 value is copied from the distinct x2 row, not from a
                            // source row.
                            SetColumnData(x2, dr1, drNew, x2BinFieldName);

                            drNew[String.Format("{0}__{1}", x2BinFieldName, "Display")] = String.Format("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>",
                                                GetFormattedDimensionDataPoint(x2, dr1.Table.Columns[x2BinFieldName], x2Value));

                            // c1 restarts at 1 for each combination row.
                            c1 = 1;
                            found = false;

                            // When this x1 has no source rows, no measure cells are filled. The
                            // row still gets added, and its Display cells for measures stay null
                            // and render as empty text.
                            if (drRows.Count() > 0)
                            {
                                foreach (DataRow dr2 in drRows)
                                {
                                    rowX2Value = dr2[x2BinFieldName].ToString();

                                    if (string.IsNullOrEmpty(rowX2Value))
                                    {
                                        rowX2Value = "(unknown)";
                                    }

                                    // The first source row of this x1 whose x2 matches supplies
                                    // all measure values for the combination.
                                    if (x2Value == rowX2Value)
                                    {
                                        i = 1;
                                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                        {
                                            // j is the combination's position in the cross
                                            // product, so cell ids follow build order and do not
                                            // change when the rows are sorted.
                                            cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                            // for drill thru purposes ...
                                            ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                            drillThruDP.meId = m.MetaDataId;
                                            drillThruDP.cellId = cellId;
                                            drillThruDP.vuDeId = m.Id;

                                            ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                            x1DrillThruDimDP.mdId = x1.MetaDataId;
                                            x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                            x1DrillThruDimDP.val = x1Value;

                                            ClientDto.DrillThruDimDP x2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                            x2DrillThruDimDP.mdId = x2.MetaDataId;
                                            x2DrillThruDimDP.mdBId = x2.MetaDataBin.Id;
                                            x2DrillThruDimDP.val = x2Value;

                                            drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                            drillThruDP.dimDPs.Add(x2DrillThruDimDP);

                                            // for drill thru purposes ...
                                            clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                            value = Helper.ConvertToDouble(dr2[string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName)].ToString());

                                            columnName = string.Format("{0}__{1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                            drNew[columnName] = value;
                                            // Percentage suffixes here use grandValues, through
                                            // the same lookup as in the layout with one row
                                            // dimension.
                                            drNew[string.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i < totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));

                                            c1 += 1;
                                            i += 1;
                                        }

                                        found = true;
                                        break;
                                    }
                                }

                                // This fallback only runs when x1 has source rows but none of them
                                // match this x2.
                                if (found == false)
                                {
                                    i = 1;
                                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                    {
                                        cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                        // for drill thru purposes ...
                                        ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                        drillThruDP.meId = m.MetaDataId;
                                        drillThruDP.cellId = cellId;
                                        drillThruDP.vuDeId = m.Id;

                                        ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                        x1DrillThruDimDP.mdId = x1.MetaDataId;
                                        x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                        x1DrillThruDimDP.val = x1Value;

                                        ClientDto.DrillThruDimDP x2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                        x2DrillThruDimDP.mdId = x2.MetaDataId;
                                        x2DrillThruDimDP.mdBId = x2.MetaDataBin.Id;
                                        x2DrillThruDimDP.val = x2Value;

                                        drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                        drillThruDP.dimDPs.Add(x2DrillThruDimDP);

                                        clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                        // Missing combinations store 0, so they sort as zero and
                                        // display as the formatted zero.
                                        value = 0;

                                        columnName = string.Format("{0}__{1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                        drNew[columnName] = value;
                                        drNew[string.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i < totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));

                                        c1 += 1;
                                        i += 1;
                                    }
                                }
                            }

                            // Every combination row is added, whether it was filled, zero-filled
                            // or left with null measure columns.
                            newDt.Rows.Add(drNew);
                            j += 1;
                        }
                    }

                    DataTable newDt1 = null;

                    // The requested sort applies only when it names a rebuilt column; otherwise
                    // the cross-product order is kept.
                    if (!string.IsNullOrEmpty(clientDtoRequest.sortColumn) && newDt.Columns.Contains(clientDtoRequest.sortColumn))
                    {
                        newDt1 = SortDataTable(newDt, String.Format("[{0}] {1}", clientDtoRequest.sortColumn, clientDtoRequest.sortOrder));
                    }
                    else
                    {
                        newDt1 = newDt;
                    }

                    j = 1;
                    foreach (DataRow dr in newDt1.Rows)
                    {
                        // Only rows inside the page window are written, and the loop ends after
                        // endRow.
                        if (j >= startRow && j <= endRow)
                        {
                            sb.Append("<tr class='vu-data-row'>");
                            foreach (DataColumn c in newDt1.Columns)
                            {
                                if (c.ColumnName.EndsWith("Display"))
                                {
                                    sb.Append(dr[c].ToString());
                                }
                            }
                            sb.Append("</tr>");
                        }
                        else if (j > endRow)
                        {
                            break;
                        }
                        j += 1;
                    }

                    if (grandTotal == true)
                    {
                        // The total row is written after the data rows on every page.
                        sb.Append("<tr class='vu-total-row'>");
                        // Two label cells keep the total row lined up with the two dimension
                        // columns.
                        sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");
                        sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");

                        i = 1;
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // Each total aggregates the measure over every source row.
                                value = GetGrandValue(m.AggregateFunction, fieldValue, drp.Select());

                                sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i < totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));
                            }
                            else
                            {
                                sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i < totalCols ? "vu-mark-cell" : "");
                            }
                            i += 1;
                        }

                        sb.Append("</tr>");
                    }

                    sb.Append("</table>");
                    sb.Append("</div>");

                    // The paging block counts the full cross product.
                    sb.Append(GetPagingDisplay(vu, vuId, pageSize, pageNumber, totalRows));
                }

                    // this is a two dimensional simple list ...
                else if ((vu.XAxisList.Count == 0) && (vu.YAxisList.Count == 2))
                {
                    // No row dimension and two column dimensions. The header has three levels (y1
                    // groups, y2 sub-groups, measure names) over a single data row, with an
                    // optional grand group that holds one block per y2 value.
                    DTO_VisualUnitDetail y1 = vu.YAxisList[0];
                    DTO_VisualUnitDetail y2 = vu.YAxisList[1];

                    string y1BinFieldName = GetBinnedFieldName(y1);
                    string y2BinFieldName = GetBinnedFieldName(y2);

                    int totalCols = vu.MeasureList.Count;
                    int i = 1;
                    double value;

                    string y1Value = string.Empty, y2Value = string.Empty, rowY2Value = string.Empty;

                    // The source is ordered by y1 and then y2. This is the only sort in the
                    // layout.
                    DataTable drp = SortDataTable(dt, String.Format("{0} {1}, {2} {3}",
                                    y1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y1),
                                    y2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y2)));

                    // Paging is turned off: the whole table is one row and one page.
                    totalRows = 1;
                    totalPages = 1;

                    // first dimension data set ...
                    DataTable drY1 = new DataView(drp).ToTable(true, new string[1] { y1BinFieldName });

                    // The distinct y1 list is not sorted again, so its order follows drp, which was
                    // sorted by y1 and then y2.
                    if (drY1.Rows.Count == 1)
                    {
                        grandTotal = false;
                    }

                    // The y2 list is not sorted again either. Every y1 group repeats all y2 values
                    // in this list's order.
                    DataTable drY2 = new DataView(drp).ToTable(true, new string[1] { y2BinFieldName });

                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table'>", vuId);

                    // do the column headings first ...
                    sb.Append("<tr class='vu-header-row'>");
                    foreach (DataRow dr in drY1.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();
                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        // Each y1 header spans every y2 value times every measure. Example: 3 y2
                        // values × 2 measures gives colspan 6.
                        sb.AppendFormat("<td class='vu-grp-cell vu-mark-cell' colspan='{0}'>{1}</td>", drY2.Rows.Count * totalCols,
                                        GetFormattedDimensionDataPoint(y1, dr.Table.Columns[y1BinFieldName], y1Value));
                    }

                    if (grandTotal)
                    {
                        // The grand group header spans one column per y2 value per measure, the
                        // same width as one y1 group.
                        sb.AppendFormat("<td class='vu-grp-cell vu-grand-cell' colspan='{0}'>{1}</td>", drY2.Rows.Count * totalCols, "Grand Totals, etc.");
                    }

                    sb.Append("</tr>");

                    // show column names ...
                    sb.Append("<tr class='vu-header-row'>");
                    // Second header row: every y1 group repeats every y2 value, each spanning one
                    // column per measure.
                    foreach (DataRow dr in drY1.Rows)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();
                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }
                            sb.AppendFormat("<td class='vu-dim-cell vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y2, dr2.Table.Columns[y2BinFieldName], y2Value));
                        }
                    }

                    if (grandTotal)
                    {
                        // The grand group lists each y2 value once, each spanning one column per
                        // measure.
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();
                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }
                            sb.AppendFormat("<td class='vu-grand-cell vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y2, dr2.Table.Columns[y2BinFieldName], y2Value));
                        }
                    }

                    sb.Append("</tr>");

                    // show column names ...
                    sb.Append("<tr class='vu-header-row'>");
                    // Third header row: the measure names repeat for every (y1, y2) block, and
                    // vu-mark-cell marks the last measure of each block.
                    foreach (DataRow dr in drY1.Rows)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                sb.AppendFormat("<td class='{0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureName(m));
                                i += 1;
                            }
                        }
                    }

                    if (grandTotal)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                // The grand group gets a block of measure names for every y2
                                // value.
                                sb.AppendFormat("<td class='{0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureName(m));
                                i += 1;
                            }
                        }
                    }

                    sb.Append("</tr>");

                    value = 0;
                    string cellId = string.Empty;

                    // j stays 1 for the single data row, while c2 counts every cell across all y1
                    // and y2 groups.
                    int j = 1;
                    int c2 = 1;

                    bool found = false;

                    // column values as row headers
                    sb.Append("<tr class='vu-data-row'>");
                    foreach (DataRow dr in drY1.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        // drRows holds the source rows of this y1 value and is scanned once for
                        // each y2 value.
                        DataRow[] drRows = drp.Select(string.Format("[{0}] {1}", y1BinFieldName, this.GetSelectFilterClause(y1Value)));

                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            found = false;

                            // With no rows for this y1, found stays false and the zero fill below
                            // runs for every y2 block.
                            if (drRows.Count() > 0)
                            {
                                foreach (DataRow drRow in drRows)
                                {
                                    rowY2Value = drRow[y2BinFieldName].ToString();

                                    if (string.IsNullOrEmpty(rowY2Value))
                                    {
                                        rowY2Value = "(unknown)";
                                    }

                                    // The first row whose y2 matches supplies every measure of the
                                    // block.
                                    if (y2Value == rowY2Value)
                                    {
                                        i = 1;
                                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                        {
                                            // Cell ids run "{vuId}_1_1", "{vuId}_1_2" and so on
                                            // across the whole row.
                                            cellId = string.Format("{0}_{1}_{2}", vuId, j, c2);

                                            // for drill thru purposes ...
                                            ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                            drillThruDP.meId = m.MetaDataId;
                                            drillThruDP.cellId = cellId;
                                            drillThruDP.vuDeId = m.Id;

                                            ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                            y1DrillThruDimDP.mdId = y1.MetaDataId;
                                            y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                                            y1DrillThruDimDP.val = y1Value;

                                            ClientDto.DrillThruDimDP y2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                            y2DrillThruDimDP.mdId = y2.MetaDataId;
                                            y2DrillThruDimDP.mdBId = y2.MetaDataBin.Id;
                                            y2DrillThruDimDP.val = y2Value;

                                            drillThruDP.dimDPs.Add(y1DrillThruDimDP);
                                            drillThruDP.dimDPs.Add(y2DrillThruDimDP);

                                            // for drill thru purposes ...
                                            clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                            // The value is read from the matched row by the
                                            // space-separated measure column name.
                                            value = Helper.ConvertToDouble(drRow[String.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName)].ToString());

                                            // Cells in this layout carry no percentage suffix.
                                            sb.AppendFormat("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value));

                                            c2 += 1;
                                            i += 1;
                                        }

                                        found = true;
                                        break;
                                    }
                                }
                            }

                            // Missing combinations show 0. Unlike other layouts, they get no
                            // drill-through entry, so clicking them finds no metadata.
                            if (found == false)
                            {
                                i = 1;
                                foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                {
                                    cellId = string.Format("{0}_{1}_{2}", vuId, j, c2);

                                    sb.AppendFormat("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, 0));

                                    c2 += 1;
                                    i += 1;
                                }
                            }
                        }
                    }

                    // for grand values ...
                    if (grandTotal)
                    {
                        // Grand cells follow all groups in the same data row, one block per y2
                        // value.
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                {
                                    // The grand-total group for each y2 value aggregates over all
                                    // y1 values.
                                    DataRow[] drColumns = drp.Select(String.Format("[{0}] {1}", y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                                    // An empty selection gives 0 instead of calling GetGrandValue.
                                    if (drColumns.Count() > 0)
                                    {
                                        string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);
                                        value = GetGrandValue(m.AggregateFunction, fieldValue, drColumns);
                                    }
                                    else
                                    {
                                        value = 0;
                                    }

                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value));
                                }
                                else
                                {
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                }

                                i += 1;
                            }
                        }
                    }

                    sb.Append("</tr>");

                    // This layout adds no paging block, and its page counts stay at 1.
                    sb.Append("</table>");
                    sb.Append("</div>");
                }

                    // two row dimensions and one column dimension ...
                else if ((vu.XAxisList.Count == 2) && (vu.YAxisList.Count == 1))
                {
                    // Two row dimensions and one column dimension. There is one rebuilt row per
                    // (x1, x2) combination of distinct values and a column group per y1 value
                    // holding each measure, with optional row-total and column-total cells.
                    DTO_VisualUnitDetail x1 = vu.XAxisList[0];
                    DTO_VisualUnitDetail x2 = vu.XAxisList[1];
                    DTO_VisualUnitDetail y1 = vu.YAxisList[0];

                    string x1BinFieldName = GetBinnedFieldName(x1);
                    string x2BinFieldName = GetBinnedFieldName(x2);
                    string y1BinFieldName = GetBinnedFieldName(y1);

                    int totalCols = vu.MeasureList.Count;
                    int i = 1;
                    int j = 1;
                    int c1 = 1;
                    double value = 0;
                    string cellId = string.Empty;
                    string columnName = string.Empty;
                    bool found = false;
                    bool found1 = false;

                    string x1Value = string.Empty, x2Value = string.Empty, y1Value = string.Empty;
                    string rowX2Value = string.Empty, rowY1Value = string.Empty;

                    // at this stage we know data set returned has rows ...
                    DataTable drp = null;

                    if (string.IsNullOrEmpty(clientDtoRequest.sortColumn))
                    {
                        // The default sort orders by x1, then x2, then y1. Only x1 is written back
                        // as the request's sort column.
                        drp = SortDataTable(dt, String.Format("{0} {1}, {2} {3}, {4} {5}",
                                                    x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1),
                                                    x2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x2),
                                                    y1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y1)));

                        clientDtoRequest.sortColumn = x1BinFieldName;
                        clientDtoRequest.sortOrder = GetSortOrder(Helper.SortOrderViewType.Ascending, x1);
                    }
                    else
                    {
                        drp = dt;
                    }

                    DataTable drX1 = new DataView(drp).ToTable(true, new string[1] { x1BinFieldName });
                    // The distinct x1 values are sorted ascending and make up the outer loop of
                    // the cross product.
                    drX1 = SortDataTable(drX1, String.Format("{0} {1}", x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1)));

                    DataTable drX2 = new DataView(drp).ToTable(true, new string[1] { x2BinFieldName });
                    // The distinct x2 values are sorted ascending and make up the inner loop.
                    drX2 = SortDataTable(drX2, String.Format("{0} {1}", x2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x2)));

                    DataTable drY1 = new DataView(drp).ToTable(true, new string[1] { y1BinFieldName });
                    // The distinct y1 values are sorted ascending and set the order of the column
                    // groups.
                    drY1 = SortDataTable(drY1, String.Format("{0} {1}", y1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y1)));

                    // With a single y1 value, the row-total block would only repeat it, so grand
                    // totals are turned off.
                    if (drY1.Rows.Count == 1)
                    {
                        grandTotal = false;
                    }

                    // grand values for each column value ...
                    foreach (DataRow dr in drY1.Rows)
                    {
                        string y1ColumnValue = dr[y1BinFieldName].ToString();

                        // The filter uses the raw y1 text, and the same raw text becomes part of
                        // the key.
                        DataRow[] drColumnRows = drp.Select(String.Format("[{0}] {1}", y1BinFieldName, this.GetSelectFilterClause(y1ColumnValue)));

                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                            // Every measure gets a per-column base for every y1 value, not just
                            // Distinct_Count measures.
                            grandValuesForColumns.Add(string.Format("{0}_{1}_{2}", y1ColumnValue, m.MetaDataId, m.AggregateFunction), GetGrandValue(m.AggregateFunction, fieldValue, drColumnRows));
                        }
                    }

                    if (grandTotal == true)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            if (m.AggregateFunction == Helper.HLAggregateFunction.Distinct_Count)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // The key uses the AggregateFunction enum value, whereas the other
                                // layouts use AggregateFunctionName. GetPercentageValue must look
                                // it up the same way for percentages to appear.
                                grandValues.Add(string.Format("{0}_{1}", m.MetaDataId, m.AggregateFunction), GetGrandValue(m.AggregateFunction, fieldValue, drp.Select()));
                            }
                        }
                    }

                    // Paging counts the whole x1 × x2 cross product, including combinations
                    // without data.
                    totalRows = drX1.Rows.Count * drX2.Rows.Count;
                    totalPages = (int)Math.Ceiling((double)totalRows / (double)pageSize);

                    startRow = ((pageSize * pageNumber) - pageSize) + 1;
                    endRow = pageSize * pageNumber > totalRows ? totalRows : (pageSize * pageNumber);

                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table'>", vuId);

                    // do the column headings first ...
                    sb.Append("<tr class='vu-header-row'>");
                    // Both row-dimension headers span the two header rows.
                    sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-fixed-cell vu-mark-cell vu-sort-cell' rowspan='2'>{2}</td>", vuId, c1, GetSortedColumnForDisplay(vuId, true, x1BinFieldName, x1BinFieldName, clientDtoRequest));

                    ClientDto.SortColDP scdp = new ClientDto.SortColDP();
                    scdp.cellId = c1.ToString();
                    scdp.sortColName = x1BinFieldName;
                    clientDtoResponse.sortColumnList.Add(scdp);

                    c1 += 1;
                    // The x2 header also spans both header rows and takes sort id 2.
                    sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-fixed-cell vu-mark-cell vu-sort-cell' rowspan='2'>{2}</td>", vuId, c1, GetSortedColumnForDisplay(vuId, true, x2BinFieldName, x2BinFieldName, clientDtoRequest));

                    ClientDto.SortColDP scdp1 = new ClientDto.SortColDP();
                    scdp1.cellId = c1.ToString();
                    scdp1.sortColName = x2BinFieldName;
                    clientDtoResponse.sortColumnList.Add(scdp1);

                    c1 += 1;

                    // First header row: after the two row-dimension headers, there is one group
                    // cell per y1 value.
                    foreach (DataRow dr in drY1.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        sb.AppendFormat("<td class='vu-dim-val-cell vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y1, dr.Table.Columns[y1BinFieldName], y1Value));
                    }

                    if (grandTotal)
                    {
                        // The row-total group header spans one column per measure.
                        sb.AppendFormat("<td class='vu-grand-cell' colspan='{0}'>{1}</td>", totalCols, "Grand Totals, etc.");
                    }

                    sb.Append("</tr>");

                    // show column names ...
                    sb.Append("<tr class='vu-header-row'>");
                    // Measure sort ids continue from 3 across all y1 groups.
                    foreach (DataRow dr in drY1.Rows)
                    {
                        i = 1;
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            y1Value = dr[y1BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y1Value))
                            {
                                y1Value = "(unknown)";
                            }

                            // Sort names are "{validY1}__{Agg}__{Field}", which is the name of the
                            // rebuilt table's column for that cell.
                            columnName = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                            ClientDto.SortColDP scdp2 = new ClientDto.SortColDP();
                            scdp2.cellId = c1.ToString();
                            scdp2.sortColName = columnName;
                            clientDtoResponse.sortColumnList.Add(scdp2);

                            sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-sort-cell {2}'>{3}</td>", vuId, c1, i == totalCols ? "vu-mark-cell" : "", GetSortedColumnForDisplay(vuId, false, GetFormattedMeasureName(m), columnName, clientDtoRequest));

                            c1 += 1;
                            i += 1;
                        }
                    }

                    if (grandTotal)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // The measure names of the row-total group are not sort cells.
                            sb.AppendFormat("<td>{0}</td>", GetFormattedMeasureName(m));
                        }
                    }
                    sb.Append("</tr>");

                    clientDtoResponse.sortColumn = clientDtoRequest.sortColumn;
                    clientDtoResponse.sortOrder = clientDtoRequest.sortOrder;

                    // before sorting create a new table and pass on the data back to the screen ...
                    DataTable newDt = new DataTable();

                    // first columns are not measures (dimension values for bin 1 and 2)..
                    newDt.Columns.Add(x1BinFieldName, GetColumnType(x1));
                    // The two dimension columns come first, each followed by its Display column.
                    newDt.Columns.Add(String.Format("{0}__{1}", x1BinFieldName, "Display"), typeof(string));
                    newDt.Columns.Add(x2BinFieldName, GetColumnType(x2));
                    newDt.Columns.Add(String.Format("{0}__{1}", x2BinFieldName, "Display"), typeof(string));

                    foreach (DataRow dr in drY1.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "unknown";
                        }

                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            columnName = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                            // Each (y1, measure) pair gets a double column for sorting and a
                            // Display column for markup.
                            newDt.Columns.Add(columnName, typeof(double));
                            newDt.Columns.Add(String.Format("{0}__{1}", columnName, "Display"), typeof(string));
                        }
                    }

                    // this would be for the grand totals ...
                    if (grandTotal == true)
                    {
                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            // The row-total columns come last and are named
                            // "GrandTotals__{Agg}__{Field}".
                            columnName = string.Format("{0}__{1}__{2}", "GrandTotals", m.AggregateFunctionName, m.MetaData.FieldName);

                            newDt.Columns.Add(columnName, typeof(double));
                            newDt.Columns.Add(String.Format("{0}__{1}", columnName, "Display"), typeof(string));
                        }
                    }

                    foreach (DataRow dr in drX1.Rows)
                    {
                        x1Value = dr[x1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(x1Value))
                        {
                            x1Value = "(unknown)";
                        }

                        // drRows holds the source rows for this x1. The x2 loop below scans it for
                        // a matching x2 before searching the y1 values.
                        DataRow[] drRows = drp.Select(String.Format("[{0}] {1}", x1BinFieldName, this.GetSelectFilterClause(x1Value)));

                        foreach (DataRow dr1 in drX2.Rows)
                        {
                            // A new rebuilt row is made for each (x1, x2) combination.
                            DataRow drNew = newDt.NewRow();

                            x2Value = dr1[x2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(x2Value))
                            {
                                x2Value = "(unknown)";
                            }

                            // Both typed dimension values are set on every row, so sorting works
                            // on either of them.
                            SetColumnData(x1, dr, drNew, x1BinFieldName);

                            drNew[String.Format("{0}__{1}", x1BinFieldName, "Display")] = String.Format("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>",
                                                GetFormattedDimensionDataPoint(x1, dr.Table.Columns[x1BinFieldName], x1Value));

                            SetColumnData(x2, dr1, drNew, x2BinFieldName);

                            drNew[String.Format("{0}__{1}", x2BinFieldName, "Display")] = String.Format("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>",
                                                GetFormattedDimensionDataPoint(x2, dr1.Table.Columns[x2BinFieldName], x2Value));

                            // c1 restarts at 1 for every rebuilt row.
                            c1 = 1;
                            found = false;

                            if (drRows.Count() > 0)
                            {
                                foreach (DataRow dr2 in drRows)
                                {
                                    // Blank x2 values in the source are replaced by "(unknown)",
                                    // so they match the substituted x2 value from the distinct
                                    // list.
                                    rowX2Value = dr2[x2BinFieldName].ToString();

                                    if (string.IsNullOrEmpty(rowX2Value))
                                    {
                                        rowX2Value = "(unknown)";
                                    }

                                    if (x2Value == rowX2Value)
                                    {
                                        // Source rows for this exact (x1, x2) pair. Each y1 cell
                                        // is searched for here, and the row total is aggregated
                                        // from them.
                                        DataRow[] drFindRows = drp.Select(String.Format("[{0}] {1} AND [{2}] {3}",
                                                                    x1BinFieldName, this.GetSelectFilterClause(x1Value),
                                                                    x2BinFieldName, this.GetSelectFilterClause(rowX2Value)));

                                        // For this pair, every y1 value is searched in drFindRows,
                                        // in ascending y1 order.
                                        foreach (DataRow dr3 in drY1.Rows)
                                        {
                                            y1Value = dr3[y1BinFieldName].ToString();

                                            if (string.IsNullOrEmpty(y1Value))
                                            {
                                                y1Value = "(unknown)";
                                            }

                                            found1 = false;

                                            // When drFindRows is empty, found1 stays false and
                                            // every y1 block is zero-filled.
                                            if (drFindRows.Count() > 0)
                                            {
                                                foreach (DataRow dr4 in drFindRows)
                                                {
                                                    rowY1Value = dr4[y1BinFieldName].ToString();

                                                    if (string.IsNullOrEmpty(rowY1Value))
                                                    {
                                                        rowY1Value = "(unknown)";
                                                    }

                                                    // Only the first row with a matching y1 within the
                                                    // pair is used.
                                                    if (y1Value == rowY1Value)
                                                    {
                                                        i = 1;
                                                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                        {
                                                            // c1 keeps counting across y1 blocks within the row,
                                                            // so the cell ids stay in step with the columns.
                                                            cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                                            // for drill thru purposes ...
                                                            ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                                            drillThruDP.meId = m.MetaDataId;
                                                            drillThruDP.cellId = cellId;
                                                            drillThruDP.vuDeId = m.Id;

                                                            ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                            x1DrillThruDimDP.mdId = x1.MetaDataId;
                                                            x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                                            x1DrillThruDimDP.val = x1Value;

                                                            ClientDto.DrillThruDimDP x2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                            x2DrillThruDimDP.mdId = x2.MetaDataId;
                                                            x2DrillThruDimDP.mdBId = x2.MetaDataBin.Id;
                                                            x2DrillThruDimDP.val = x2Value;

                                                            ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                            y1DrillThruDimDP.mdId = y1.MetaDataId;
                                                            y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                                                            y1DrillThruDimDP.val = y1Value;

                                                            drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                                            drillThruDP.dimDPs.Add(x2DrillThruDimDP);
                                                            drillThruDP.dimDPs.Add(y1DrillThruDimDP);

                                                            // for drill thru purposes ...
                                                            clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                                            // The value is read from the matched row by the
                                                            // space-separated measure column name.
                                                            value = Helper.ConvertToDouble(dr4[string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName)].ToString());

                                                            columnName = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                                            drNew[columnName] = value;
                                                            // The percentage suffix uses the per-column
                                                            // aggregates and the substituted y1 text.
                                                            drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, y1Value));

                                                            c1 += 1;
                                                            i += 1;
                                                        }

                                                        found1 = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            // A y1 value with no row for this pair gets zero
                                            // cells, which still have drill entries.
                                            if (found1 == false)
                                            {
                                                i = 1;
                                                foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                {
                                                    cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                                    // for drill thru purposes ...
                                                    ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                                    drillThruDP.meId = m.MetaDataId;
                                                    drillThruDP.cellId = cellId;
                                                    drillThruDP.vuDeId = m.Id;

                                                    ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                    x1DrillThruDimDP.mdId = x1.MetaDataId;
                                                    x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                                    x1DrillThruDimDP.val = x1Value;

                                                    ClientDto.DrillThruDimDP x2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                    x2DrillThruDimDP.mdId = x2.MetaDataId;
                                                    x2DrillThruDimDP.mdBId = x2.MetaDataBin.Id;
                                                    x2DrillThruDimDP.val = x2Value;

                                                    ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                    y1DrillThruDimDP.mdId = y1.MetaDataId;
                                                    y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                                                    y1DrillThruDimDP.val = y1Value;

                                                    drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                                    drillThruDP.dimDPs.Add(x2DrillThruDimDP);
                                                    drillThruDP.dimDPs.Add(y1DrillThruDimDP);

                                                    clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                                    // Zero-filled cells store 0 in the typed column, so
                                                    // sorting treats them as zero.
                                                    value = 0;

                                                    columnName = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                                    drNew[columnName] = value;
                                                    drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, y1Value));

                                                    c1 += 1;
                                                    i += 1;
                                                }
                                            }
                                        }

                                        // Row totals are only filled for pairs that have data.
                                        // Pairs with no data get zeros in the found == false path
                                        // below.
                                        if (grandTotal == true)
                                        {
                                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                            {
                                                // Each row total aggregates the measure over the
                                                // rows of this pair through GetGrandValue.
                                                value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drFindRows);

                                                columnName = string.Format("{0}__{1}__{2}", "GrandTotals", m.AggregateFunctionName, m.MetaData.FieldName);

                                                drNew[columnName] = value;

                                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                                {
                                                    drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell'>{0}</td>", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));
                                                }
                                                else
                                                {
                                                    drNew[String.Format("{0}__{1}", columnName, "Display")] = "<td class='vu-grand-cell'>&ndash;</td>";
                                                }
                                            }
                                        }

                                        // After the first matching x2 row, the search for this
                                        // pair ends.
                                        found = true;
                                        break;
                                    }
                                }
                            }

                            // No source row for this (x1, x2) pair: all measure cells are 0. No
                            // drill-through entries are registered.
                            if (found == false)
                            {
                                // In this path every y1 block is filled with zeros.
                                foreach (DataRow dr3 in drY1.Rows)
                                {
                                    y1Value = dr3[y1BinFieldName].ToString();

                                    if (string.IsNullOrEmpty(y1Value))
                                    {
                                        y1Value = "(unknown)";
                                    }

                                    // c1 restarts for each y1 value here, so zero-filled cell ids
                                    // repeat across y1 blocks. No drill entries refer to them.
                                    c1 = 1;
                                    i = 1;
                                    value = 0;
                                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                    {
                                        cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                        columnName = string.Format("{0}__{1}__{2}", GetValidColumnName(y1Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                        drNew[columnName] = value;
                                        drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, y1Value));

                                        c1 += 1;
                                        i += 1;
                                    }
                                }

                                // With no data for the pair, each row-total cell is 0, or a dash
                                // for a measure without an aggregate.
                                if (grandTotal == true)
                                {
                                    value = 0;
                                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                    {
                                        columnName = string.Format("{0}__{1}__{2}", "GrandTotals", m.AggregateFunctionName, m.MetaData.FieldName);

                                        drNew[columnName] = value;

                                        if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                        {
                                            drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell'>{0}</td>", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));
                                        }
                                        else
                                        {
                                            drNew[String.Format("{0}__{1}", columnName, "Display")] = "<td class='vu-grand-cell'>&ndash;</td>";
                                        }
                                    }
                                }
                            }

                            // j advances once per combination, so the next pair gets the next row
                            // number in its cell ids.
                            newDt.Rows.Add(drNew);
                            j += 1;
                        }
                    }

                    DataTable newDt1 = null;

                    // The requested sort applies only when it names a rebuilt column, otherwise
                    // the x1-major cross-product order is kept.
                    if (!string.IsNullOrEmpty(clientDtoRequest.sortColumn) && newDt.Columns.Contains(clientDtoRequest.sortColumn))
                    {
                        newDt1 = SortDataTable(newDt, String.Format("[{0}] {1}", clientDtoRequest.sortColumn, clientDtoRequest.sortOrder));
                    }
                    else
                    {
                        newDt1 = newDt;
                    }

                    // j restarts to count rows in display order against the page window.
                    j = 1;
                    foreach (DataRow dr in newDt1.Rows)
                    {
                        if (j >= startRow && j <= endRow)
                        {
                            sb.Append("<tr class='vu-data-row'>");
                            foreach (DataColumn c in newDt1.Columns)
                            {
                                if (c.ColumnName.EndsWith("Display"))
                                {
                                    sb.Append(dr[c].ToString());
                                }
                            }
                            sb.Append("</tr>");
                        }
                        else if (j > endRow)
                        {
                            break;
                        }
                        j += 1;
                    }

                    if (grandTotal == true)
                    {
                        sb.Append("<tr class='vu-total-row'>");
                        sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");
                        // A second label cell sits under the x2 column, so the total cells line up
                        // with the y1 groups.
                        sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");

                        foreach (DataRow dr1 in drY1.Rows)
                        {
                            y1Value = dr1[y1BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y1Value))
                            {
                                y1Value = "(unknown)";
                            }

                            // drColumns holds the rows of this y1 value across all (x1, x2) pairs.
                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1}", y1BinFieldName, this.GetSelectFilterClause(y1Value)));

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                {
                                    // An empty selection gives 0 without calling GetGrandValue.
                                    if (drColumns.Count() > 0)
                                    {
                                        value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drColumns);
                                    }
                                    else
                                    {
                                        value = 0;
                                    }

                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, y1Value));
                                }
                                else
                                {
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                }

                                i += 1;
                            }
                        }

                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                        {
                            if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // The last block aggregates each measure over every source row.
                                value = GetGrandValue(m.AggregateFunction, fieldValue, drp.Select());

                                sb.AppendFormat("<td class='vu-grand-cell'>{0}</td>", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value));
                            }
                            else
                            {
                                sb.Append("<td class='vu-grand-cell'>&ndash;</td>");
                            }
                        }
                        sb.Append("</tr>");
                    }

                    sb.Append("</table>");
                    sb.Append("</div>");

                    // The paging block counts the full cross product.
                    sb.Append(GetPagingDisplay(vu, vuId, pageSize, pageNumber, totalRows));
                }

                    // one row dimension and two column dimensions ...
                else if ((vu.XAxisList.Count == 1) && (vu.YAxisList.Count == 2))
                {
                    // One row dimension and two column dimensions. There is one rebuilt row per
                    // distinct x1 value, with column groups per y1 value each split into y2
                    // sub-groups of measures. An optional grand block per y2 value sits on the
                    // right, and a column-total row at the bottom.
                    DTO_VisualUnitDetail x1 = vu.XAxisList[0];
                    DTO_VisualUnitDetail y1 = vu.YAxisList[0];
                    DTO_VisualUnitDetail y2 = vu.YAxisList[1];

                    string x1BinFieldName = GetBinnedFieldName(x1);
                    string y1BinFieldName = GetBinnedFieldName(y1);
                    string y2BinFieldName = GetBinnedFieldName(y2);

                    Helper.HLDataType x1DataType = x1.MetaData.DataType;

                    int totalCols = vu.MeasureList.Count;
                    int i = 1;
                    int c1 = 1;
                    int j = 1;
                    double value = 0;
                    string cellId = string.Empty;
                    bool found = false;
                    bool found1 = false;
                    string columnName = string.Empty;

                    string x1Value = string.Empty, y1Value = string.Empty, y2Value = string.Empty;
                    string rowX1Value = string.Empty, rowY2Value = string.Empty;


                    // at this stage we know data set returned has rows ...
                    DataTable drp = null;

                    if (string.IsNullOrEmpty(clientDtoRequest.sortColumn))
                    {
                        // The default sort orders by x1, then y1, then y2. Only x1 is written back
                        // as the request's sort column.
                        drp = SortDataTable(dt, String.Format("{0} {1}, {2} {3}, {4} {5}",
                                                    x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1),
                                                    y1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y1),
                                                    y2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y2)));

                        clientDtoRequest.sortColumn = x1BinFieldName;
                        clientDtoRequest.sortOrder = GetSortOrder(Helper.SortOrderViewType.Ascending, x1);
                    }
                    else
                    {
                        drp = dt;
                    }

                    // first dimension is sorted data set ...
                    DataTable drX1 = new DataView(drp).ToTable(true, new string[1] { x1BinFieldName });
                    // Sorted copies are kept separately. The unsorted distinct tables are not used
                    // after this.
                    DataTable drX1Sorted = SortDataTable(drX1, String.Format("{0} {1}", x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1)));

                    DataTable drY1 = new DataView(drp).ToTable(true, new string[1] { y1BinFieldName });
                    // The sorted y1 list sets the order of the top-level column groups.
                    DataTable drY1Sorted = SortDataTable(drY1, String.Format("{0} {1}", y1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y1)));

                    // This checks the y1 count, but the grand-total columns are grouped by y2.
                    if (drY1Sorted.Rows.Count == 1)
                    {
                        grandTotal = false;
                    }

                    DataTable drY2 = new DataView(drp).ToTable(true, new string[1] { y2BinFieldName });
                    // The sorted y2 list sets the order of the sub-groups within each y1 group and
                    // the order of the grand blocks.
                    DataTable drY2Sorted = SortDataTable(drY2, String.Format("{0} {1}", y2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y2)));

                    // grand values for each column value pair ...
                    foreach (DataRow dr1 in drY1Sorted.Rows)
                    {
                        // Column bases are computed for every (y1, y2) pair of distinct values,
                        // including pairs without source rows.
                        string y1ColumnValue = dr1[y1BinFieldName].ToString();

                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            string y2ColumnValue = dr2[y2BinFieldName].ToString();

                            // The selection holds the rows of both values of the pair. For a pair
                            // without rows, GetGrandValue receives an empty array.
                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1} AND [{2}] {3}", y1BinFieldName, this.GetSelectFilterClause(y1ColumnValue), y2BinFieldName, this.GetSelectFilterClause(y2ColumnValue)));

                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                // Keys combine the raw y1 and y2 texts with the measure's metadata
                                // id and aggregate function.
                                grandValuesForColumns.Add(string.Format("{0}_{1}_{2}_{3}", y1ColumnValue, y2ColumnValue, m.MetaDataId, m.AggregateFunction), GetGrandValue(m.AggregateFunction, fieldValue, drColumns));
                            }
                        }
                    }

                    // The grand-total columns are one block per y2 value, across all y1. Their
                    // Distinct_Count percentage bases are keyed
                    // "{y2}_{MetaDataId}_{AggregateFunctionName}".
                    if (grandTotal == true)
                    {
                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            string y2ColumnValue = dr2[y2BinFieldName].ToString();

                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1}", y2BinFieldName, this.GetSelectFilterClause(y2ColumnValue)));

                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction == Helper.HLAggregateFunction.Distinct_Count)
                                {
                                    string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                    grandValues.Add(string.Format("{0}_{1}_{2}", y2ColumnValue, m.MetaDataId, m.AggregateFunctionName), GetGrandValue(m.AggregateFunction, fieldValue, drColumns));
                                }
                            }
                        }
                    }

                    // One row is rendered per distinct x1 value, so paging counts x1 values.
                    totalRows = drX1Sorted.Rows.Count;
                    totalPages = (int)Math.Ceiling((double)totalRows / (double)pageSize);

                    startRow = ((pageSize * pageNumber) - pageSize) + 1;
                    endRow = pageSize * pageNumber > totalRows ? totalRows : (pageSize * pageNumber);

                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table'>", vuId);

                    string tdFvalue = string.Empty;

                    // column values as row headers
                    sb.Append("<tr class='vu-header-row'>");
                    // The header spans three rows: y1 values, y2 values, then measure names.
                    sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-fixed-cell vu-mark-cell vu-sort-cell' rowspan='3'>{2}</td>", vuId, c1, GetSortedColumnForDisplay(vuId, true, x1BinFieldName, x1BinFieldName, clientDtoRequest));

                    // The x1 sort entry gets cell id "1", matching its header id "tds_{vuId}_1".
                    ClientDto.SortColDP scdp = new ClientDto.SortColDP();
                    scdp.cellId = c1.ToString();
                    scdp.sortColName = x1BinFieldName;
                    clientDtoResponse.sortColumnList.Add(scdp);

                    c1 += 1;
                    foreach (DataRow dr in drY1Sorted.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        // Each y1 header spans all of its y2 sub-groups: the distinct y2 count ×
                        // the measure count, in columns.
                        sb.AppendFormat("<td class='vu-dim-val-cell vu-grp-cell vu-mark-cell' colspan='{0}'>{1}</td>", drY2Sorted.Rows.Count * totalCols,
                                        GetFormattedDimensionDataPoint(y1, dr.Table.Columns[y1BinFieldName], y1Value));
                    }

                    if (grandTotal)
                    {
                        // The grand group header is as wide as one y1 group.
                        sb.AppendFormat("<td class='vu-grand-cell vu-grp-cell' colspan='{0}'>{1}</td>", drY2Sorted.Rows.Count * totalCols, "Grand Totals, etc.");
                    }

                    sb.Append("</tr>");

                    // show column names ...
                    sb.Append("<tr class='vu-header-row'>");
                    foreach (DataRow dr in drY1Sorted.Rows)
                    {
                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();
                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }
                            // Second header row: every y1 group repeats each y2 value, each
                            // spanning one column per measure.
                            sb.AppendFormat("<td class='vu-dim-val-cell vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y2, dr2.Table.Columns[y2BinFieldName], y2Value));
                        }
                    }

                    if (grandTotal)
                    {
                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();
                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }
                            // The grand block repeats the y2 values once under the grand header.
                            sb.AppendFormat("<td class='vu-dim-val-cell vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y2, dr2.Table.Columns[y2BinFieldName], y2Value));
                        }
                    }

                    sb.Append("</tr>");

                    // show column names ...
                    sb.Append("<tr class='vu-header-row'>");
                    foreach (DataRow dr in drY1Sorted.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();
                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();
                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                // The sort names for cells are
                                // "{validY1}__{validY2}__{Agg}__{Field}", the name of the rebuilt
                                // column for that cell.
                                tdFvalue = string.Format("{0}__{1}__{2}__{3}", GetValidColumnName(y1Value), GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                ClientDto.SortColDP scdp1 = new ClientDto.SortColDP();
                                scdp1.cellId = c1.ToString();
                                scdp1.sortColName = tdFvalue;
                                clientDtoResponse.sortColumnList.Add(scdp1);

                                // The measure header sort ids continue from 2 through every (y1,
                                // y2) block.
                                sb.AppendFormat("<td id='tds_{0}_{1}' class='vu-sort-cell {2}'>{3}</td>", vuId, c1, i == totalCols ? "vu-mark-cell" : "", GetSortedColumnForDisplay(vuId, false, GetFormattedMeasureName(m), tdFvalue, clientDtoRequest));

                                c1 += 1;
                                i += 1;
                            }
                        }
                    }

                    if (grandTotal)
                    {
                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();
                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                // Grand-total columns are named
                                // "GrandTotals__{y2}__{Agg}__{Field}", so they can be sorted like
                                // data columns. They take no header cell id and do not advance c1.
                                tdFvalue = string.Format("{0}__{1}__{2}__{3}", "GrandTotals", GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                // These entries reuse the c1 value that follows the last measure
                                // header, since c1 is not advanced in this loop.
                                ClientDto.SortColDP scdp1 = new ClientDto.SortColDP();
                                scdp1.cellId = c1.ToString();
                                scdp1.sortColName = tdFvalue;
                                clientDtoResponse.sortColumnList.Add(scdp1);

                                // The measure headers in the grand block show the raw aggregate
                                // name and field name instead of GetFormattedMeasureName.
                                sb.AppendFormat("<td class='{0}'>{1} {2}</td>", i == totalCols ? "vu-mark-cell" : "", m.AggregateFunctionName, m.MetaData.FieldName);

                                i += 1;
                            }
                        }
                    }

                    sb.Append("</tr>");

                    clientDtoResponse.sortColumn = clientDtoRequest.sortColumn;
                    clientDtoResponse.sortOrder = clientDtoRequest.sortOrder;


                    // before sorting create a new table and pass on the data back to the screen ...
                    DataTable newDt = new DataTable();

                    // first column is not a measure (a dimension value for bin 1)..
                    newDt.Columns.Add(x1BinFieldName, GetColumnType(x1));
                    // The x1 typed and Display columns come first, so every row starts with the x1
                    // cell.
                    newDt.Columns.Add(String.Format("{0}__{1}", x1BinFieldName, "Display"), typeof(string));
                    // Each (y1, y2, measure) combination gets a double column and a Display
                    // column, in the same order as the headers.
                    foreach (DataRow dr in drY1Sorted.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                columnName = string.Format("{0}__{1}__{2}__{3}", GetValidColumnName(y1Value), GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                newDt.Columns.Add(columnName, typeof(double));
                                newDt.Columns.Add(string.Format("{0}__{1}", columnName, "Display"), typeof(string));
                            }
                        }
                    }

                    // this would be for the grand totals ...
                    if (grandTotal == true)
                    {
                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                // Grand block columns are named
                                // "GrandTotals__{validY2}__{Agg}__{Field}" and come after all the
                                // data columns.
                                columnName = string.Format("{0}__{1}__{2}__{3}", "GrandTotals", GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                newDt.Columns.Add(columnName, typeof(double));
                                newDt.Columns.Add(string.Format("{0}__{1}", columnName, "Display"), typeof(string));
                            }
                        }
                    }

                    // One rebuilt row is made per distinct x1 value, in ascending order.
                    foreach (DataRow dr in drX1Sorted.Rows)
                    {
                        x1Value = dr[x1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(x1Value))
                        {
                            x1Value = "(unknown)";
                        }

                        // drRows holds every source row for this x1 and only decides whether the
                        // row is filled or zero-filled.
                        DataRow[] drRows = drp.Select(String.Format("[{0}] {1}", x1BinFieldName, this.GetSelectFilterClause(x1Value)));

                        // This repeats the x1 lookup above, so x1Value is unchanged.
                        x1Value = dr[x1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(x1Value))
                        {
                            x1Value = "(unknown)";
                        }

                        DataRow drNew = newDt.NewRow();

                        // The typed x1 value is copied from the distinct row for sorting.
                        SetColumnData(x1, dr, drNew, x1BinFieldName);

                        drNew[String.Format("{0}__{1}", x1BinFieldName, "Display")] = String.Format("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>",
                                            GetFormattedDimensionDataPoint(x1, dr.Table.Columns[x1BinFieldName], x1Value));

                        // found stays false when this x1 has no source rows, which leads to the
                        // zero fill for the whole row.
                        found = false;

                        if (drRows.Count() > 0)
                        {
                            foreach (DataRow drRow in drRows)
                            {
                                rowX1Value = drRow[x1BinFieldName].ToString();

                                if (string.IsNullOrEmpty(rowX1Value))
                                {
                                    rowX1Value = "(unknown)";
                                }

                                // drRows were selected by this same x1 value, so the first row
                                // that matches ends the search. The pass then fills every (y1, y2)
                                // cell for the row.
                                if (x1Value == rowX1Value)
                                {
                                    // c1 restarts at 1 for each x1 row and runs across every (y1,
                                    // y2, measure) cell. With 2 y1 values, 3 y2 values and 2
                                    // measures, the ids go from "{vuId}_{j}_1" to "{vuId}_{j}_12".
                                    c1 = 1;
                                    foreach (DataRow dr1 in drY1Sorted.Rows)
                                    {
                                        y1Value = dr1[y1BinFieldName].ToString();

                                        if (string.IsNullOrEmpty(y1Value))
                                        {
                                            y1Value = "(unknown)";
                                        }

                                        foreach (DataRow dr2 in drY2Sorted.Rows)
                                        {
                                            y2Value = dr2[y2BinFieldName].ToString();

                                            if (string.IsNullOrEmpty(y2Value))
                                            {
                                                y2Value = "(unknown)";
                                            }

                                            // A Select runs for every (x1, y1, y2) combination, so
                                            // cost grows as x1 × y1 × y2 filters over the whole
                                            // source.
                                            DataRow[] drFound1 = drp.Select(String.Format("[{0}] {1} AND [{2}] {3} AND [{4}] {5}",
                                                        x1BinFieldName, this.GetSelectFilterClause(x1Value),
                                                        y1BinFieldName, this.GetSelectFilterClause(y1Value),
                                                        y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                                            found1 = false;

                                            // An empty selection leaves found1 false, so this (y1,
                                            // y2) block is zero-filled.
                                            if (drFound1.Count() > 0)
                                            {
                                                foreach (DataRow drR in drFound1)
                                                {
                                                    rowY2Value = drR[y2BinFieldName].ToString();

                                                    if (string.IsNullOrEmpty(rowY2Value))
                                                    {
                                                        rowY2Value = "(unknown)";
                                                    }

                                                    // The first row whose y2 matches supplies the values
                                                    // for the block.
                                                    if (y2Value == rowY2Value)
                                                    {
                                                        i = 1;
                                                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                        {
                                                            cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                                            // for drill thru purposes ...
                                                            ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                                            drillThruDP.meId = m.MetaDataId;
                                                            drillThruDP.cellId = cellId;
                                                            drillThruDP.vuDeId = m.Id;

                                                            ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                            x1DrillThruDimDP.mdId = x1.MetaDataId;
                                                            x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                                            x1DrillThruDimDP.val = x1Value;

                                                            ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                            y1DrillThruDimDP.mdId = y1.MetaDataId;
                                                            y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                                                            y1DrillThruDimDP.val = y1Value;

                                                            ClientDto.DrillThruDimDP y2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                            y2DrillThruDimDP.mdId = y2.MetaDataId;
                                                            y2DrillThruDimDP.mdBId = y2.MetaDataBin.Id;
                                                            y2DrillThruDimDP.val = y2Value;

                                                            drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                                            drillThruDP.dimDPs.Add(y1DrillThruDimDP);
                                                            drillThruDP.dimDPs.Add(y2DrillThruDimDP);

                                                            // for drill thru purposes ...
                                                            clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                                            // The value is read from the matched row by the
                                                            // space-separated measure column name.
                                                            value = Helper.ConvertToDouble(drR[string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName)].ToString());

                                                            columnName = string.Format("{0}__{1}__{2}__{3}", GetValidColumnName(y1Value), GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                                            drNew[columnName] = value;
                                                            // The percentage lookup gets the substituted y1 and
                                                            // y2 joined as "{y1}_{y2}".
                                                            drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, string.Format("{0}_{1}", y1Value, y2Value)));

                                                            c1 += 1;
                                                            i += 1;
                                                        }

                                                        found1 = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            if (found1 == false)
                                            {
                                                i = 1;
                                                // Zero-filled cells still register drill entries
                                                // with all three dimension values.
                                                value = 0;
                                                foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                {
                                                    cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                                    // for drill thru purposes ...
                                                    ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                                    drillThruDP.meId = m.MetaDataId;
                                                    drillThruDP.cellId = cellId;
                                                    drillThruDP.vuDeId = m.Id;

                                                    ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                    x1DrillThruDimDP.mdId = x1.MetaDataId;
                                                    x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                                    x1DrillThruDimDP.val = x1Value;

                                                    ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                    y1DrillThruDimDP.mdId = y1.MetaDataId;
                                                    y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                                                    y1DrillThruDimDP.val = y1Value;

                                                    ClientDto.DrillThruDimDP y2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                    y2DrillThruDimDP.mdId = y2.MetaDataId;
                                                    y2DrillThruDimDP.mdBId = y2.MetaDataBin.Id;
                                                    y2DrillThruDimDP.val = y2Value;

                                                    drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                                    drillThruDP.dimDPs.Add(y1DrillThruDimDP);
                                                    drillThruDP.dimDPs.Add(y2DrillThruDimDP);

                                                    clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                                    columnName = string.Format("{0}__{1}__{2}__{3}", GetValidColumnName(y1Value), GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                                    drNew[columnName] = value;
                                                    drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, string.Format("{0}_{1}", y1Value, y2Value)));

                                                    c1 += 1;
                                                    i += 1;
                                                }
                                            }
                                        }
                                    }

                                    // The row's grand block has one group per y2 value, written
                                    // into the "GrandTotals__{validY2}__..." columns.
                                    if (grandTotal == true)
                                    {
                                        foreach (DataRow dr2 in drY2Sorted.Rows)
                                        {
                                            y2Value = dr2[y2BinFieldName].ToString();

                                            if (string.IsNullOrEmpty(y2Value))
                                            {
                                                y2Value = "(unknown)";
                                            }

                                            // The row's grand-total block for each y2 aggregates
                                            // the rows matching x1 and y2 over all y1 values.
                                            DataRow[] drFound2 = drp.Select(String.Format("[{0}] {1} AND [{2}] {3}", x1BinFieldName, this.GetSelectFilterClause(x1Value), y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                                            // Without rows for x1 and this y2, the grand cells are
                                            // set to 0.
                                            if (drFound2.Count() > 0)
                                            {
                                                i = 1;
                                                foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                {
                                                    // The aggregate covers the rows for this x1 and y2
                                                    // across all y1 values.
                                                    value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drFound2);

                                                    columnName = string.Format("{0}__{1}__{2}__{3}", "GrandTotals", GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                                    drNew[columnName] = value;

                                                    if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                                    {
                                                        // GetPercentageValue is called with y2Value,
                                                        // matching the "{y2}_..." keys stored for this
                                                        // layout.
                                                        drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));
                                                    }
                                                    else
                                                    {
                                                        drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                                    }

                                                    i += 1;
                                                }
                                            }
                                            else
                                            {
                                                i = 1;
                                                value = 0;
                                                foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                {
                                                    columnName = string.Format("{0}__{1}__{2}__{3}", "GrandTotals", GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                                    drNew[columnName] = value;

                                                    if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                                    {
                                                        drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));
                                                    }
                                                    else
                                                    {
                                                        drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                                    }

                                                    i += 1;
                                                }
                                            }
                                        }
                                    }

                                    // The first matching row ends the search, since the whole row
                                    // has now been filled.
                                    found = true;
                                    break;
                                }
                            }
                        }

                        // Without source rows for x1, every cell is 0 and no drill entries are
                        // added.
                        if (found == false)
                        {
                            // In this path every (y1, y2) block is filled with zeros and no drill
                            // entries are added.
                            value = 0;
                            foreach (DataRow dr1 in drY1Sorted.Rows)
                            {
                                y1Value = dr1[y1BinFieldName].ToString();

                                if (string.IsNullOrEmpty(y1Value))
                                {
                                    y1Value = "(unknown)";
                                }

                                foreach (DataRow dr2 in drY2Sorted.Rows)
                                {
                                    y2Value = dr2[y2BinFieldName].ToString();

                                    if (string.IsNullOrEmpty(y2Value))
                                    {
                                        y2Value = "(unknown)";
                                    }

                                    // c1 restarts for every (y1, y2) block in this zero path.
                                    c1 = 1;
                                    i = 1;
                                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                    {
                                        cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                        columnName = string.Format("{0}__{1}__{2}__{3}", GetValidColumnName(y1Value), GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                        drNew[columnName] = value;
                                        drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));

                                        c1 += 1;
                                        i += 1;
                                    }
                                }
                            }

                            // The grand blocks are zero-filled too, or get a dash for measures
                            // without an aggregate.
                            if (grandTotal == true)
                            {
                                foreach (DataRow dr2 in drY2Sorted.Rows)
                                {
                                    y2Value = dr2[y2BinFieldName].ToString();

                                    if (string.IsNullOrEmpty(y2Value))
                                    {
                                        y2Value = "(unknown)";
                                    }

                                    i = 1;
                                    value = 0;
                                    foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                    {
                                        columnName = string.Format("{0}__{1}__{2}__{3}", "GrandTotals", GetValidColumnName(y2Value), m.AggregateFunctionName, m.MetaData.FieldName);

                                        drNew[columnName] = value;

                                        if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                        {
                                            drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));
                                        }
                                        else
                                        {
                                            drNew[String.Format("{0}__{1}", columnName, "Display")] = String.Format("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                        }

                                        i += 1;
                                    }
                                }
                            }
                        }

                        // The row is added in every case, and j advances for the next x1.
                        newDt.Rows.Add(drNew);
                        j += 1;
                    }


                    DataTable newDt1 = null;

                    // The requested sort applies only when it names a rebuilt column, which
                    // includes the GrandTotals columns when they exist.
                    if (!string.IsNullOrEmpty(clientDtoRequest.sortColumn) && newDt.Columns.Contains(clientDtoRequest.sortColumn))
                    {
                        newDt1 = SortDataTable(newDt, String.Format("[{0}] {1}", clientDtoRequest.sortColumn, clientDtoRequest.sortOrder));
                    }
                    else
                    {
                        newDt1 = newDt;
                    }

                    // j restarts to count rows in display order against the page window.
                    j = 1;
                    foreach (DataRow dr in newDt1.Rows)
                    {
                        if (j >= startRow && j <= endRow)
                        {
                            sb.Append("<tr class='vu-data-row'>");
                            foreach (DataColumn c in newDt1.Columns)
                            {
                                if (c.ColumnName.EndsWith("Display"))
                                {
                                    sb.Append(dr[c].ToString());
                                }
                            }
                            sb.Append("</tr>");
                        }
                        else if (j > endRow)
                        {
                            break;
                        }
                        j += 1;
                    }

                    // The column-total row is always written here, even when grandTotal is off.
                    sb.Append("<tr class='vu-total-row'>");
                    // The label cell sits under the x1 column.
                    sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");

                    // One total block is written per (y1, y2) pair, matching the data column
                    // order.
                    foreach (DataRow dr1 in drY1Sorted.Rows)
                    {
                        y1Value = dr1[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            // drColumns holds the rows for this (y1, y2) pair across all x1
                            // values.
                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1} AND [{2}] {3}", y1BinFieldName, this.GetSelectFilterClause(y1Value), y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                {
                                    if (drColumns.Count() > 0)
                                    {
                                        value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drColumns);
                                    }
                                    else
                                    {
                                        value = 0;
                                    }

                                    // The percentage lookup uses the "{y1}_{y2}" text, as the data
                                    // cells do.
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, string.Format("{0}_{1}", y1Value, y2Value)));
                                }
                                else
                                {
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                }

                                i += 1;
                            }
                        }
                    }

                    // When totals are on, per-y2 grand cells follow, each aggregated over every
                    // row for that y2.
                    if (grandTotal == true)
                    {
                        foreach (DataRow dr2 in drY2Sorted.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1}", y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                {
                                    value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drColumns);

                                    // The total cells use GetPercentageValue with y2Value, like
                                    // the row grand cells.
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));
                                }
                                else
                                {
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                }

                                i += 1;
                            }
                        }
                    }

                    sb.Append("</tr>");

                    sb.Append("</table>");
                    sb.Append("</div>");

                    // The paging block counts distinct x1 values.
                    sb.Append(GetPagingDisplay(vu, vuId, pageSize, pageNumber, totalRows));
                }

                    // two row dimensions and two column dimensions ...
                else if ((vu.XAxisList.Count == 2) && (vu.YAxisList.Count == 2))
                {
                    // Two row dimensions and two column dimensions: rows for the x1 × x2 cross
                    // product, columns for y1 groups split by y2, and optional per-y2 grand
                    // blocks. This layout writes rows straight into the markup without a rebuilt
                    // table. It therefore has no sort headers and no user sort, and the page
                    // window is applied while building.
                    DTO_VisualUnitDetail x1 = vu.XAxisList[0];
                    DTO_VisualUnitDetail x2 = vu.XAxisList[1];
                    DTO_VisualUnitDetail y1 = vu.YAxisList[0];
                    DTO_VisualUnitDetail y2 = vu.YAxisList[1];

                    string x1BinFieldName = GetBinnedFieldName(x1);
                    string x2BinFieldName = GetBinnedFieldName(x2);
                    string y1BinFieldName = GetBinnedFieldName(y1);
                    string y2BinFieldName = GetBinnedFieldName(y2);

                    double value = 0;
                    bool found = false;
                    bool found1 = false;

                    string x1Value = string.Empty, x2Value = string.Empty, y1Value = string.Empty, y2Value = string.Empty;
                    string rowX2Value = string.Empty, rowY2Value = string.Empty;

                    int totalCols = vu.MeasureList.Count;
                    int i = 1;
                    int j = 1;
                    int c1 = 1;
                    string cellId = string.Empty;

                    // Sorting the source by all four dimensions fixes the order of the distinct
                    // lists below, and those lists are not sorted again.
                    DataTable drp = SortDataTable(dt, String.Format("{0} {1}, {2} {3}, {4} {5}, {6} {7}",
                                    x1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x1),
                                    x2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, x2),
                                    y1BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y1),
                                    y2BinFieldName, GetSortOrder(Helper.SortOrderViewType.Ascending, y2)));


                    // distinct values of each dimension ...
                    DataTable drX1 = new DataView(drp).ToTable(true, new string[1] { x1BinFieldName });
                    // The distinct x2 values appear in the order of the sorted source.
                    DataTable drX2 = new DataView(drp).ToTable(true, new string[1] { x2BinFieldName });

                    DataTable drY1 = new DataView(drp).ToTable(true, new string[1] { y1BinFieldName });

                    // This checks the y1 count, but the grand-total columns are grouped by y2.
                    if (drY1.Rows.Count == 1)
                    {
                        grandTotal = false;
                    }

                    // The distinct y2 values follow the order of the sorted source, and every y1
                    // group repeats them.
                    DataTable drY2 = new DataView(drp).ToTable(true, new string[1] { y2BinFieldName });

                    // grand values for each column value pair ...
                    foreach (DataRow dr1 in drY1.Rows)
                    {
                        // Column bases use the raw y1 and y2 texts in both the filter and the key.
                        string y1ColumnValue = dr1[y1BinFieldName].ToString();

                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            string y2ColumnValue = dr2[y2BinFieldName].ToString();

                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1} AND [{2}] {3}", y1BinFieldName, this.GetSelectFilterClause(y1ColumnValue), y2BinFieldName, this.GetSelectFilterClause(y2ColumnValue)));

                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                grandValuesForColumns.Add(string.Format("{0}_{1}_{2}_{3}", y1ColumnValue, y2ColumnValue, m.MetaDataId, m.AggregateFunction), GetGrandValue(m.AggregateFunction, fieldValue, drColumns));
                            }
                        }
                    }

                    if (grandTotal == true)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            string y2ColumnValue = dr2[y2BinFieldName].ToString();

                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1}", y2BinFieldName, this.GetSelectFilterClause(y2ColumnValue)));

                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction == Helper.HLAggregateFunction.Distinct_Count)
                                {
                                    string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                    // For Distinct_Count measures, the per-y2 bases are keyed
                                    // "{y2}_{MetaDataId}_{AggregateFunctionName}".
                                    grandValues.Add(string.Format("{0}_{1}_{2}", y2ColumnValue, m.MetaDataId, m.AggregateFunctionName), GetGrandValue(m.AggregateFunction, fieldValue, drColumns));
                                }
                            }
                        }
                    }

                    // Paging counts the full x1 × x2 cross product. Rows outside the page window
                    // are skipped while building.
                    totalRows = drX1.Rows.Count * drX2.Rows.Count;
                    totalPages = (int)Math.Ceiling((double)totalRows / (double)pageSize);

                    startRow = ((pageSize * pageNumber) - pageSize) + 1;
                    // The window bounds are compared with j while the cross product is being
                    // built.
                    endRow = pageSize * pageNumber > totalRows ? totalRows : (pageSize * pageNumber);

                    sb.AppendFormat("<div id='vu_table_wrapper_{0}' class='vu-table-wrapper'>", vuId);
                    sb.AppendFormat("<table id='vu_table_{0}' class='vu-table'>", vuId);

                    // do the column headings first ...
                    sb.Append("<tr class='vu-header-row'>");
                    // The row-dimension headers show the bin field names as they are and register
                    // no sort entries.
                    sb.AppendFormat("<td class='vu-fixed-cell vu-mark-cell' rowspan='3'>{0}</td>", x1BinFieldName);
                    sb.AppendFormat("<td class='vu-fixed-cell vu-mark-cell' rowspan='3'>{0}</td>", x2BinFieldName);

                    foreach (DataRow dr in drY1.Rows)
                    {
                        y1Value = dr[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        // Each y1 header spans all of its y2 sub-groups: the distinct y2 count ×
                        // the measure count, in columns.
                        sb.AppendFormat("<td class='vu-dim-val-cell vu-grp-cell vu-mark-cell' colspan='{0}'>{1}</td>", drY2.Rows.Count * totalCols,
                                        GetFormattedDimensionDataPoint(y1, dr.Table.Columns[y1BinFieldName], y1Value));
                    }

                    if (grandTotal)
                    {
                        // The grand group header is as wide as one y1 group.
                        sb.AppendFormat("<td class='vu-grand-cell vu-grp-cell' colspan='{0}'>{1}</td>", drY2.Rows.Count * totalCols, "Grand Totals, etc.");
                    }

                    sb.Append("</tr>");


                    // show column values ...
                    sb.Append("<tr class='vu-header-row'>");
                    // Second header row: every y1 group repeats each y2 value.
                    foreach (DataRow dr in drY1.Rows)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            sb.AppendFormat("<td class='vu-dim-val-cell vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y2, dr2.Table.Columns[y2BinFieldName], y2Value));
                        }
                    }

                    if (grandTotal)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            sb.AppendFormat("<td class='vu-dim-val-cell  vu-mark-cell {0}' colspan='{1}'>{2}</td>", totalCols > 1 ? "vu-grp-cell" : "", totalCols, GetFormattedDimensionDataPoint(y2, dr2.Table.Columns[y2BinFieldName], y2Value));
                        }
                    }

                    sb.Append("</tr>");


                    // show column names ...
                    sb.Append("<tr class='vu-header-row'>");
                    // Third header row: measure names for every (y1, y2) block.
                    foreach (DataRow dr in drY1.Rows)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                sb.AppendFormat("<td class='{0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureName(m));
                                i += 1;
                            }
                        }
                    }

                    // The grand block gets measure names for each y2 value.
                    if (grandTotal)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                sb.AppendFormat("<td class='{0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureName(m));
                                i += 1;
                            }
                        }
                    }
                    sb.Append("</tr>");

                    // j numbers (x1, x2) pairs across the whole cross product, and only pairs
                    // inside the page window become rows.
                    j = 1;
                    c1 = 1;
                    value = 0;
                    found = false;
                    found1 = false;

                    foreach (DataRow dr in drX1.Rows)
                    {
                        x1Value = dr[x1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(x1Value))
                        {
                            x1Value = "(unknown)";
                        }

                        // drRows is selected for every x1, including those whose pairs all fall
                        // before the page window.
                        DataRow[] drRows = drp.Select(String.Format("[{0}] {1}", x1BinFieldName, this.GetSelectFilterClause(x1Value)));

                        foreach (DataRow dr2 in drX2.Rows)
                        {
                            // Only pairs inside the page window are rendered. j still counts every
                            // pair, so cell ids carry the pair's position in the unsorted cross
                            // product.
                            if (j >= startRow && j <= endRow)
                            {
                                // Each rendered row opens with the two dimension value cells.
                                x2Value = dr2[x2BinFieldName].ToString();

                                if (string.IsNullOrEmpty(x2Value))
                                {
                                    x2Value = "(unknown)";
                                }

                                sb.Append("<tr class='vu-data-row'>");
                                sb.AppendFormat("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>", GetFormattedDimensionDataPoint(x1, dr.Table.Columns[x1BinFieldName], x1Value));
                                sb.AppendFormat("<td class='vu-fixed-cell vu-mark-cell'>{0}</td>", GetFormattedDimensionDataPoint(x2, dr2.Table.Columns[x2BinFieldName], x2Value));

                                found = false;

                                // With no rows for this x1, found stays false and the row is
                                // zero-filled.
                                if (drRows.Count() > 0)
                                {
                                    foreach (DataRow dr3 in drRows)
                                    {
                                        rowX2Value = dr3[x2BinFieldName].ToString();

                                        if (string.IsNullOrEmpty(rowX2Value))
                                        {
                                            rowX2Value = "(unknown)";
                                        }

                                        // The first row whose x2 matches starts the search over
                                        // all (y1, y2) blocks for this pair.
                                        if (x2Value == rowX2Value)
                                        {
                                            // c1 restarts at 1 for each rendered row and runs
                                            // across all blocks.
                                            c1 = 1;
                                            foreach (DataRow dr4 in drY1.Rows)
                                            {
                                                y1Value = dr4[y1BinFieldName].ToString();

                                                if (string.IsNullOrEmpty(y1Value))
                                                {
                                                    y1Value = "(unknown)";
                                                }

                                                foreach (DataRow dr5 in drY2.Rows)
                                                {
                                                    y2Value = dr5[y2BinFieldName].ToString();

                                                    if (string.IsNullOrEmpty(y2Value))
                                                    {
                                                        y2Value = "(unknown)";
                                                    }

                                                    // A Select on all four dimensions runs for every
                                                    // (y1, y2) combination of each shown row.
                                                    DataRow[] drFindRows = drp.Select(String.Format("[{0}] {1} AND [{2}] {3} AND [{4}] {5} AND [{6}] {7}",
                                                                        x1BinFieldName, this.GetSelectFilterClause(x1Value),
                                                                        x2BinFieldName, this.GetSelectFilterClause(rowX2Value),
                                                                        y1BinFieldName, this.GetSelectFilterClause(y1Value),
                                                                        y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                                                    // found1 records whether the (y1, y2) block has a
                                                    // matching row.
                                                    found1 = false;

                                                    if (drFindRows.Count() > 0)
                                                    {
                                                        foreach (DataRow drR in drFindRows)
                                                        {
                                                            rowY2Value = drR[y2BinFieldName].ToString();

                                                            if (string.IsNullOrEmpty(rowY2Value))
                                                            {
                                                                rowY2Value = "(unknown)";
                                                            }

                                                            // The first row whose y2 matches supplies every
                                                            // measure of the block.
                                                            if (y2Value == rowY2Value)
                                                            {
                                                                i = 1;
                                                                foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                                {
                                                                    // The cell id carries the pair number j and the
                                                                    // running column c1.
                                                                    cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                                                    // for drill thru purposes ...
                                                                    ClientDto.DrillThruDP drillThruDP = new ClientDto.DrillThruDP();
                                                                    drillThruDP.meId = m.MetaDataId;
                                                                    drillThruDP.cellId = cellId;
                                                                    drillThruDP.vuDeId = m.Id;

                                                                    ClientDto.DrillThruDimDP x1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                                    x1DrillThruDimDP.mdId = x1.MetaDataId;
                                                                    x1DrillThruDimDP.mdBId = x1.MetaDataBin.Id;
                                                                    x1DrillThruDimDP.val = x1Value;

                                                                    ClientDto.DrillThruDimDP x2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                                    x2DrillThruDimDP.mdId = x2.MetaDataId;
                                                                    x2DrillThruDimDP.mdBId = x2.MetaDataBin.Id;
                                                                    x2DrillThruDimDP.val = x2Value;

                                                                    ClientDto.DrillThruDimDP y1DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                                    y1DrillThruDimDP.mdId = y1.MetaDataId;
                                                                    y1DrillThruDimDP.mdBId = y1.MetaDataBin.Id;
                                                                    y1DrillThruDimDP.val = y1Value;

                                                                    ClientDto.DrillThruDimDP y2DrillThruDimDP = new ClientDto.DrillThruDimDP();
                                                                    y2DrillThruDimDP.mdId = y2.MetaDataId;
                                                                    y2DrillThruDimDP.mdBId = y2.MetaDataBin.Id;
                                                                    y2DrillThruDimDP.val = y2Value;

                                                                    drillThruDP.dimDPs.Add(x1DrillThruDimDP);
                                                                    drillThruDP.dimDPs.Add(x2DrillThruDimDP);
                                                                    drillThruDP.dimDPs.Add(y1DrillThruDimDP);
                                                                    drillThruDP.dimDPs.Add(y2DrillThruDimDP);

                                                                    // for drill thru purposes ...
                                                                    clientDtoResponse.drillThruDPList.Add(drillThruDP);

                                                                    // The value is read from the matched row by the
                                                                    // space-separated measure column name.
                                                                    value = Helper.ConvertToDouble(drR[string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName)].ToString());

                                                                    // The percentage lookup uses "{y1}_{y2}", as in the
                                                                    // layout with one row dimension.
                                                                    sb.AppendFormat("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, string.Format("{0}_{1}", y1Value, y2Value)));

                                                                    c1 += 1;
                                                                    i += 1;
                                                                }

                                                                found1 = true;
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    if (found1 == false)
                                                    {
                                                        i = 1;
                                                        value = 0;
                                                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                        {
                                                            cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                                            // Zero cells in this path register no drill-through
                                                            // entry.
                                                            sb.AppendFormat("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, string.Format("{0}_{1}", y1Value, y2Value)));

                                                            c1 += 1;
                                                            i += 1;
                                                        }
                                                    }
                                                }
                                            }

                                            // These are the per-row grand-total cells, one block
                                            // per y2 across all y1, aggregated over the rows for
                                            // x1, x2 and y2.
                                            if (grandTotal == true)
                                            {
                                                foreach (DataRow dr5 in drY2.Rows)
                                                {
                                                    y2Value = dr5[y2BinFieldName].ToString();

                                                    if (string.IsNullOrEmpty(y2Value))
                                                    {
                                                        y2Value = "(unknown)";
                                                    }

                                                    // The aggregate for the row's grand cell covers the
                                                    // rows for x1, x2 and y2 across all y1 values.
                                                    DataRow[] drFound2 = drp.Select(String.Format("[{0}] {1} AND [{2}] {3} AND [{4}] {5}",
                                                                        x1BinFieldName, this.GetSelectFilterClause(x1Value),
                                                                        x2BinFieldName, this.GetSelectFilterClause(rowX2Value),
                                                                        y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                                                    // Without such rows, the grand cells show 0, or a
                                                    // dash for measures without an aggregate.
                                                    if (drFound2.Count() > 0)
                                                    {
                                                        i = 1;
                                                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                        {
                                                            if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                                            {
                                                                string fieldValue = string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName);

                                                                value = GetGrandValue(m.AggregateFunction, fieldValue, drFound2);

                                                                // GetPercentageValue is called with y2Value for
                                                                // these grand cells.
                                                                sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));
                                                            }
                                                            else
                                                            {
                                                                sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                                            }

                                                            i += 1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        i = 1;
                                                        value = 0;
                                                        foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                                        {
                                                            if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                                            {
                                                                sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));
                                                            }
                                                            else
                                                            {
                                                                sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                                            }

                                                            i += 1;
                                                        }
                                                    }
                                                }
                                            }

                                            found = true;
                                            break;
                                        }
                                    }
                                }

                                // Without a source row for this (x1, x2) pair, every cell shows 0
                                // with no drill-through entries.
                                if (found == false)
                                {
                                    // Every (y1, y2) block of a pair without data gets zero cells.
                                    foreach (DataRow dr4 in drY1.Rows)
                                    {
                                        foreach (DataRow dr5 in drY2.Rows)
                                        {
                                            y2Value = dr5[y2BinFieldName].ToString();

                                            if (string.IsNullOrEmpty(y2Value))
                                            {
                                                y2Value = "(unknown)";
                                            }

                                            // c1 restarts for every (y1, y2) block in this zero
                                            // path.
                                            c1 = 1;
                                            i = 1;
                                            value = 0;
                                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                            {
                                                cellId = String.Format("{0}_{1}_{2}", vuId, j, c1);

                                                sb.AppendFormat("<td id='td_{0}' class='vu-drill-cell {1}'>{2}</td>", cellId, i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));

                                                c1 += 1;
                                                i += 1;
                                            }
                                        }
                                    }

                                    // The grand blocks of a pair without data show 0, or a dash.
                                    if (grandTotal == true)
                                    {
                                        foreach (DataRow dr5 in drY2.Rows)
                                        {
                                            y2Value = dr5[y2BinFieldName].ToString();

                                            if (string.IsNullOrEmpty(y2Value))
                                            {
                                                y2Value = "(unknown)";
                                            }

                                            i = 1;
                                            value = 0;
                                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                                            {
                                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                                {
                                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValue(grandValues, m, value, y2Value));
                                                }
                                                else
                                                {
                                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                                }

                                                i += 1;
                                            }
                                        }
                                    }
                                }

                                // The row closes after its data blocks and any grand blocks.
                                sb.Append("</tr>");
                            }
                            else if (j > endRow)
                            {
                                // Once j passes endRow, the x2 loop stops. The outer x1 loop keeps
                                // going, but each later x1 breaks on its first pair after its
                                // Select has already run.
                                break;
                            }
                            // j is only advanced for pairs that do not break, so it counts pairs
                            // up to the end of the window.
                            j += 1;
                        }
                    }

                    // The column-total row is always written here, even when grandTotal is off.
                    sb.Append("<tr class='vu-total-row'>");
                    sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");
                    // A second label cell sits under the x2 column, so the total cells line up
                    // with the column blocks.
                    sb.AppendFormat("<td class='vu-fixed-cell vu-grand-cell vu-mark-cell'>{0}</td>", "Grand Totals, etc.");

                    foreach (DataRow dr1 in drY1.Rows)
                    {
                        y1Value = dr1[y1BinFieldName].ToString();

                        if (string.IsNullOrEmpty(y1Value))
                        {
                            y1Value = "(unknown)";
                        }

                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            // drColumns holds the rows of this (y1, y2) pair across all row pairs.
                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1} AND [{2}] {3}", y1BinFieldName, this.GetSelectFilterClause(y1Value), y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                {
                                    if (drColumns.Count() > 0)
                                    {
                                        value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drColumns);
                                    }
                                    else
                                    {
                                        value = 0;
                                    }

                                    // Each column-total cell adds the per-pair percentage lookup,
                                    // as the data cells do.
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValuesForColumns, m, value, string.Format("{0}_{1}", y1Value, y2Value)));
                                }
                                else
                                {
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                }

                                i += 1;
                            }
                        }
                    }

                    if (grandTotal == true)
                    {
                        foreach (DataRow dr2 in drY2.Rows)
                        {
                            y2Value = dr2[y2BinFieldName].ToString();

                            if (string.IsNullOrEmpty(y2Value))
                            {
                                y2Value = "(unknown)";
                            }

                            // drColumns holds every row for this y2 value.
                            DataRow[] drColumns = drp.Select(String.Format("[{0}] {1}", y2BinFieldName, this.GetSelectFilterClause(y2Value)));

                            i = 1;
                            foreach (DTO_VisualUnitDetail m in vu.MeasureList)
                            {
                                if (m.AggregateFunction != Helper.HLAggregateFunction.None)
                                {
                                    value = GetGrandValue(m.AggregateFunction, string.Format("{0} {1}", m.AggregateFunctionName, m.MetaData.FieldName), drColumns);

                                    // These Distinct_Count bases are looked up through
                                    // GetPercentageValueColumns with the "{y2}_..." keys from
                                    // grandValues, while the row-level total cells use
                                    // GetPercentageValue.
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>{1}</td>", i == totalCols ? "vu-mark-cell" : "", GetFormattedMeasureDataPoint(m.MetaData.DataType, value) + GetPercentageValueColumns(grandValues, m, value, y2Value));
                                }
                                else
                                {
                                    sb.AppendFormat("<td class='vu-grand-cell {0}'>&ndash;</td>", i == totalCols ? "vu-mark-cell" : "");
                                }

                                i += 1;
                            }
                        }
                    }

                    sb.Append("</tr>");

                    sb.Append("</table>");
                    sb.Append("</div>");

                    // The paging block counts the full cross product.
                    sb.Append(GetPagingDisplay(vu, vuId, pageSize, pageNumber, totalRows));
                }

            }
            else
            {
                // This shows when the count from Helper.GetDataSetRowCount is 0 or less. Both page
                // counts then stay 0.
                sb.Append("<div class='vu-no-data-found'>No data found.</div>");
            }

            // The markup and the page counts are returned together. The drill-through and sort
            // lists were already written into clientDtoResponse along the way.
            output.DataDisplayAsHtml = sb.ToString();
            output.TotalPages = totalPages;
            output.TotalRows = totalRows;

            return output;

        }


        #endregion
    }

}
