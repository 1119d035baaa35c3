/*
 * Builds HTML fragments for dashboard visual units from data fetched through ServiceClient. Each
 * public builder requests the unit by id and returns an empty string unless the service reports
 * success. Each builder also emits markup for only one kind of unit. BuildSingleVisualUnitInfo
 * handles units with no X or Y axis entries, while BuildVisualUnitInfo and
 * BuildVisualUnitReorderInfo handle units with at least one. The two summary builders place the
 * markup from BuildVisualUnitTooltipHelp in a hidden span beside an 'info' link, which costs one
 * more service call for the creator's name. Element ids end in the unit id so they stay distinct
 * when several units share a page, and any exception goes to ErrorHandler and yields an empty
 * string.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Text;
using ValtaTo.ServiceLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;

namespace ValtaTo.PresentationLayer
{
    public static class homeFunctions
    {
        /// <summary>
        /// Returns the summary markup for a unit with no axis entries. The markup is a div holding
        /// a hidden message box, a visible name bar with info tooltip, a hidden alternate name bar,
        /// a refresh placeholder, and a data area that starts with a loading indicator. It returns
        /// an empty string when the service call fails, when the unit has any axis entries, or when
        /// an exception is thrown.
        /// </summary>
        public static string BuildSingleVisualUnitInfo(int visualUnitId, ServiceClient serviceClient)
        {
            // Stays empty unless every step below succeeds; the catch block leaves it untouched,
            // so callers get an empty string on every failure path.
            string visualUnitSummaryHtmlResult = string.Empty;

            try
            {
                Request_GetVisualUnit request_GetVisualUnit = new Request_GetVisualUnit();
                request_GetVisualUnit.VisualUnitId = visualUnitId;

                Response_GetVisualUnit response_GetVisualUnit = serviceClient.GetVisualUnit(request_GetVisualUnit);

                // Any status other than Success skips building entirely, leaving the result empty.
                if (response_GetVisualUnit.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // Only its sign matters below: above zero shows the refresh placeholder, zero
                    // or below adds 'hide' to it.
                    int refreshInterval = response_GetVisualUnit.VisualUnit.RefreshInterval;

                    StringBuilder sbVisualUnitInfo = new StringBuilder();

                    // This test is the exact negation of the one in BuildVisualUnitInfo and
                    // BuildVisualUnitReorderInfo, so a unit is rendered either here or there,
                    // never by both. When either axis list has entries, the builder stays empty
                    // and an empty string is returned even though the service call succeeded.
                    if (response_GetVisualUnit.VisualUnit.XAxisList.Count == 0
                            && response_GetVisualUnit.VisualUnit.YAxisList.Count == 0)
                    {
                        // START - the 'visual unit' container (single visual unit)
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_{0}' class='dashboard-vu-summary-wrapper-svu'>", visualUnitId);

                        // 'Visual Unit' message
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_message_{0}' class='dashboard-vu-message hide'></div>", visualUnitId);

                        // START - 'visual unit' summary

                        // SUMMARY - INFO
                        {
                            // The name is HTML encoded before insertion, and the tooltip markup is
                            // inserted as returned, inside a span with class 'hide' beside the
                            // 'info' link. BuildVisualUnitTooltipHelp makes its own user lookup
                            // and has no try block, so an exception there lands in this method's
                            // catch and the whole result stays empty.
                            string clickableVUInfoHtml = string.Format("<span id='visual_unit_name_{0}' class='dashboard-vu-summary-header'>{1}</span>"
                                                                  + " <span class='dashboard-menu-divider'>&bull;</span> <span id='vu_tooltip_info_link_{2}' class='tooltip-info-link'>info</span>"
                                                                  + "<span class='hide'>{3}</span>",
                                                                        visualUnitId,
                                                                        Helper.Encode(response_GetVisualUnit.VisualUnit.Name, Helper.EncodeType.HTMLEncode),
                                                                        visualUnitId,
                                                                        BuildVisualUnitTooltipHelp(visualUnitId, response_GetVisualUnit.VisualUnit, serviceClient));

                            // Opens the visible name bar; it is closed by the '</div>' that
                            // follows the clear-both div.
                            sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_info_wrapper_{0}' class='dashboard-vu-summary-info-wrapper'>", visualUnitId);
                            sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_info_{0}' class='dashboard-vu-summary-info-svu float-left'>{1}</div>",
                                                                visualUnitId,
                                                                clickableVUInfoHtml);

                            // SUMMARY - ACTIONS
                            sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_actions_{0}' class='dashboard-vu-summary-action-svu float-right'></div>", visualUnitId);

                            // Clears the left and right floats so the following blocks start below
                            // the name bar.
                            sbVisualUnitInfo.Append("<div class='clear-both'></div>");
                            sbVisualUnitInfo.Append("</div>");
                        }

                        // STATUS MESSAGE
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_info_params_wrapper_{0}' class='dashboard-vu-summary-info-wrapper hide'>", visualUnitId);
                        // Alternate name bar, rendered hidden, repeating the encoded unit name
                        // under '_params' ids; unlike the visible bar it has no info link or
                        // tooltip.
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_info_params_{0}' class='dashboard-vu-summary-info-svu float-left'><span id='visual_unit_name_params_{1}' class='dashboard-vu-summary-header'>{2}</span></div>",
                                                            visualUnitId, visualUnitId, Helper.Encode(response_GetVisualUnit.VisualUnit.Name, Helper.EncodeType.HTMLEncode));

                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_actions_params_{0}' class='dashboard-vu-summary-action-svu float-right'></div>", visualUnitId);

                        sbVisualUnitInfo.AppendFormat("<div class='clear-both'></div>");
                        sbVisualUnitInfo.AppendFormat("</div>");

                        // END - 'visual unit' summary

                        // add a place to show progress
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_refresh_{0}' class='dashboard-vu-refresh {1}'></div>", visualUnitId, (refreshInterval > 0 ? "" : "hide"));

                        // START - 'visual unit' data
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_data_{0}' class='dashboard-vu-summary-data'><div class='ajax-loading-box'><span class='ajax-loading-image'></span>Loading...</div></div>",
                                                            visualUnitId);

                        // END -'visual unit' data

                        sbVisualUnitInfo.Append("</div>");
                        // END - the 'visual unit' container (single visual unit)
                    }

                    // When the axis test failed, the builder is still empty, so an empty string is
                    // returned here as well.
                    visualUnitSummaryHtmlResult = sbVisualUnitInfo.ToString();
                }
            }
            catch (Exception exception)
            {
                // Exceptions are reported and swallowed; a caller cannot tell a failure from a
                // unit that simply produced no markup.
                ValtaTo.Utilities.ErrorHandler.Instance.UIHandleError(exception);
            }

            return visualUnitSummaryHtmlResult;
        }

        /// <summary>
        /// Returns the markup for a unit with at least one axis entry as an li element, so it
        /// belongs inside a list. It adds collapse and expand toggles and a hidden params div, and
        /// it picks a loading or empty data area from the user's stored Collapsed setting. It makes
        /// up to three service calls: one for the unit, one for the user's settings for it, and one
        /// for the creator lookup inside the tooltip.
        /// </summary>
        public static string BuildVisualUnitInfo(int visualUnitId, ServiceClient serviceClient)
        {
            string visualUnitInfoHtmlResult = string.Empty;

            try
            {
                Request_GetVisualUnit request_GetVisualUnit = new Request_GetVisualUnit();
                request_GetVisualUnit.VisualUnitId = visualUnitId;

                Response_GetVisualUnit response_GetVisualUnit = serviceClient.GetVisualUnit(request_GetVisualUnit);

                if (response_GetVisualUnit.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // Defaults to expanded, and keeps that value whenever the user settings call
                    // does not succeed.
                    string collapsed = "N";
                    int refreshInterval = response_GetVisualUnit.VisualUnit.RefreshInterval;

                    // get user prefs
                    Request_GetSpecificUserVisualUnitInfo request_GetSpecificUserVisualUnitInfo = new Request_GetSpecificUserVisualUnitInfo();
                    request_GetSpecificUserVisualUnitInfo.VisualUnitId = visualUnitId;

                    // A failed status here is not treated as an error; the unit still renders,
                    // expanded.
                    Response_GetSpecificUserVisualUnitInfo response_GetSpecificUserVisualUnitInfo = serviceClient.GetSpecificUserVisualUnitInfo(request_GetSpecificUserVisualUnitInfo);

                    if (response_GetSpecificUserVisualUnitInfo.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                        DataSet userVisualUnitDS = response_GetSpecificUserVisualUnitInfo.UserVisualUnit;

                        // Only the literal 'N', null or an empty value count as expanded below;
                        // any other value, for example 'Y', renders the unit collapsed.
                        collapsed = Helper.GetDataSetFieldValue(userVisualUnitDS, "Collapsed");
                    }

                    StringBuilder sbVisualUnitInfo = new StringBuilder();

                    // Opposite of the test in BuildSingleVisualUnitInfo; a unit with both axis
                    // lists empty yields an empty string from this method.
                    if (response_GetVisualUnit.VisualUnit.XAxisList.Count > 0
                            || response_GetVisualUnit.VisualUnit.YAxisList.Count > 0)
                    {
                        // START - the 'report' container
                        sbVisualUnitInfo.AppendFormat("<li id='dashboard_vu_{0}' class='dashboard-vu-wrapper'>", visualUnitId);

                        // 'Visual Unit' message
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_message_{0}' class='dashboard-vu-message hide'></div>", visualUnitId);

                        // -----------------------
                        // START - 'report' portion
                        // -----------------------

                        // START - 'report' info
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_info_wrapper_{0}' class='dashboard-vu-info-wrapper'>", visualUnitId);

                        // START - Collapse / Expand icons
                        StringBuilder sbCollapsedExpandInfo = new StringBuilder();
                        
                        // Both toggles are always emitted and exactly one carries 'hide'; in this
                        // branch the collapse arrow is the visible one. The second argument passed
                        // to valtaToWorkspaceVU.doExpColVisualUnit is 0 from the collapse toggle
                        // and 1 from the expand toggle.
                        if (string.IsNullOrEmpty(collapsed) || collapsed.Equals("N"))
                        {
                            sbCollapsedExpandInfo.AppendFormat("<span id='link_dashboard_vu_collapse_{0}' class='image large dashboard-vu-expanded' onclick='javascript:valtaToWorkspaceVU.doExpColVisualUnit({1}, 0); return false;' title='Collapse this {2}'>&#9660;</span>",
                                                                        visualUnitId,
                                                                        visualUnitId,
                                                                        "report");

                            sbCollapsedExpandInfo.AppendFormat("<span id='link_dashboard_vu_expand_{0}' class='image large dashboard-vu-collapsed hide' onclick='javascript:valtaToWorkspaceVU.doExpColVisualUnit({1}, 1); return false;' title='Expand this {2}'>&#9658;</span>",
                                                                        visualUnitId,
                                                                        visualUnitId,
                                                                        "report");
                        }
                        else
                        {
                            // Collapsed state: the collapse toggle is hidden and the expand toggle
                            // is visible.
                            sbCollapsedExpandInfo.AppendFormat("<span id='link_dashboard_vu_collapse_{0}' class='image large dashboard-vu-expanded hide' onclick='javascript:valtaToWorkspaceVU.doExpColVisualUnit({1}, 0); return false;' title='Collapse this {2}'>&#9660;</span>",
                                                                        visualUnitId,
                                                                        visualUnitId,
                                                                        "report");

                            sbCollapsedExpandInfo.AppendFormat("<span id='link_dashboard_vu_expand_{0}' class='image large dashboard-vu-collapsed' onclick='javascript:valtaToWorkspaceVU.doExpColVisualUnit({1}, 1); return false;' title='Expand this {2}'>&#9658;</span>",
                                                                        visualUnitId,
                                                                        visualUnitId,
                                                                        "report");
                        }

                        // Same name, info link and hidden tooltip as in BuildSingleVisualUnitInfo,
                        // but with the 'dashboard-vu-header' class instead of the summary header
                        // class.
                        string clickableVUInfoHtml = string.Format("<span id='visual_unit_name_{0}' class='dashboard-vu-header'>{1}</span>"
                                                                  + " <span class='dashboard-menu-divider'>&bull;</span> <span id='vu_tooltip_info_link_{2}' class='tooltip-info-link'>info</span>"
                                                                  + "<span class='hide'>{3}</span>",
                                                                        visualUnitId, 
                                                                        Helper.Encode(response_GetVisualUnit.VisualUnit.Name, Helper.EncodeType.HTMLEncode),
                                                                        visualUnitId, 
                                                                        BuildVisualUnitTooltipHelp(visualUnitId, response_GetVisualUnit.VisualUnit, serviceClient)
                                                                   );

                        // The toggle spans are placed before the name and info link inside the
                        // left floated div.
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_info_{0}' class='dashboard-vu-info float-left'>{1}{2}</div>",
                                                            visualUnitId, sbCollapsedExpandInfo.ToString(), clickableVUInfoHtml);
                        // END - Collapse / Expand icons

                        // START - Update / Remove
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_actions_{0}' class='dashboard-vu-action float-right'></div>", visualUnitId);
                        // END - Update / Remove

                        sbVisualUnitInfo.AppendFormat("<div class='clear-both'></div>");
                        sbVisualUnitInfo.Append("</div>");
                        // END - 'report' info

                        // START - 'report' info - when viewing/editing dimensions/measures
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_info_params_wrapper_{0}' class='dashboard-vu-info-wrapper hide'>", visualUnitId);
                        // Hidden name bar for viewing or editing dimensions and measures; it
                        // repeats the encoded name and has no tooltip.
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_info_params_{0}' class='dashboard-vu-info float-left'><span id='visual_unit_name_params_{1}' class='dashboard-vu-header'>{2}</span></div>",
                                                            visualUnitId, visualUnitId, Helper.Encode(response_GetVisualUnit.VisualUnit.Name, Helper.EncodeType.HTMLEncode));

                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_actions_params_{0}' class='float-right dashboard-vu-action'></div>", visualUnitId);

                        sbVisualUnitInfo.AppendFormat("<div class='clear-both'></div>");
                        sbVisualUnitInfo.AppendFormat("</div>");
                        // END - 'report' info - when viewing/editing dimensions/measures

                        // 'Visual Unit' Params
                        sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_params_{0}' class='dashboard-vu-params hide'></div>", visualUnitId);

                        // Uses the same test as the toggles so that the arrows and the data area
                        // agree. When expanded, the data div gets a loading box and the refresh
                        // div is visible when RefreshInterval is above zero: 10 gives
                        // 'dashboard-vu-refresh ' and 0 gives 'dashboard-vu-refresh hide'. When
                        // collapsed, the data div is empty and the refresh div is hidden whatever
                        // the interval.
                        if (string.IsNullOrEmpty(collapsed) || collapsed.Equals("N"))
                        {
                            // add a place to show progress
                            sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_refresh_{0}' class='dashboard-vu-refresh {1}'></div>", visualUnitId, (refreshInterval > 0 ? "" : "hide"));

                            // START - 'report' data
                            sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_data_{0}' class='dashboard-vu-data'><div class='ajax-loading-box'><span class='ajax-loading-image'></span>Loading...</div></div>",
                                                                visualUnitId);

                            // END -'report' data
                        }
                        else
                        {
                            // add a place to show progress
                            sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_refresh_{0}' class='dashboard-vu-refresh hide'></div>", visualUnitId);

                            // START - 'report' data
                            sbVisualUnitInfo.AppendFormat("<div id='dashboard_vu_data_{0}' class='dashboard-vu-data'></div>", visualUnitId);

                            // END -'report' data
                        }

                        // -----------------------
                        // END -'report' portion
                        // -----------------------

                        sbVisualUnitInfo.Append("</li>");
                        // END - the 'report' container
                    }

                    // Empty when the unit has no axis entries, since nothing was appended.
                    visualUnitInfoHtmlResult = sbVisualUnitInfo.ToString();
                }
            }
            catch (Exception exception)
            {
                // Reported and swallowed, so a failing settings call or tooltip build leaves the
                // whole unit without markup.
                ValtaTo.Utilities.ErrorHandler.Instance.UIHandleError(exception);
            }

            return visualUnitInfoHtmlResult;
        }

        /// <summary>
        /// Returns the tooltip body for a unit, in order: description, measures, filters,
        /// dimensions when any axis has entries, auto refresh, creator, and the created and updated
        /// dates. Text taken from the DTO goes through Helper.Encode with HTMLEncode. It has no try
        /// block, so exceptions from the user lookup or the DTO reads reach the caller.
        /// </summary>
        public static string BuildVisualUnitTooltipHelp(int visualUnitId, DTO_VisualUnit dtoVisualUnit, ServiceClient serviceClient)
        {
            // get user name
            Request_GetUserData request_GetUserData = new Request_GetUserData();
            // The creator is looked up through the service by the unit's UserId.
            request_GetUserData.OtherUserId = dtoVisualUnit.UserId;

            Response_GetUserData response_GetUserData = serviceClient.GetUser(request_GetUserData);

            string createdByUserName = string.Empty;

            // On a failed lookup the name stays empty and the Created By line shows an empty span.
            if (response_GetUserData.Status.OperationStatus == MessageStatus.StatusType.Success)
            {
                // First and last name are joined with one space and then encoded as one string.
                createdByUserName = Helper.Encode(string.Format("{0} {1}",
                                                        response_GetUserData.UserObject.FirstName,
                                                        response_GetUserData.UserObject.LastName), Helper.EncodeType.HTMLEncode);
            }

            // start - tooltip
            StringBuilder sbTTHtml = new StringBuilder();

            sbTTHtml.Append("<div class='vu-tooltip-data'>");

            // description html
            sbTTHtml.Append("<div class='strong sub-info'>Description:</div> ");
            // A null or empty description shows '- none -' instead of an empty div.
            if (!string.IsNullOrEmpty(dtoVisualUnit.Description))
            {
                sbTTHtml.AppendFormat("<div class='description'>{0}</div>", Helper.Encode(dtoVisualUnit.Description, Helper.EncodeType.HTMLEncode));
            }
            else
            {
                sbTTHtml.Append("<div>- none -</div>");
            }

            // measures html
            sbTTHtml.Append("<div class='strong sub-info padding-top-medium'>Measure:</div> ");

            sbTTHtml.Append("<div class='measures'>");
            // Each measure becomes one li holding the encoded AggregateFunction name and the
            // encoded field name separated by a space; with no measures the div holds the text '-
            // none -' and no list.
            if (dtoVisualUnit.MeasureList.Count > 0)
            {
                sbTTHtml.Append("<ul>");
                foreach (DTO_VisualUnitDetail dtoMeasure in dtoVisualUnit.MeasureList)
                {
                    sbTTHtml.AppendFormat("<li>{0} {1}</li>", Helper.Encode(dtoMeasure.AggregateFunction.ToString(), Helper.EncodeType.HTMLEncode), Helper.Encode(dtoMeasure.MetaData.FieldName, Helper.EncodeType.HTMLEncode));
                }
                sbTTHtml.Append("</ul>");
            }
            else
            {
                sbTTHtml.Append("- none -");
            }
            sbTTHtml.Append("</div>");

            // filters html
            sbTTHtml.Append("<div class='strong sub-info padding-top-medium'>Filter:</div> ");

            sbTTHtml.Append("<div class='filterables'>");
            // With no filters the text reads '- none applied -' rather than '- none -'.
            if (dtoVisualUnit.FilterableList.Count > 0)
            {
                sbTTHtml.Append("<ul>");
                foreach (DTO_VisualUnitDetail dtoFilterable in dtoVisualUnit.FilterableList)
                {
                    // check if the filter default value is a date/time or some other type string
                    // IMPORTANT: Some char and varchar, in our measure metadata, are actually dates
                    //              force truncate as we need - BUT ONLY FOR Date / DateTime type data
                    switch (dtoFilterable.MetaData.DataType)
                    {
                        // Only Date and DateTime filters pass through Helper.FormatDisplayString
                        // with 300 and '...'; every other type keeps its text. The result is
                        // assigned back to FilterDisplayText on the list item itself, so the
                        // caller's DTO carries the changed text after this call.
                        case Helper.HLDataType.Date:
                        case Helper.HLDataType.DateTime:
                            dtoFilterable.FilterDisplayText = Helper.FormatDisplayString(dtoFilterable.FilterDisplayText, 300, "...");
                            break;
                    }

                    // Each filter line is the field name, an en dash, then the display text, both
                    // encoded.
                    sbTTHtml.AppendFormat("<li>{0} &ndash; {1}</li>", Helper.Encode(dtoFilterable.MetaData.FieldName, Helper.EncodeType.HTMLEncode), Helper.Encode(dtoFilterable.FilterDisplayText, Helper.EncodeType.HTMLEncode));
                }
                sbTTHtml.Append("</ul>");
            }
            else
            {
                sbTTHtml.Append("- none applied -");
            }
            sbTTHtml.Append("</div>");

            // dimensions html
            if (dtoVisualUnit.XAxisList.Count > 0 || dtoVisualUnit.YAxisList.Count > 0)
            {
                // dimension rows
                sbTTHtml.Append("<div class='strong sub-info padding-top-medium'>Organized By (Row):</div> ");

                // The whole dimensions section is skipped when both axis lists are empty, which
                // always holds for units rendered by BuildSingleVisualUnitInfo. Once shown, both
                // the row and column headings appear, and an empty side reads '- none -'.
                sbTTHtml.Append("<div class='dimension-rows'>");
                if (dtoVisualUnit.XAxisList.Count > 0)
                {
                    sbTTHtml.Append("<ul>");
                    foreach (DTO_VisualUnitDetail dtoDimension in dtoVisualUnit.XAxisList)
                    {
                        // A nonzero MetaDataBin.Id marks a binned dimension. For example, field
                        // 'Region' with bin 'Quarter' renders as 'Region (binned by Quarter)',
                        // while an Id of zero renders the field name alone.
                        if (dtoDimension.MetaDataBin.Id != 0)
                        {
                            sbTTHtml.AppendFormat("<li>{0} (binned by {1})</li>", Helper.Encode(dtoDimension.MetaData.FieldName, Helper.EncodeType.HTMLEncode), Helper.Encode(dtoDimension.MetaDataBin.Name, Helper.EncodeType.HTMLEncode));
                        }
                        else
                        {
                            sbTTHtml.AppendFormat("<li>{0}</li>", Helper.Encode(dtoDimension.MetaData.FieldName, Helper.EncodeType.HTMLEncode));
                        }
                    }
                    sbTTHtml.Append("</ul>");
                }
                else
                {
                    sbTTHtml.Append("- none -");
                }
                sbTTHtml.Append("</div>");

                // dimension cols
                sbTTHtml.Append("<div class='strong sub-info padding-top-medium'>Organized By (Column):</div> ");

                sbTTHtml.Append("<div class='dimension-cols'>");
                // XAxisList feeds the row heading and YAxisList the column heading, each using the
                // same binned or plain format.
                if (dtoVisualUnit.YAxisList.Count > 0)
                {
                    sbTTHtml.Append("<ul>");
                    foreach (DTO_VisualUnitDetail dtoDimension in dtoVisualUnit.YAxisList)
                    {
                        if (dtoDimension.MetaDataBin.Id != 0)
                        {
                            sbTTHtml.AppendFormat("<li>{0} (binned by {1})</li>", Helper.Encode(dtoDimension.MetaData.FieldName, Helper.EncodeType.HTMLEncode), Helper.Encode(dtoDimension.MetaDataBin.Name, Helper.EncodeType.HTMLEncode));
                        }
                        else
                        {
                            sbTTHtml.AppendFormat("<li>{0}</li>", Helper.Encode(dtoDimension.MetaData.FieldName, Helper.EncodeType.HTMLEncode));
                        }
                    }
                    sbTTHtml.Append("</ul>");
                }
                else
                {
                    sbTTHtml.Append("- none -");
                }
                sbTTHtml.Append("</div>");
            }

            // refresh interval html
            if (dtoVisualUnit.RefreshInterval > 0)
            {
                // The interval is printed as a count of minutes, so 15 gives 'every 15 minutes';
                // zero or below gives '- no -'.
                sbTTHtml.AppendFormat("<div class='padding-top-medium'></div><span class='strong sub-info'>Auto refresh:</span> <span>every {0} minutes</span>",
                                                        dtoVisualUnit.RefreshInterval.ToString()
                                     );
            }
            else
            {
                sbTTHtml.Append("<div class='padding-top-medium'></div><span class='strong sub-info'>Auto refresh:</span> <span>- no -</span>");
            }

            // Empty when the creator lookup did not succeed.
            sbTTHtml.AppendFormat("<div class='padding-top-medium'></div><span class='strong sub-info'>Created By:</span> <span>{0}</span>",
                                                    createdByUserName
                                 );

            // Both dates are formatted by Helper.GetDateTimeFormattedActual.
            sbTTHtml.AppendFormat("<div></div><span class='strong sub-info'>Created On:</span> <span>{0}</span>",
                                                    Helper.GetDateTimeFormattedActual(dtoVisualUnit.CreatedOn)
                                 );

            sbTTHtml.AppendFormat("<div></div><span class='strong sub-info'>Last Updated On:</span> <span>{0}</span>",
                                                    Helper.GetDateTimeFormattedActual(dtoVisualUnit.LastUpdatedOn)
                                 );

            // Closes the 'vu-tooltip-data' wrapper opened at the start.
            sbTTHtml.Append("</div>");

            // end - tooltip

            return sbTTHtml.ToString();
        }

        /// <summary>
        /// Returns one draggable li for the reorder list, holding a drag handle image, the encoded
        /// name and the encoded description, for units with at least one axis entry. Units with no
        /// axis entries, failed calls and exceptions all give an empty string, so those units get
        /// no entry in the reorder list.
        /// </summary>
        public static string BuildVisualUnitReorderInfo(int visualUnitId, ServiceClient serviceClient)
        {
            string visualUnitReorderInfoHtmlResult = string.Empty;

            try
            {
                Request_GetVisualUnit request_GetVisualUnit = new Request_GetVisualUnit();
                request_GetVisualUnit.VisualUnitId = visualUnitId;

                Response_GetVisualUnit response_GetVisualUnit = serviceClient.GetVisualUnit(request_GetVisualUnit);

                if (response_GetVisualUnit.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    StringBuilder sbVisualUnitInfo = new StringBuilder();

                    if (response_GetVisualUnit.VisualUnit.XAxisList.Count > 0
                            || response_GetVisualUnit.VisualUnit.YAxisList.Count > 0)
                    {
                        // START - the 'report' container
                        sbVisualUnitInfo.AppendFormat("<li id='vu_reorder_{0}'>", visualUnitId);

                        sbVisualUnitInfo.Append("<div class='vu-reorder-item'>");

                        sbVisualUnitInfo.Append("<img src='../images/drag-handle.png?v=2012-4' alt='Move' class='vu-reorder-drag-img' />");

                        sbVisualUnitInfo.AppendFormat("<div class='vu-reorder-name'>{0}</div> <div class='vu-reorder-desc'>{1}</div>",
                                                            Helper.Encode(response_GetVisualUnit.VisualUnit.Name, Helper.EncodeType.HTMLEncode),
                                                            Helper.Encode(response_GetVisualUnit.VisualUnit.Description, Helper.EncodeType.HTMLEncode));

                        sbVisualUnitInfo.Append("</div>");
                        sbVisualUnitInfo.Append("</li>");
                        // END - the 'report' container
                    }

                    // Empty when the axis test failed.
                    visualUnitReorderInfoHtmlResult = sbVisualUnitInfo.ToString();
                }
            }
            catch (Exception exception)
            {
                // Reported and swallowed; the caller receives an empty string.
                ValtaTo.Utilities.ErrorHandler.Instance.UIHandleError(exception);
            }

            return visualUnitReorderInfoHtmlResult;
        }
    }
}
