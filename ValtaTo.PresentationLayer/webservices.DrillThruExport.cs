/*
 * Serves drill-through requests from the browser. Each web method copies the client DTO into a
 * service request, calls ServiceClient, and returns the client response DTO serialized with
 * JsonConvert, so the caller gets JSON even when an exception is passed to ErrorHandler.
 * DrillThruVisualUnitWithId turns one page of the rows behind a clicked cell into HTML fragments:
 * a data table with a paging bar, a summary of the cell, and for admin users a drill-through set
 * picker. ExportVUDrillThruData and ExportVUData write a page of rows to a CSV file under
 * app/export and return its URL. The two drill-through methods build the same filter list from the
 * cell's dimension points, use the same 1-based paging arithmetic, and leave out the PatientKey
 * and FillerOrderKey columns, which only feed the patient lookup links. GetColumnType and
 * SetColumnData share one rule about which binned date fields keep a DateTime value.
 */
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;

namespace ValtaTo.PresentationLayer
{
    public partial class webservices : System.Web.Services.WebService
    {
        /// <summary>
        /// Returns JSON for the drill-through view of one cell: rowCount, three HTML fragments and
        /// permission flags. If the service status is not Success or anything throws, the fragments
        /// stay unset and statusCode keeps the value the response object was constructed with.
        /// </summary>
        [WebMethod]
        public string DrillThruVisualUnitWithId(ClientDtoRequestObject.DrillThruVisualUnitWithId clientDtoRequest)
        {
            ClientDtoResponseObject.DrillThruVisualUnitWithId clientDtoResponse = new ClientDtoResponseObject.DrillThruVisualUnitWithId();

            try
            {
                // A vuTempId of -1 means there is no temporary copy. Any other value replaces vuId
                // in every service call, but element ids in the returned HTML always use vuId.
                int vuId = clientDtoRequest.vuId;
                int vuTempId = clientDtoRequest.vuTempId;

                // A new ServiceClient is created for each call; its SignedInUserContext supplies
                // the user id and user type used further down.
                ServiceClient serviceClient = new ServiceClient();
                Request_DrillThruVisualUnitWithId serviceRequest = new Request_DrillThruVisualUnitWithId();
                serviceRequest.VisualUnitId = vuTempId != -1 ? vuTempId : vuId;
                serviceRequest.MeasureId = clientDtoRequest.drillThruDP.meId;
                serviceRequest.DrillThruValues = new List<DTO_VisualUnitDrillThruValue>();
                serviceRequest.DrillThruSetId = clientDtoRequest.drillThruSetId;
                // Paging is also applied locally further down by counting the rows of the returned
                // data set from 1, so the service values and the local rowStart and rowEnd come
                // from the same request fields.
                serviceRequest.PageSize = clientDtoRequest.pageSize;
                serviceRequest.PageNumber = clientDtoRequest.pageNumber;
                // False selects the on-screen drill; the export method sends true for the same
                // query.
                serviceRequest.DrillThruForExport = false;

                // Each dimension point of the clicked cell becomes one filter value: mdId picks
                // the metadata field, mdBId its bin and val the value to match. An empty dimDPs
                // list sends an empty filter list.
                foreach (ClientDto.DrillThruDimDP drillThruDimensionDataPoint in clientDtoRequest.drillThruDP.dimDPs)
                {
                    DTO_VisualUnitDrillThruValue dtoForValue = new DTO_VisualUnitDrillThruValue();
                    dtoForValue.MetaDataId = drillThruDimensionDataPoint.mdId;
                    dtoForValue.MetaDataBinId = drillThruDimensionDataPoint.mdBId;
                    dtoForValue.FilterValue = drillThruDimensionDataPoint.val;

                    serviceRequest.DrillThruValues.Add(dtoForValue);
                }

                Response_DrillThruVisualUnitWithId response = serviceClient.DrillThruVisualUnitWithId(serviceRequest);

                // Output is built only on a Success status; otherwise control falls through to
                // return the default response.
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    DataSet dataSet = response.DrillThruData;
                    List<DTO_MetaData> drillThruMetaDataFields = response.DrillThruMetaDataFields;

                    Helper.UserType userType = Helper.UserType.None;

                    // The signed-in user's own record is fetched by passing its id as OtherUserId,
                    // because the table and the response flags need AllowPatientLookup and
                    // AllowDataExport from it.
                    Request_GetUserData serviceRequestGetUserData = new Request_GetUserData();
                    serviceRequestGetUserData.OtherUserId = serviceClient.SignedInUserContext.SignedInUserId;
                    Response_GetUserData serviceResponseGetUserData = serviceClient.GetUser(serviceRequestGetUserData);
                    // The role is read from the signed-in context rather than from the fetched
                    // record; it decides both the set drop-down and allowAssignDrillView.
                    userType = serviceClient.SignedInUserContext.SignedInUserType;

                    // TotalRows is read from the service response rather than counted from the
                    // data set. It drives the paging labels, the no-data branch and rowCount.
                    int totalRows = response.TotalRows;
                    int rowLimitPerPage = clientDtoRequest.pageSize;
                    int currentPageNumber = clientDtoRequest.pageNumber;

                    // Three separate fragments hold the table with its paging bar, the cell
                    // summary and the set picker; each stays an empty string when its branch is
                    // not taken.
                    StringBuilder stringBuilderTable = new StringBuilder();
                    StringBuilder stringBuilderDrillThruInfo = new StringBuilder();
                    StringBuilder stringBuilderDrillThruDisplayDropDown = new StringBuilder();

                    if (totalRows > 0)
                    {
                        // Worked example for 60 rows, pageSize 25 and page 3: totalPages is 3,
                        // rowStart is 25*3-25+1 = 51, and rowEnd is min(75, 60) = 60. Rows 51 to
                        // 60 are rendered, as 1-based positions.
                        int totalPages = (int)Math.Ceiling((double)totalRows / (double)rowLimitPerPage);
                        int rowStart = (rowLimitPerPage * currentPageNumber) - rowLimitPerPage + 1;
                        int rowEnd = rowLimitPerPage * currentPageNumber > totalRows ? totalRows : rowLimitPerPage * currentPageNumber; ;

                        DTO_VisualUnit dtoVU = null;
                        Request_GetVisualUnit serviceRequestGetVisualUnit = new Request_GetVisualUnit();
                        serviceRequestGetVisualUnit.VisualUnitId = vuTempId != -1 ? vuTempId : vuId;
                        // The visual unit definition supplies field names for the info strip and,
                        // for admins, the selected measure's saved drill-through set. If this call
                        // fails, dtoVU stays null and the info strip stays empty.
                        Response_GetVisualUnit serviceResponseGetVisualUnit = serviceClient.GetVisualUnit(serviceRequestGetVisualUnit);
                        if (serviceResponseGetVisualUnit.Status.OperationStatus == MessageStatus.StatusType.Success)
                        {
                            dtoVU = serviceResponseGetVisualUnit.VisualUnit;

                            // Only the first selected measure is described, as its aggregate
                            // function followed by its HTML-encoded field name. cellValue is shown
                            // as the client sent it, HTML-encoded.
                            IEnumerable<DTO_VisualUnitDetail> dtoVUDetails = dtoVU.MeasureList.Where(i => i.IsSelected);
                            if (!Helper.IsNullOrEmpty(dtoVUDetails))
                            {
                                stringBuilderDrillThruInfo.AppendFormat("<span class='label'>Value</span>: <span class='value'>{0}</span>", Helper.Encode(clientDtoRequest.cellValue, Helper.EncodeType.HTMLEncode));
                                stringBuilderDrillThruInfo.AppendFormat("<span class='label'>Measure</span>: <span class='value'>{0} {1}</span>", dtoVUDetails.First().AggregateFunction.ToString(), Helper.Encode(dtoVUDetails.First().MetaData.FieldName, Helper.EncodeType.HTMLEncode));
                            }

                            // Each dimension point is labelled with the field name of the X-axis
                            // detail that has the same metadata id, falling back to the Y axis. A
                            // point found on neither axis adds nothing to the strip.
                            foreach (ClientDto.DrillThruDimDP drillThruDimensionDataPoint in clientDtoRequest.drillThruDP.dimDPs)
                            {
                                IEnumerable<DTO_VisualUnitDetail> dtoVUDetailsForXAxis = dtoVU.XAxisList.Where(i => i.MetaDataId == drillThruDimensionDataPoint.mdId);
                                if (!Helper.IsNullOrEmpty(dtoVUDetailsForXAxis))
                                {
                                    stringBuilderDrillThruInfo.AppendFormat("<span class='label'>{0}</span>: <span class='value'>{1}</span>", Helper.Encode(dtoVUDetailsForXAxis.First().MetaData.FieldName, Helper.EncodeType.HTMLEncode), Helper.Encode(drillThruDimensionDataPoint.val, Helper.EncodeType.HTMLEncode));
                                }
                                else
                                {
                                    IEnumerable<DTO_VisualUnitDetail> dtoVUDetailsForYAxis = dtoVU.YAxisList.Where(i => i.MetaDataId == drillThruDimensionDataPoint.mdId);
                                    if (!Helper.IsNullOrEmpty(dtoVUDetailsForYAxis))
                                    {
                                        stringBuilderDrillThruInfo.AppendFormat("<span class='label'>{0}</span>: <span class='value'>{1}</span>", Helper.Encode(dtoVUDetailsForYAxis.First().MetaData.FieldName, Helper.EncodeType.HTMLEncode), Helper.Encode(drillThruDimensionDataPoint.val, Helper.EncodeType.HTMLEncode));
                                    }
                                }
                            }
                        }

                        // Patient links are offered only when the PatientLookup app setting is
                        // exactly "Yes". The == comparison is case-sensitive, so a failed lookup
                        // or any other value, including a different casing, leaves the links off.
                        bool isPatientLookupEnabled = false;
                        Request_GetAppSetting serviceRequestGetAppSettingPatientLookup = new Request_GetAppSetting();
                        serviceRequestGetAppSettingPatientLookup.Name = "PatientLookup";
                        Response_GetAppSetting serviceResponseGetAppSettingPatientLookup = serviceClient.GetAppSetting(serviceRequestGetAppSettingPatientLookup);
                        if (serviceResponseGetAppSettingPatientLookup.Status.OperationStatus == MessageStatus.StatusType.Success)
                        {
                            isPatientLookupEnabled = serviceResponseGetAppSettingPatientLookup.Value == "Yes" ? true : false;
                        }

                        // Build drill thru data table
                        stringBuilderTable.AppendFormat("<div id='vu_table_drill_wrapper_{0}' class='vu-table-drill-wrapper'>", vuId);
                        // Both the wrapper id and the table id use vuId, never vuTempId. These
                        // match the ids that the paging and set-change script calls receive.
                        stringBuilderTable.AppendFormat("<table id='vu_table_drill_{0}' class='vu-table-drill'>", vuId);

                        // Column names
                        int columnIndex = 0;
                        // In the header, a column whose name matches a drill-through metadata
                        // field gets its label from GetFormattedDrillColName. The match uses
                        // string.Compare, which is case-sensitive and culture-sensitive. Any other
                        // column shows its raw name, HTML-encoded.
                        stringBuilderTable.Append("<tr class='vu-table-drill-header'>");
                        foreach (DataColumn column in Helper.GetDataSetColumns(dataSet))
                        {
                            IEnumerable<DTO_MetaData> dtoMetaData = drillThruMetaDataFields.Where(m => string.Compare(m.FieldName, column.ColumnName) == 0);
                            if (!Helper.IsNullOrEmpty(dtoMetaData))
                            {
                                stringBuilderTable.AppendFormat("<td class='left'>{0}</td>", GetFormattedDrillColName(dtoMetaData.First().DataType, column));
                            }
                            else
                            {
                                // PatientKey and FillerOrderKey get no header cell. The row loop
                                // also writes no cell for them under the same condition (not a
                                // metadata field), so header and data columns stay aligned.
                                if (column.ColumnName.Equals("PatientKey") || column.ColumnName.Equals("FillerOrderKey"))
                                {
                                    continue;
                                }
                                stringBuilderTable.AppendFormat("<td class='left'>{0}</td>", Helper.Encode(column.ColumnName, Helper.EncodeType.HTMLEncode));
                            }
                            columnIndex++;
                        }
                        stringBuilderTable.Append("</tr>");

                        // Column values
                        int i = 1;
                        // The flag is reset for every column so that a link written for MRN or
                        // Accession Number stops the plain cell from also being written for that
                        // column.
                        bool displayedHyperLinkForPatientOrAccession = false;
                        // Rows are counted from 1 through the whole data set. Only positions
                        // rowStart to rowEnd are rendered, and the loop stops at the first row
                        // past rowEnd. For page 0, rowEnd is 0 and the first row already ends the
                        // loop, which leaves the table with only its header.
                        foreach (DataRow row in Helper.GetDataSetRows(dataSet))
                        {
                            if (i >= rowStart && i <= rowEnd)
                            {
                                stringBuilderTable.AppendFormat("<tr class='vu-table-drill-row'>");

                                columnIndex = 0;
                                foreach (DataColumn column in Helper.GetDataSetColumns(dataSet))
                                {
                                    displayedHyperLinkForPatientOrAccession = false;

                                    // The same metadata match as the header decides how each cell
                                    // is rendered, so a column gets the same treatment in the
                                    // header and in the rows.
                                    IEnumerable<DTO_MetaData> dtoMetaData = drillThruMetaDataFields.Where(m => string.Compare(m.FieldName, column.ColumnName) == 0);
                                    if (!Helper.IsNullOrEmpty(dtoMetaData))
                                    {
                                        // Metadata columns take their alignment class and cell
                                        // text from GetFormattedDrillColAlignment and
                                        // GetFormattedDrillDataPoint. The cell is read through
                                        // ToString, so a DBNull arrives as an empty string.
                                        stringBuilderTable.AppendFormat("<td class='{0}'>{1}</td>", GetFormattedDrillColAlignment(dtoMetaData.First().DataType, column), GetFormattedDrillDataPoint(dtoMetaData.First().DataType, column, row[column.ColumnName].ToString(), false));
                                    }
                                    else
                                    {
                                        // This is passed to the client script as 1 or 0, telling
                                        // the dialog whether this user may look up patients.
                                        // Whether the link appears depends only on the app
                                        // setting.
                                        int allowPatientLookup = serviceResponseGetUserData.UserObject.AllowPatientLookup ? 1 : 0;
                                        if (isPatientLookupEnabled)
                                        {
                                            if (column.ColumnName.Equals("MRN"))
                                            {
                                                // The link carries the hidden PatientKey, not the
                                                // MRN shown as its text. The key is
                                                // JavaScript-string-encoded first and HTML-encoded
                                                // second, because the browser HTML-decodes the
                                                // onclick attribute before it runs the script. That
                                                // order leaves the JavaScript escaping intact inside
                                                // the quoted argument. If the result has no
                                                // PatientKey column, the row indexer throws.
                                                stringBuilderTable.AppendFormat("<td class='left'><a href='javascript:void(0);' onclick=\"javascript:valtaToWorkspace.openPatientLookupDialog('mrn', '{0}', {1});\">{2}</a></td>", Helper.Encode(HttpUtility.JavaScriptStringEncode(row["PatientKey"].ToString()), Helper.EncodeType.HTMLEncode), allowPatientLookup.ToString(), Helper.Encode(row[column.ColumnName].ToString(), Helper.EncodeType.HTMLEncode));
                                                displayedHyperLinkForPatientOrAccession = true;
                                            }
                                            else if (column.ColumnName.Equals("Accession Number"))
                                            {
                                                // Accession numbers follow the same pattern, keyed
                                                // by the hidden FillerOrderKey column and using the
                                                // 'acc' lookup mode.
                                                stringBuilderTable.AppendFormat("<td class='left'><a href='javascript:void(0);' onclick=\"javascript:valtaToWorkspace.openPatientLookupDialog('acc', '{0}', {1});\">{2}</a></td>", Helper.Encode(HttpUtility.JavaScriptStringEncode(row["FillerOrderKey"].ToString()), Helper.EncodeType.HTMLEncode), allowPatientLookup.ToString(), Helper.Encode(row[column.ColumnName].ToString(), Helper.EncodeType.HTMLEncode));
                                                displayedHyperLinkForPatientOrAccession = true;
                                            }
                                        }
                                        if (!displayedHyperLinkForPatientOrAccession)
                                        {
                                            // The hidden key columns write nothing here, which
                                            // matches their missing header cells.
                                            if (column.ColumnName.Equals("PatientKey") || column.ColumnName.Equals("FillerOrderKey"))
                                            {
                                            }
                                            else if (column.ColumnName.ToLower().Contains("birth"))
                                            {
                                                // Any column whose lower-cased name contains "birth"
                                                // is parsed with DateTime.Parse under the current
                                                // culture and written as month/day/year. A value
                                                // that cannot be parsed throws, and the whole
                                                // response falls back to the default. Empty values,
                                                // including DBNull, give an empty cell.
                                                if (!String.IsNullOrEmpty(row[column.ColumnName].ToString()))
                                                {
                                                    stringBuilderTable.AppendFormat("<td class='left'>{0}</td>", DateTime.Parse(row[column.ColumnName].ToString()).ToString("MM/dd/yyyy"));
                                                }
                                                else
                                                {
                                                    stringBuilderTable.Append("<td class='left'></td>");
                                                }
                                            }
                                            else
                                            {
                                                // All other non-metadata columns go through
                                                // Helper.FormatDisplayString with 80 and "..." first
                                                // and are HTML-encoded afterwards, so any text the
                                                // helper adds is also encoded.
                                                stringBuilderTable.AppendFormat("<td class='left'>{0}</td>", Helper.Encode(Helper.FormatDisplayString(row[column.ColumnName].ToString(), 80, "..."), Helper.EncodeType.HTMLEncode));
                                            }
                                        }
                                    }
                                    columnIndex++;
                                }
                                stringBuilderTable.Append("</tr>");
                            }
                            else if (i > rowEnd)
                            {
                                break;
                            }
                            i++;
                        }

                        stringBuilderTable.Append("</table>");
                        stringBuilderTable.Append("</div>");

                        // Only Admin, LabAdmin and SuperAdmin get the drill-through set picker;
                        // for every other user type drillThruSetAsHtml stays an empty string.
                        switch (userType)
                        {
                            case Helper.UserType.Admin:
                            case Helper.UserType.LabAdmin:
                            case Helper.UserType.SuperAdmin:
                                // Build drill thru display drop down
                                Request_GetDrillThruSets serviceRequestGetDrillThruSets = new Request_GetDrillThruSets();
                                serviceRequestGetDrillThruSets.MeasureId = clientDtoRequest.drillThruDP.meId;
                                Response_GetDrillThruSets serviceResponseGetDrillThruSets = serviceClient.GetDrillThruSets(serviceRequestGetDrillThruSets);
                                if (serviceResponseGetDrillThruSets.Status.OperationStatus == MessageStatus.StatusType.Success)
                                {
                                    if (serviceResponseGetDrillThruSets.DrillThruSets.Count > 0)
                                    {
                                        // A drillThruSetId of -1 from the client means no set was
                                        // chosen, so the first selected measure's saved
                                        // DrillThruSetId is preselected. If no measure is
                                        // selected, the value stays -1.
                                        int drillThruSetIdSelectedForMeasure = -1;
                                        if (clientDtoRequest.drillThruSetId == -1)
                                        {
                                            IEnumerable<DTO_VisualUnitDetail> dtoVUDetailsMeasuresSelected = dtoVU.MeasureList.Where(m => m.IsSelected);
                                            if (!Helper.IsNullOrEmpty(dtoVUDetailsMeasuresSelected))
                                            {
                                                drillThruSetIdSelectedForMeasure = dtoVUDetailsMeasuresSelected.First().DrillThruSetId;
                                            }
                                        }
                                        else
                                        {
                                            drillThruSetIdSelectedForMeasure = clientDtoRequest.drillThruSetId;
                                        }
                                        // The picker is emitted only when at least one set exists
                                        // for the measure. The onchange handler receives vuId so
                                        // it can find this visual unit's elements.
                                        stringBuilderDrillThruDisplayDropDown.AppendFormat("<select id='vu_drill_thru_set_{0}' onchange=\"javascript:valtaToWorkspaceVU.changeDrillThruSet(this, {1}); return false;\">", vuId, vuId);
                                        foreach (DTO_DrillThruSetForPresentation dtoDrillThruSetForPresentation in serviceResponseGetDrillThruSets.DrillThruSets)
                                        {
                                            // Example: with sets 4 and 7 and
                                            // drillThruSetIdSelectedForMeasure 7, only the option
                                            // for 7 is marked selected. Set names are
                                            // HTML-encoded; ids are written as integers.
                                            stringBuilderDrillThruDisplayDropDown.AppendFormat("<option value='{0}' {1}>{2}</option>", dtoDrillThruSetForPresentation.Id, dtoDrillThruSetForPresentation.Id == drillThruSetIdSelectedForMeasure ? "selected" : "", Helper.Encode(dtoDrillThruSetForPresentation.SetName, Helper.EncodeType.HTMLEncode));
                                        }
                                        stringBuilderDrillThruDisplayDropDown.Append("</select>");
                                    }
                                }
                                break;
                        }

                        // Build paging control
                        stringBuilderTable.AppendFormat("<div id='vu_drill_paging_wrapper_{0}' class='vu-paging-wrapper'>", vuId);

                        // This is an empty placeholder carrying the vuId-based id; the picker
                        // markup itself is returned separately in drillThruSetAsHtml.
                        stringBuilderTable.AppendFormat("<div id='vu_drill_set_list_{0}' class='left'></div>", vuId);

                        stringBuilderTable.AppendFormat("<div class='right'>");
                        // Paging controls appear only above 10 rows, a fixed threshold that does
                        // not depend on pageSize. Example: 60 rows on page 3 with pageSize 25
                        // shows "51 - 60 of 60 rows". At 10 rows or fewer only the count is shown:
                        // 8 rows shows "8 rows" and 1 row shows "1 row". The previous and next
                        // buttons pass only a direction to jumpDrillPage.
                        if (totalRows > 10)
                        {
                            stringBuilderTable.AppendFormat("<span id='vu_drill_paging_loading_{0}' class='hide'><span class='ajax-loading-box'><span class='ajax-loading-image'>Loading...</span></span></span>", vuId);

                            stringBuilderTable.AppendFormat("<span class='padding-left-largest'>{0} - {1} of {2} rows</span>", rowStart, rowEnd > totalRows ? totalRows : rowEnd, totalRows);
                            stringBuilderTable.AppendFormat("<span class='padding-left-medium'></span><span id='vu_drill_jump_page_previous_{0}' class='vu-paging-button' onclick=\"javascript:valtaToWorkspaceVU.jumpDrillPage({1}, 'previous'); return false;\" title='Previous set of rows'>&#9668;</span>", vuId, vuId);
                            stringBuilderTable.AppendFormat("<span class='padding-left-small'></span><span id='vu_drill_jump_page_next_{0}' class='vu-paging-button' onclick=\"javascript:valtaToWorkspaceVU.jumpDrillPage({1}, 'next'); return false;\" title='Next set of rows'>&#9658;</span>", vuId, vuId);
                        }
                        else
                        {
                            stringBuilderTable.AppendFormat("<span class='padding-left-largest'>{0} {1}</span>", totalRows, totalRows == 1 ? "row" : "rows");
                        }
                        stringBuilderTable.Append("</div>");
                        stringBuilderTable.Append("</div>");

                        stringBuilderTable.Append("<div class='clear-both'></div>");
                    }
                    else
                    {
                        // For zero or fewer rows, only this message is produced, with no table or
                        // paging bar. The info and picker fragments stay empty because they are
                        // built only inside the branch above.
                        stringBuilderTable.Append("<div class='vu-no-data-found'>No data found.</div>");
                    }

                    // This is reached for every successful drill, including the no-data case.
                    clientDtoResponse.rowCount = totalRows;
                    clientDtoResponse.drillThruDataAsHtml = stringBuilderTable.ToString();
                    clientDtoResponse.drillThruInfoAsHtml = stringBuilderDrillThruInfo.ToString();
                    clientDtoResponse.drillThruSetAsHtml = stringBuilderDrillThruDisplayDropDown.ToString();
                    // allowAssignDrillView is true only for Admin and LabAdmin. SuperAdmin gets
                    // the set picker above but keeps this flag at its default.
                    if (userType == Helper.UserType.Admin || userType == Helper.UserType.LabAdmin)
                    {
                        clientDtoResponse.allowAssignDrillView = true;
                    }
                    clientDtoResponse.allowDataExport = serviceResponseGetUserData.UserObject.AllowDataExport;
                    clientDtoResponse.allowPatientLookup = serviceResponseGetUserData.UserObject.AllowPatientLookup;
                    clientDtoResponse.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the service calls or from date parsing are handed to
                // ErrorHandler, and whatever the response holds at that point is still serialized.
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(clientDtoResponse);
        }

        /// <summary>
        /// Writes one page of the rows behind a drill-through cell to a CSV file and returns JSON
        /// with the total row count and the file's URL. The filter list is built exactly as in
        /// DrillThruVisualUnitWithId. The differences are that DrillThruForExport is true, no
        /// paging values go to the service, and the page is cut from the returned data set here.
        /// </summary>
        [WebMethod]
        public string ExportVUDrillThruData(ClientDtoRequestObject.ExportVUDrillThruData clientDtoRequest)
        {
            ClientDtoResponseObject.ExportVUDrillThruData clientDtoResponse = new ClientDtoResponseObject.ExportVUDrillThruData();

            try
            {
                int vuId = clientDtoRequest.vuId;
                int vuTempId = clientDtoRequest.vuTempId;

                ServiceClient serviceClient = new ServiceClient();
                serviceClient.AssertContext();

                Request_DrillThruVisualUnitWithId serviceRequest = new Request_DrillThruVisualUnitWithId();
                serviceRequest.VisualUnitId = vuTempId != -1 ? vuTempId : vuId;
                serviceRequest.MeasureId = clientDtoRequest.drillThruDP.meId;
                serviceRequest.DrillThruValues = new List<DTO_VisualUnitDrillThruValue>();
                serviceRequest.DrillThruSetId = clientDtoRequest.drillThruSetId;
                serviceRequest.DrillThruForExport = true;

                foreach (ClientDto.DrillThruDimDP drillThruDimensionDataPoint in clientDtoRequest.drillThruDP.dimDPs)
                {
                    DTO_VisualUnitDrillThruValue dtoForValue = new DTO_VisualUnitDrillThruValue();
                    dtoForValue.MetaDataId = drillThruDimensionDataPoint.mdId;
                    dtoForValue.MetaDataBinId = drillThruDimensionDataPoint.mdBId;
                    dtoForValue.FilterValue = drillThruDimensionDataPoint.val;

                    serviceRequest.DrillThruValues.Add(dtoForValue);
                }

                Response_DrillThruVisualUnitWithId response = serviceClient.DrillThruVisualUnitWithId(serviceRequest);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    DataSet dataSet = response.DrillThruData;
                    List<DTO_MetaData> drillThruMetaDataFields = response.DrillThruMetaDataFields;

                    // Here totalRows is counted from the returned data set rather than read from
                    // TotalRows, so the paging arithmetic runs over exactly the rows received.
                    int totalRows = Helper.GetDataSetRowCount(dataSet);
                    int rowLimitPerPage = clientDtoRequest.pageSize;
                    int currentPageNumber = clientDtoRequest.pageNumber;

                    // The stream is declared outside the inner try so that the finally block can
                    // close it however the write ends.
                    FileStream fileStream = null;

                    // Setup the file path
                    long timestamp = DateTime.Now.Ticks;
                    // The file name joins the effective visual unit id (vuTempId unless it is -1)
                    // with DateTime.Now.Ticks, so repeated exports normally get distinct files in
                    // the shared app/export folder.
                    string fileName = string.Format("valtato_export_{0}_{1}.csv", vuTempId != -1 ? vuTempId : vuId, timestamp);
                    // The physical folder is app/export under the application root and is created
                    // if missing. The returned URL points at the same folder under the
                    // application's fully qualified path.
                    string filePath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "app", "export");
                    Helper.CreateDirectoriesInPath(filePath);
                    string fileNameFull = Path.Combine(filePath, fileName);
                    string fileNameFullRelativePath = string.Format("{0}/app/export/{1}", Helper.GetFullyQualifiedApplicationPath(), fileName);

                    try
                    {
                        // With zero rows no file is opened or written, yet the response below
                        // still reports success and carries the computed URL.
                        if (totalRows > 0)
                        {
                            int totalPages = (int)Math.Ceiling((double)totalRows / (double)rowLimitPerPage);
                            int rowStart = (rowLimitPerPage * currentPageNumber) - rowLimitPerPage + 1;
                            // This uses the same 1-based arithmetic as the HTML drill: pageSize
                            // 100 on page 2 of 150 rows gives rowStart 101 and rowEnd min(200,
                            // 150) = 150.
                            int rowEnd = rowLimitPerPage * currentPageNumber > totalRows ? totalRows : rowLimitPerPage * currentPageNumber;

                            // Write the file to export
                            if (!File.Exists(fileNameFull))
                            {
                                // A new file is created, or an existing file with the same name is
                                // opened for appending. On a name clash the new rows are added
                                // after the earlier content instead of replacing it.
                                fileStream = File.Create(fileNameFull);
                            }
                            else
                            {
                                fileStream = File.Open(fileNameFull, FileMode.Append, FileAccess.ReadWrite);
                            }

                            // Build a record and write it to a file
                            StringBuilder stringBuilderRecord = new StringBuilder();
                            // The writer wraps fileStream in UTF-8. With AutoFlush on, each line
                            // goes to the file as soon as it is written; every record ends with
                            // CRLF.
                            using (StreamWriter streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
                            {
                                streamWriter.AutoFlush = true;
                                streamWriter.NewLine = "\r\n";

                                int columnIndex = 0;
                                // The header record holds every column except PatientKey and
                                // FillerOrderKey, each passed through HelperUI.EscapeData. A comma
                                // is appended after each name and the last one is cut afterwards.
                                // If only hidden columns exist, nothing is appended and no header
                                // line is written.
                                foreach (DataColumn column in Helper.GetDataSetColumns(dataSet))
                                {
                                    if (column.ColumnName.Equals("PatientKey") || column.ColumnName.Equals("FillerOrderKey"))
                                    {
                                    }
                                    else
                                    {
                                        stringBuilderRecord.Append(HelperUI.EscapeData(column.ColumnName));
                                        stringBuilderRecord.Append(",");
                                        columnIndex++;
                                    }
                                }
                                if (stringBuilderRecord.Length > 0)
                                {
                                    stringBuilderRecord.Remove(stringBuilderRecord.Length - ",".Length, ",".Length);
                                    streamWriter.WriteLine(stringBuilderRecord.ToString());
                                }

                                // Column values
                                int i = 1;
                                // One builder is reused for every record and cleared by setting
                                // Length to 0. Rows before rowStart are skipped, and the loop ends
                                // at the first row past rowEnd.
                                foreach (DataRow row in Helper.GetDataSetRows(dataSet))
                                {
                                    if (i >= rowStart && i <= rowEnd)
                                    {
                                        stringBuilderRecord.Length = 0;

                                        columnIndex = 0;
                                        foreach (DataColumn column in Helper.GetDataSetColumns(dataSet))
                                        {
                                            if (column.ColumnName.Equals("PatientKey") || column.ColumnName.Equals("FillerOrderKey"))
                                            {
                                            }
                                            else
                                            {
                                                // Birth columns are reformatted as month/day/year,
                                                // as in the HTML table, after DateTime.Parse under
                                                // the current culture; empty values pass through
                                                // EscapeData unchanged. Other values, including
                                                // metadata columns, are written in full, with no
                                                // FormatDisplayString or metadata formatting.
                                                if (column.ColumnName.ToLower().Contains("birth"))
                                                {
                                                    if (!String.IsNullOrEmpty(row[column.ColumnName].ToString()))
                                                    {
                                                        stringBuilderRecord.Append(HelperUI.EscapeData(DateTime.Parse(row[column.ColumnName].ToString()).ToString("MM/dd/yyyy")));
                                                    }
                                                    else
                                                    {
                                                        stringBuilderRecord.Append(HelperUI.EscapeData(row[column.ColumnName].ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    stringBuilderRecord.Append(HelperUI.EscapeData(row[column.ColumnName].ToString()));
                                                }
                                                stringBuilderRecord.Append(",");
                                                columnIndex++;
                                            }
                                        }

                                        // Every row writes a line unless all of its columns are
                                        // hidden; the trailing comma is removed the same way as in
                                        // the header.
                                        if (stringBuilderRecord.Length > 0)
                                        {
                                            stringBuilderRecord.Remove(stringBuilderRecord.Length - ",".Length, ",".Length);
                                            streamWriter.WriteLine(stringBuilderRecord.ToString());
                                        }
                                    }
                                    else if (i > rowEnd)
                                    {
                                        break;
                                    }
                                    i++;
                                }
                            };
                        }

                        // rowCount reports every returned row, not only the exported page.
                        clientDtoResponse.rowCount = totalRows;
                        clientDtoResponse.relativePathFileName = fileNameFullRelativePath;
                        clientDtoResponse.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                    }
                    catch (Exception ex)
                    {
                        // A failure while writing is reported here, and the outer catch is not
                        // reached. The response keeps whatever it already held, and the finally
                        // block then closes the stream.
                        ErrorHandler.Instance.UIHandleError(ex);
                    }
                    finally
                    {
                        // The file is closed whether the write finished or failed. The stream
                        // stays null when there were no rows and no file was opened.
                        if (fileStream != null)
                        {
                            fileStream.Close();
                            fileStream.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures before the file work, such as the service call or reading the request,
                // end up here.
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(clientDtoResponse);
        }

        /// <summary>
        /// Runs the visual unit and writes the page of its rows asked for to a CSV file in
        /// app/export, as ExportVUDrillThruData does for the rows behind a cell.
        /// </summary>
        [WebMethod]
        public string ExportVUData(ClientDtoRequestObject.ExportVUData clientDtoRequest)
        {
            // Unlike the drill export, the file is opened with append set to false, so an existing
            // file with the same name is overwritten. Every data set column is written, including
            // any PatientKey or FillerOrderKey column.
            ClientDtoResponseObject.ExportVUData clientDtoResponse = new ClientDtoResponseObject.ExportVUData();

            try
            {
                ServiceClient serviceClient = new ServiceClient();
                serviceClient.AssertContext();

                Request_RunVisualUnitWithId serviceRequest = new Request_RunVisualUnitWithId();
                serviceRequest.VisualUnitId = clientDtoRequest.vuId;
                // The unit is run in its table viewer form, and the CSV holds whatever that run
                // returns. No vuTempId substitution happens here.
                serviceRequest.ViewerType = Helper.VisualUnitViewerType.Table;

                Response_RunVisualUnitWithId response = serviceClient.RunVisualUnitWithId(serviceRequest);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    DataSet dataSet = response.VisualUnitData;

                    // Setup the file path
                    string fileName = string.Format("valtato_export_{0}_{1}.csv", clientDtoRequest.vuId, DateTime.Now.Ticks);
                    // This uses the same folder as the drill export, with only vuId and the tick
                    // count in the file name.
                    string filePath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "app", "export");
                    Helper.CreateDirectoriesInPath(filePath);

                    // Write the column names, then the rows of the page
                    using (StreamWriter streamWriter = new StreamWriter(Path.Combine(filePath, fileName), false, Encoding.UTF8))
                    {
                        streamWriter.NewLine = "\r\n";
                        // The header is built with string.Join, so there is no trailing comma to
                        // remove; an empty column list still writes an empty first line.
                        streamWriter.WriteLine(string.Join(",", Helper.GetDataSetColumns(dataSet).Cast<DataColumn>().Select(column => HelperUI.EscapeData(column.ColumnName))));
                        // Paging uses Skip and Take: pageSize 25 on page 3 skips 50 rows and
                        // writes rows 51 to 75, or fewer at the end. A page number of 0 or below
                        // gives a negative skip, which Skip treats as none, so the first page is
                        // written.
                        foreach (DataRow row in Helper.GetDataSetRows(dataSet).Cast<DataRow>().Skip(clientDtoRequest.pageSize * (clientDtoRequest.pageNumber - 1)).Take(clientDtoRequest.pageSize))
                        {
                            // Each cell goes to EscapeData as the raw object from ItemArray, with
                            // no birth-date reformatting.
                            streamWriter.WriteLine(string.Join(",", row.ItemArray.Select(value => HelperUI.EscapeData(value))));
                        }
                    }

                    // rowCount is the run's full row count, not the number of rows written.
                    clientDtoResponse.rowCount = Helper.GetDataSetRowCount(dataSet);
                    clientDtoResponse.relativePathFileName = string.Format("{0}/app/export/{1}", Helper.GetFullyQualifiedApplicationPath(), fileName);
                    clientDtoResponse.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(clientDtoResponse);
        }

        /// <summary>
        /// Chooses the DataColumn type for a visual unit field. It returns typeof(DateTime) only
        /// when the field's metadata type is DateTime and it has a bin with a non-zero Id whose
        /// SqlDataType is DateTime. Every other field, including an unbinned date, is typed string.
        /// The condition must stay identical to the one in SetColumnData, which stores the raw
        /// value only in that same case. Otherwise a string such as "(unknown)" would be assigned
        /// to a DateTime column. Example: a DateTime field with bin Id 3 and SqlDataType DateTime
        /// gets a DateTime column, while bin Id 0 or a null bin gets a string column.
        /// </summary>
        protected Type GetColumnType(DTO_VisualUnitDetail dtoVUDetail)
        {
            Type columnType = typeof(string);
            Helper.HLDataType dtoVUDetailDataType = dtoVUDetail.MetaData.DataType;
            switch (dtoVUDetailDataType)
            {
                case Helper.HLDataType.DateTime:
                    if (dtoVUDetail.MetaDataBin != null && dtoVUDetail.MetaDataBin.Id != 0)
                    {
                        if (dtoVUDetail.MetaDataBin.SqlDataType == Helper.SqlDataType.DateTime)
                        {
                            columnType = typeof(DateTime);
                        }
                    }
                    break;
                default:
                    break;
            }
            return columnType;
        }

        /// <summary>
        /// Copies fieldName from one row to another by the same rule as GetColumnType. A binned
        /// DateTime field whose bin has SqlDataType DateTime is copied as the raw value, so a
        /// DateTime destination column receives a date. Everything else is written in its string
        /// form.
        /// </summary>
        protected void SetColumnData(DTO_VisualUnitDetail dtoVUDetail, DataRow dataRowSource, DataRow dataRowDestination, string fieldName)
        {
            bool setStringValueOnDestinationDataRow = true;

            Helper.HLDataType dtoVUDetailDataType = dtoVUDetail.MetaData.DataType;
            switch (dtoVUDetailDataType)
            {
                case Helper.HLDataType.DateTime:
                    if (dtoVUDetail.MetaDataBin != null && dtoVUDetail.MetaDataBin.Id != 0)
                    {
                        if (dtoVUDetail.MetaDataBin.SqlDataType == Helper.SqlDataType.DateTime)
                        {
                            dataRowDestination[fieldName] = dataRowSource[fieldName];
                            // Clearing the flag stops the string conversion below from overwriting
                            // the raw date just copied.
                            setStringValueOnDestinationDataRow = false;
                        }
                    }
                    break;
                default:
                    break;
            }

            if (setStringValueOnDestinationDataRow)
            {
                // ToString turns DBNull into an empty string, so both missing and empty source
                // values become "(unknown)" in the destination.
                string fieldValue = dataRowSource[fieldName].ToString();
                if (string.IsNullOrEmpty(fieldValue))
                {
                    fieldValue = "(unknown)";
                }
                dataRowDestination[fieldName] = fieldValue;
            }
        }
    }
}
