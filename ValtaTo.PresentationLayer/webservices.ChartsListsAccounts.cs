/*
 * Serves the browser's JSON web methods for running a visual unit as a chart, for the metadata
 * lookups around it, and for user and role administration. Each web method creates a
 * ServiceClient, calls AssertContext, copies the client request onto a service request, copies the
 * service result into a client response object, and returns that object serialized with Json.NET.
 * statusCode is set to success only when the service reports Success; exceptions go to
 * ErrorHandler, and a response is still returned. RunVisualUnitChart is the only method with
 * shared state: it caches each run per user and unit, chooses chart types through
 * GetAvailableChartTypes, and hands rows to a per-chart builder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValtaTo.DataTransferObjects;
using ValtaTo.PresentationLayer;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;

using Newtonsoft.Json;
using System.Drawing.Imaging;
using System.Diagnostics;

using VisualUnitViewerType = ValtaTo.Utilities.Helper.VisualUnitViewerType;
using ChartVariationType = ValtaTo.Utilities.Helper.ChartVariationType;
using SortOrderViewType = ValtaTo.Utilities.Helper.SortOrderViewType;

namespace ValtaTo.PresentationLayer
{
	public partial class webservices : System.Web.Services.WebService
	{

		/// <summary>
		/// Classifies the unit by how many measures and how many X and Y axis entries it has,
		/// writes that class into chartVariationType, and returns the chart types that class
		/// supports. Example: 1 measure with 1 X entry and 0 Y entries gives C_1M_1X_or_1Y, with
		/// pie, column and line in that order. Any shape that no branch matches returns an empty
		/// list and leaves chartVariationType as the caller passed it. That includes no measures,
		/// six or more, or 1 measure with 2 X and 2 Y entries.
		/// </summary>
		protected List<VisualUnitViewerType> GetAvailableChartTypes(DTO_VisualUnit dtoVisualUnit, ref ChartVariationType chartVariationType)
		{
			List<VisualUnitViewerType> availableChartTypeList = new List<VisualUnitViewerType>();

			// Only measure counts 1 to 5 have cases. With two or more measures, only the 1X-and-1Y
			// shape and the single-axis shapes match, and both yield ColumnChart alone.
			switch (dtoVisualUnit.MeasureList.Count)
			{
				// Categorical
				case 1:
					// The both-axes test comes before the single-axis test, so 1 X plus 1 Y gets
					// column and line but never the pie-capable branch.
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						// Two dimensions on separate axes with one measure offers column and line
						// only.
						chartVariationType = ChartVariationType.C_1M_1X_and_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
						availableChartTypeList.Add(VisualUnitViewerType.LineChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						// Pie appears only in this branch, where exactly one axis holds exactly
						// one entry, because a pie has a single breakout.
						chartVariationType = ChartVariationType.C_1M_1X_or_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.Piechart);
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
						availableChartTypeList.Add(VisualUnitViewerType.LineChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 2 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 2))
					{
						// Two entries on the same axis, with the other axis empty, offers column
						// and line but no pie.
						chartVariationType = ChartVariationType.C_1M_2X_or_2Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
						availableChartTypeList.Add(VisualUnitViewerType.LineChart);
					}
					else if (dtoVisualUnit.XAxisList.Count == 2 && dtoVisualUnit.YAxisList.Count == 1)
					{
						// Three dimensions with one measure offers only the stacked bar. That is 2
						// X with 1 Y here, or 1 X with 2 Y in the next branch.
						chartVariationType = ChartVariationType.C_1M_2X_and_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.StackedBarChart);
					}
					else if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 2)
					{
						chartVariationType = ChartVariationType.C_1M_1X_and_2Y;
						availableChartTypeList.Add(VisualUnitViewerType.StackedBarChart);
					}
					// Falling through every test leaves the list empty for this measure count.
					break;

				// Two measures 
				case 2:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						// With several measures, each shape offers just the column chart, so the
						// client gets a one-item list.
						chartVariationType = ChartVariationType.C_2M_1X_and_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.C_2M_1X_or_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					break;

				// Three measures 
				case 3:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.C_3M_1X_and_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.C_3M_1X_or_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					break;

				// Four measures 
				case 4:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.C_4M_1X_and_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.C_4M_1X_or_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					break;

				// Five measures 
				case 5:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.C_5M_1X_and_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.C_5M_1X_or_1Y;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					break;
			}

			return availableChartTypeList;
		}


		/// <summary>
		/// Asks the service for the user's settings on one visual unit and returns the DataSet, or
		/// null when the status is anything but Success. RunVisualUnitChart reads the chart switch
		/// ids from it. Exceptions from the service call aren't caught here, so they reach the
		/// caller's catch.
		/// </summary>
		protected DataSet GetSpecificUserVisualUnitInfo(int visualUnitId, 
															ServiceClient serviceClient)
		{
			DataSet dsVisualUnitInfo = null;

			Request_GetSpecificUserVisualUnitInfo reqGetSpecificUserVisualUnitInfo = new Request_GetSpecificUserVisualUnitInfo();
			reqGetSpecificUserVisualUnitInfo.VisualUnitId = visualUnitId;

			Response_GetSpecificUserVisualUnitInfo respGetSpecificUserVisualUnitInfo = serviceClient.GetSpecificUserVisualUnitInfo(reqGetSpecificUserVisualUnitInfo);

			// Visual unit found
			if (respGetSpecificUserVisualUnitInfo.Status.OperationStatus == MessageStatus.StatusType.Success)
			{
				dsVisualUnitInfo = respGetSpecificUserVisualUnitInfo.UserVisualUnit;
			}

			return dsVisualUnitInfo;
		}


		/// <summary>
		/// Runs a visual unit and returns JSON with the chart data, the unit's definition, its
		/// available chart types, and two rendered action sections. A cached run is reused unless
		/// forceRefresh is 1. The requested viewer type picks which chart builder fills the chart
		/// data.
		/// </summary>
		[WebMethod]
		public string RunVisualUnitChart(ClientDtoRequestObject.RunVisualUnitChart clientDtoRequest)
		{
			ClientDtoResponseObject.RunVisualUnitChart clientDtoResponse = new ClientDtoResponseObject.RunVisualUnitChart();
			int visualUnitId = clientDtoRequest.visualUnitId;
			int tempVisualUnitId = clientDtoRequest.tempVisualUnitId;
			int viewerTypeId = clientDtoRequest.viewerType;
			// This is parsed before the try, so if it throws, this method's catch does not handle
			// it.
			VisualUnitViewerType viewerType = Helper.EnumParse<VisualUnitViewerType>(viewerTypeId);
			DTO_VisualUnit dtoVisualUnit = null;
			List<VisualUnitViewerType> availableChartTypeList = new List<VisualUnitViewerType>();
			int totalRows = 0;
			// Starts at the enum's zero value. It keeps that value when GetAvailableChartTypes
			// matches no shape, and is then sent as its ToString text.
			ChartVariationType chartVariationType = 0;
			// Created before the try so the catch can still read SignedInUserContext when it
			// rebuilds the action sections.
			ServiceClient serviceClient = new ServiceClient();

			try
			{
				// Run visual unit
				serviceClient.AssertContext();

				Request_RunVisualUnitWithId reqRunVisualUnit = new Request_RunVisualUnitWithId();
				// A tempVisualUnitId of -1 means the saved unit's id is run; any other value runs
				// the temporary id instead. The settings lookup below makes the same choice.
				reqRunVisualUnit.VisualUnitId = tempVisualUnitId == -1 ? visualUnitId : tempVisualUnitId;
				reqRunVisualUnit.ViewerType = viewerType;
				reqRunVisualUnit.ChartSwitch = clientDtoRequest.chartSwitch;

				string activeVisualUnitId = serviceClient.SignedInUserContext.SignedInUserId + "_" + reqRunVisualUnit.VisualUnitId; // each user's runs are cached apart
				// Grab cached version of VU being run (read once) if forceRefresh has not been specified
				Response_RunVisualUnitWithId respRunVisualUnit = clientDtoRequest.forceRefresh == 1 ? null : (Response_RunVisualUnitWithId)HttpContext.Current.Cache[VUCacheKey + activeVisualUnitId];
				// A forced refresh leaves respRunVisualUnit null, so it counts as a miss and the
				// unit is run again by the service.
				bool cached = respRunVisualUnit != null;

				if (!cached)
				{
					// On a miss, the viewer type travels inside the run request, so no separate
					// save is made.
					respRunVisualUnit = serviceClient.RunVisualUnitWithId(reqRunVisualUnit);
				}
				else
				{
					// Keep track of user's viewer type preference

					Request_SaveUserVisualUnitViewerType reqSaveViewerType = new Request_SaveUserVisualUnitViewerType();
					// On a hit the service never runs the unit, so this save is how the newly
					// chosen viewer type reaches it. The id comes from the cached definition.
					reqSaveViewerType.VisualUnitId = respRunVisualUnit.VisualUnit.Id;
					reqSaveViewerType.UpdateViewerType = viewerType;

					serviceClient.SaveUserVisualUnitParams(reqSaveViewerType);

					// Make sure user sees updated viewer type on refresh
					respRunVisualUnit.ViewerType = viewerType;
				}

				// Run Succeeded
				if (respRunVisualUnit.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					// These values are read the same way whether the response came from the cache
					// or from the service.
					DataSet dataSet = respRunVisualUnit.VisualUnitData;
					dtoVisualUnit = respRunVisualUnit.VisualUnit;
					// The row count decides below whether any chart work is done at all.
					totalRows = Helper.GetDataSetRowCount(dataSet);

					// Cache VU definition so that we don't have to hit the database everytime this VU is run;
					// a cached run keeps the expiry it was cached with
					if (!cached && dtoVisualUnit.RefreshInterval == 0)
					{
						// Only fresh runs of units whose RefreshInterval is 0 are stored, with an
						// absolute expiry five minutes from now. Insert replaces any entry under
						// the same key, which is how a forced refresh renews the cached copy.
						HttpContext.Current.Cache.Insert(VUCacheKey + activeVisualUnitId, respRunVisualUnit, null,
														DateTime.Now.AddMinutes(5),
														System.Web.Caching.Cache.NoSlidingExpiration);
					}

					// Only process viewer data if resultset isn't empty
					if (totalRows > 0)
					{
						// Update available chart types collection based on # Dims and # Measures already defined
						availableChartTypeList = GetAvailableChartTypes(dtoVisualUnit, ref chartVariationType);

						// When the unit's shape allows no chart, the chart fields stay unset, but
						// vuDetails and success are still returned below.
						if (availableChartTypeList.Count > 0)
						{
							// Get Chart Switch Settings
							DTO_ChartSwitch dtoChartSwitch = new DTO_ChartSwitch();
							// When the settings lookup fails or returns null, the chart switch DTO
							// keeps its default values.
							DataSet dsUserVisualUnit = GetSpecificUserVisualUnitInfo(tempVisualUnitId == -1 ? visualUnitId : tempVisualUnitId, serviceClient);
							if (dsUserVisualUnit != null)
							{
								// Category, series and filter ids are read by column name from the
								// settings DataSet. Only the bar, line and stacked bar builders
								// receive them; the pie builder does not.
								dtoChartSwitch.CategoryMetaDataId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(dsUserVisualUnit, "CategoryMetaDataId"));
								dtoChartSwitch.SeriesMetaDataId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(dsUserVisualUnit, "SeriesMetaDataId"));
								dtoChartSwitch.FilterMetaDataId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(dsUserVisualUnit, "FilterMetaDataId"));
							}
							// Display the viewer type the user specified...
							switch (viewerType)
							{
								// PIE CHART
								case VisualUnitViewerType.Piechart:
									// The requested viewer type is used as given, even if it isn't
									// in availableChartTypeList. A type outside these four cases
									// adds no chart data, but the fields below are still set.
									RunVisualUnitChart_Pie(clientDtoRequest, clientDtoResponse, respRunVisualUnit);
									break;

								// BAR CHART
								case VisualUnitViewerType.ColumnChart:
									// Bar, line and stacked bar also get the chart variation, so
									// they can lay out series according to the unit's shape.
									RunVisualUnitChart_Bar(clientDtoRequest, clientDtoResponse, respRunVisualUnit, chartVariationType, dtoChartSwitch);
									break;

								// LINE CHART
								case VisualUnitViewerType.LineChart:
									RunVisualUnitChart_Line(clientDtoRequest, clientDtoResponse, respRunVisualUnit, chartVariationType, dtoChartSwitch);
									break;

								// STACKED BAR CHART
								case VisualUnitViewerType.StackedBarChart:
									RunVisualUnitChart_StackedBar(clientDtoRequest, clientDtoResponse, respRunVisualUnit, chartVariationType, dtoChartSwitch);
									break;
							}

							// Let Tab know what type of visual unit this is
							clientDtoResponse.viewerType = viewerType;

							// Chart variation...useful for identifying chart behavior
							clientDtoResponse.chartVariationType = chartVariationType.ToString();

							// Available Chart Types...useful for modifying tab behavior
							clientDtoResponse.availableChartTypes = availableChartTypeList;

							// Export
							clientDtoResponse.exportChartFullUrl = string.Format("{0}/app/export-hl-chart.aspx",
																				Helper.GetFullyQualifiedApplicationPath());
							// This runs after the builder, so it overwrites any totalRows the
							// builder set, such as the sorted row count from the pie builder.
							clientDtoResponse.totalRows = totalRows;
						}
					} // END if (totalRows > 0)

					// Sent whenever the run succeeded, even with zero rows, so the client still
					// gets the definition when the result is empty.
					clientDtoResponse.vuDetails = dtoVisualUnit;
					clientDtoResponse.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}

				// Viewer Type + Control Section

				clientDtoResponse.actionsDisplayAsHtml = GetActionsDisplaySection(dtoVisualUnit,
																				visualUnitId,
																				serviceClient.SignedInUserContext,
																				viewerType,
																				availableChartTypeList,
																				totalRows,
																				clientDtoResponse.chartSwitch,
																				"N").ToString();
				// Both sections are built even when the run did not succeed. In that case
				// dtoVisualUnit is null, the chart type list is empty and totalRows is 0.
				clientDtoResponse.paramsActionsDisplayAsHtml = GetParamsActionsDisplaySection(dtoVisualUnit,
																							visualUnitId,
																							tempVisualUnitId,
																							serviceClient.SignedInUserContext,
																							viewerType,
																							availableChartTypeList,
																							totalRows,
																							clientDtoResponse.chartSwitch).ToString();

			}
			catch (Exception ex)
			{
				// The response keeps every field filled before the throw. statusCode stays unset
				// unless the success line had already run.
				ErrorHandler.Instance.UIHandleError(ex);
				// The sections may be what failed, so a second failure is handled here too
				try
				{
					// Rebuilt with the state reached at the throw. For example, dtoVisualUnit is
					// still null if the run call itself threw.
					clientDtoResponse.actionsDisplayAsHtml = GetActionsDisplaySection(dtoVisualUnit,
																					visualUnitId,
																					serviceClient.SignedInUserContext,
																					viewerType,
																					availableChartTypeList,
																					totalRows,
																					clientDtoResponse.chartSwitch,
																					"N").ToString();
					clientDtoResponse.paramsActionsDisplayAsHtml = GetParamsActionsDisplaySection(dtoVisualUnit,
																								visualUnitId,
																								tempVisualUnitId,
																								serviceClient.SignedInUserContext,
																								viewerType,
																								availableChartTypeList,
																								totalRows,
																								clientDtoResponse.chartSwitch).ToString();
				}
				catch (Exception exception)
				{
					ErrorHandler.Instance.UIHandleError(exception);
				}
			}

			// Returned on every path; the client tells success from failure by statusCode.
			return JsonConvert.SerializeObject(clientDtoResponse);
		}


		/// <summary>
		/// Builds a pie with one data series per dimension value, each holding that value's single
		/// measure, plus a drill-through entry for each slice. It uses the first measure and either
		/// the one X entry or the first Y entry, sorts rows by the dimension, and stops after
		/// Helper.MaxXAxisCategories slices. It always returns true; displayChart is set only when
		/// at least one series was added.
		/// </summary>
		protected bool RunVisualUnitChart_Pie(ClientDtoRequestObject.RunVisualUnitChart clientDtoRequest,
												ClientDtoResponseObject.RunVisualUnitChart clientDtoResponse,
												Response_RunVisualUnitWithId responseRunVisualUnit)
		{
			DataSet vuData = responseRunVisualUnit.VisualUnitData;
			DTO_VisualUnit dtoVisualUnit = responseRunVisualUnit.VisualUnit;

			// With no rows, nothing is added and displayChart stays unset.
			if (Helper.GetDataSetRowCount(vuData) > 0)
			{
				DataTable resultTable = vuData.Tables[0];

				// The column names for X and Y are always the same for a given visual unit, its just the format display (when chart is generated)
				// that changes, therefore we get the column name once and only once.
				DTO_VisualUnitDetail dimension = null;

				DTO_VisualUnitDetail vuMeasure = dtoVisualUnit.MeasureList[0];
				string dataPointDimensionFieldName = string.Empty;
				// A measure's result column is named by its aggregate name, a space, then its
				// field name. For example, aggregate SUM on field Amount reads the column "SUM
				// Amount".
				string dataPointMeasureFieldName = string.Format("{0} {1}", vuMeasure.AggregateFunctionName, vuMeasure.MetaData.FieldName);

				// For pie charts, we either show a breakout by X or by Y, (not both) b/c ...well, its a pie chart
				if (dtoVisualUnit.XAxisList.Count == 1)
				{
					// X is used when it has exactly one entry; otherwise the first Y entry is
					// taken. Indexing [0] throws if YAxisList is then empty.
					dimension = dtoVisualUnit.XAxisList[0];
				}
				else
				{
					dimension = dtoVisualUnit.YAxisList[0];
				}

				// Set correct field name to extract for dimension points
				dataPointDimensionFieldName = GetBinnedFieldName(dimension);

				// Titles
				clientDtoResponse.chartData.xAxis.title = dataPointDimensionFieldName;
				clientDtoResponse.chartData.yAxis.title = GetFormattedMeasureName(vuMeasure); // Straight up measurename

				// Sort internal datatable
				DataTable dtSort = SortDataTable(resultTable, string.Format("{0} {1}", dataPointDimensionFieldName, GetSortOrder(SortOrderViewType.ByMeasureCalc, dimension)));

				// Create data series that data is plotted
				// We only include 1 datapoint at a time so that sorting can be preserved for charts (requirement)
				int count = 1;
				string dimensionValue = string.Empty;
				string dimensionValueFormatted = string.Empty;

				// Each row becomes its own series, in sorted order. count starts at 1, so it also
				// serves as the slice's cell id.
				foreach (DataRow dr in dtSort.Rows)
				{
					// With a limit of 25, rows are added while count runs from 1 to 25, and the
					// loop breaks when count reaches 26.
					if (count > Helper.MaxXAxisCategories)
					{
						break;
					}

					ClientDtoResponseObject.ChartDataSeries cds = new ClientDtoResponseObject.ChartDataSeries();

					// A DBNull value gives an empty string from ToString, so null dimension values
					// fall into the default just below.
					dimensionValue = dr[dataPointDimensionFieldName].ToString();

					// Default for NULL dimension values
					if (string.IsNullOrEmpty(dimensionValue))
					{
						dimensionValue = "(unknown)";
					}

					// The same formatted text becomes the slice name and the drill-through value,
					// so the two always match.
					dimensionValueFormatted = GetFormattedDimensionDataPoint(dimension, dr.Table.Columns[dataPointDimensionFieldName], dimensionValue);
					cds.name = dimensionValueFormatted;
					DataColumn dc = dtSort.Columns[dataPointMeasureFieldName];
					// The cell text is converted to a double and passed with the measure's data
					// type; GetChartMeasureDataPoint decides the plotted form.
					cds.data.Add(GetChartMeasureDataPoint(vuMeasure.MetaData.DataType, Helper.ConvertToDouble(dr[dc].ToString())));
					clientDtoResponse.chartData.dataSeries.Add(cds);


					//drilldown info
					ClientDto.DrillThruDP dtdp = new ClientDto.DrillThruDP();
					// These ids tie the slice back to its measure's metadata and its visual unit
					// detail entry. The dimension part below adds the dimension's metadata and
					// bin.
					dtdp.meId = vuMeasure.MetaDataId;
					// The slice's 1-based position in the sorted output; for example, the third
					// slice gets "3".
					dtdp.cellId = count.ToString();
					dtdp.vuDeId = vuMeasure.Id;
					ClientDto.DrillThruDimDP dim = new ClientDto.DrillThruDimDP();
					dim.mdId = dimension.MetaDataId;
					dim.mdBId = dimension.MetaDataBin.Id;
					dim.val = dimensionValueFormatted;
					dtdp.dimDPs.Add(dim);

					// Drill-through entries are added in step with the series, so entry n always
					// belongs to slice n.
					clientDtoResponse.drillThruDPList.Add(dtdp);
					count++;
				}

				// Counts every sorted row, not only the ones shown.
				clientDtoResponse.totalRows = dtSort.Rows.Count;

				// count - 1 is the number of slices added. With 30 rows and a limit of 25, count
				// ends at 26, so 25 are shown and the message reads "Only first 25 of 30". With 10
				// rows, count ends at 11, and 10 is not greater than 10, so no message is set.
				if (clientDtoResponse.totalRows > count - 1)
				{
					clientDtoResponse.maxCategoriesMessage = string.Format("Only first {0} of {1} <strong>{2}</strong> values are displayed.",
																			count - 1, clientDtoResponse.totalRows, dataPointDimensionFieldName);
				}
			}

			// A pie is flagged for display only when at least one slice was added.
			if (clientDtoResponse.chartData.dataSeries.Count > 0)
			{
				clientDtoResponse.displayChart = true;
			}

			return true;
		}

		/// <summary>
		/// Returns the measure metadata list; nothing in the client request is read. On a failed
		/// status or an exception, the response keeps its default statusCode and has no list.
		/// </summary>
		[WebMethod]
		public string GetMeasureList(ClientDtoRequestObject.GetMeasureList clientDtoRequest)
		{
			ClientDtoResponseObject.GetMeasureList responseData = new ClientDtoResponseObject.GetMeasureList();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Response_GetMetaDataMeasureList response = client.GetMetaDataMeasureList(new Request_GetMetaDataMeasureList());
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					// The service's list is passed through unchanged for the client to build its
					// picker.
					responseData.measureList = response.MetaDataList;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		/// <summary>
		/// Follows the same flow as GetMeasureList, for dimension metadata.
		/// </summary>
		[WebMethod]
		public string GetDimensionList(ClientDtoRequestObject.GetDimensionList clientDtoRequest)
		{
			ClientDtoResponseObject.GetDimensionList responseData = new ClientDtoResponseObject.GetDimensionList();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Response_GetMetaDataDimensionList response = client.GetMetaDataDimensionList(new Request_GetMetaDataDimensionList());
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.dimensionList = response.MetaDataList;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		/// <summary>
		/// Returns the metadata fields that can be filtered on; the client request is not read.
		/// </summary>
		[WebMethod]
		public string GetFilterableList(ClientDtoRequestObject.GetFilterableList clientDtoRequest)
		{
			ClientDtoResponseObject.GetFilterableList responseData = new ClientDtoResponseObject.GetFilterableList();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Response_GetMetaDataFilterableList response = client.GetMetaDataFilterableList(new Request_GetMetaDataFilterableList());
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.filterableList = response.MetaDataList;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string GetAggregateList(ClientDtoRequestObject.GetAggregateList clientDtoRequest)
		{
			ClientDtoResponseObject.GetAggregateList responseData = new ClientDtoResponseObject.GetAggregateList();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_GetMetaDataAggregateList request = new Request_GetMetaDataAggregateList();
				// The client sends the data type as a number, and the aggregates returned depend
				// on that type.
				request.DataType = Helper.EnumParse<Helper.HLDataType>(clientDtoRequest.hlDataType);

				Response_GetMetaDataAggregateList response = client.GetMetaDataAggregateList(request);
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.aggregateList = response.AggregateList;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string GetBinList(ClientDtoRequestObject.GetBinList clientDtoRequest)
		{
			ClientDtoResponseObject.GetBinList responseData = new ClientDtoResponseObject.GetBinList();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_GetMetaDataBinList request = new Request_GetMetaDataBinList();
				// Bins are listed for one metadata field, identified by metaDataId.
				request.MetaDataId = clientDtoRequest.metaDataId;

				Response_GetMetaDataBinList response = client.GetMetaDataBinList(request);
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.binList = response.BinList;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string GetFilterValueList(ClientDtoRequestObject.GetFilterValueList clientDtoRequest)
		{
			ClientDtoResponseObject.GetFilterValueList responseData = new ClientDtoResponseObject.GetFilterValueList();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_GetMetaDataValueList request = new Request_GetMetaDataValueList();
				request.MetaDataId = clientDtoRequest.metaDataId;
				// The typed text is passed through as it is; any matching is done by the service.
				request.FilterValueText = clientDtoRequest.filterValueText;

				Response_GetMetaDataValueList response = client.GetMetaDataValueList(request);
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					// The service returns every matching value, so the total is the list's count
					responseData.totalValuesCount = response.ValueList.Count;
					responseData.filterValueList = response.ValueList;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string FilterSearchListMetaDataValue(ClientDtoRequestObject.FilterSearchListMetaDataValue clientDtoRequest)
		{
			ClientDtoResponseObject.FilterSearchListMetaDataValue responseData = new ClientDtoResponseObject.FilterSearchListMetaDataValue();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_GetFilterSearchListMetaDataValue request = new Request_GetFilterSearchListMetaDataValue();
				request.MetaDataId = clientDtoRequest.metaDataId;
				// The chosen filter values go with the metadata id, and the service returns the
				// metadata values that match them.
				request.FilterValues = clientDtoRequest.filterValues;

				Response_GetFilterSearchListMetaDataValue response = client.GetFilterSearchListMetaDataValue(request);
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.metaDataValues = response.ValueList;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string FindProviders(ClientDtoRequestObject.FindProviders clientDtoRequest)
		{
			ClientDtoResponseObject.FindProviders responseData = new ClientDtoResponseObject.FindProviders();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_GetProviders request = new Request_GetProviders();
				// The search text goes to the service unchanged; the count below is simply the
				// size of the returned list.
				request.FindText = clientDtoRequest.findText;

				Response_GetProviders response = client.GetProviders(request);
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					// The service returns every match, so the total is the list's count
					responseData.totalProvidersCount = response.Providers.Count;
					responseData.providersData = response.Providers;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		/// <summary>
		/// Lists the users of one status, as data and as a table whose rows carry the user ids.
		/// </summary>
		[WebMethod]
		public string GetUsersByStatus(ClientDtoRequestObject.GetUsersByStatus clientDtoRequest)
		{
			ClientDtoResponseObject.GetUsersByStatus responseData = new ClientDtoResponseObject.GetUsersByStatus();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_GetUsers_UserStatus request = new Request_GetUsers_UserStatus();
				request.UserStatus = clientDtoRequest.userStatus;

				Response_GetUsers_UserStatus response = client.GetUsers_UserStatus(request);
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					StringBuilder sbResult = new StringBuilder();

					// Styling done in CSS
					sbResult.Append("<table id='table_users' class='users-table'>");

					// Users are written one row each, in the service's order. usersData and the
					// table rows stay in the same order, and the count below is the list's size.
					foreach (DataRow dataUser in Helper.GetDataSetRows(response.Users))
					{
						DTO_User user = new DTO_User();
						user.FirstName = Helper.GetDataRowFieldValue(dataUser, "FirstName");
						user.LastName = Helper.GetDataRowFieldValue(dataUser, "LastName");
						user.EmailAddress = Helper.GetDataRowFieldValue(dataUser, "EmailAddress");
						user.RoleId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(dataUser, "RoleId"));
						user.GroupId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(dataUser, "GroupId"));
						responseData.usersData.Add(user);

						// <tr id='row_user_{0}'>
						sbResult.AppendFormat("<tr id='row_user_{0}'>", Helper.ConvertToInt32(Helper.GetDataRowFieldValue(dataUser, "Id")));
						// Each text cell is HTML-encoded before it goes into the markup, including
						// organization and provider id, which aren't kept in usersData.
						sbResult.AppendFormat("<td class='user-name'>{0} {1}</td>", Helper.Encode(user.FirstName, Helper.EncodeType.HTMLEncode), Helper.Encode(user.LastName, Helper.EncodeType.HTMLEncode));
						sbResult.AppendFormat("<td class='user-email'>{0}</td>", Helper.Encode(user.EmailAddress, Helper.EncodeType.HTMLEncode));
						sbResult.AppendFormat("<td class='user-organization'>{0}</td>", Helper.Encode(Helper.GetDataRowFieldValue(dataUser, "OrganizationName"), Helper.EncodeType.HTMLEncode));
						sbResult.AppendFormat("<td class='user-npi'>{0}</td>", Helper.Encode(Helper.GetDataRowFieldValue(dataUser, "NationalProviderID"), Helper.EncodeType.HTMLEncode));
						sbResult.Append("</tr>");
					}

					// The table is closed even when there are no users, so the client gets an
					// empty table rather than nothing.
					sbResult.Append("</table>");

					responseData.usersCount = responseData.usersData.Count;
					responseData.usersTableData = sbResult.ToString();
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		/// <summary>
		/// Approves a user through UserAccount; the service e-mails the user the approval, with the
		/// comment.
		/// </summary>
		[WebMethod]
		public string ApproveUserAccount(ClientDtoRequestObject.ApproveUserAccount clientDtoRequest)
		{
			ClientDtoRequestObject.UserAccount userAccount = new ClientDtoRequestObject.UserAccount();
			userAccount.userId = clientDtoRequest.userId;
			userAccount.roleId = clientDtoRequest.roleId;
			userAccount.groupId = clientDtoRequest.groupId;
			userAccount.nationalProviderID = clientDtoRequest.nationalProviderID;
			userAccount.organizationName = clientDtoRequest.organizationName;
			userAccount.makePowerUser = clientDtoRequest.makePowerUser;
			userAccount.allowDataExport = clientDtoRequest.allowDataExport;
			userAccount.allowPatientLookup = clientDtoRequest.allowPatientLookup;
			userAccount.comment = clientDtoRequest.comment;
			// The status is always set to Approved, whatever the client sent; every other field is
			// copied one to one from the approval request.
			userAccount.userNewStatus = (int)Helper.UserStatus.Approved;
			// No attributes: the user's attribute values and provider stay as they are
			userAccount.attributes = null;

			// Both responses carry the status only, so they serialize alike
			return UserAccount(userAccount);
		}

		/// <summary>
		/// Saves an administrator's changes to a user; userNewStatus 0 keeps the status.
		/// </summary>
		[WebMethod]
		public string UserAccount(ClientDtoRequestObject.UserAccount clientDtoRequest)
		{
			ClientDtoResponseObject.UserAccount responseData = new ClientDtoResponseObject.UserAccount();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_EditUser request = new Request_EditUser();
				request.UserId = clientDtoRequest.userId;
				// When makePowerUser is true, the role becomes PowerUser and the sent roleId is
				// ignored; otherwise roleId is passed on as given.
				request.RoleId = clientDtoRequest.makePowerUser ? (int)Helper.UserType.PowerUser : clientDtoRequest.roleId;
				request.GroupId = clientDtoRequest.groupId;
				request.UserNewStatus = clientDtoRequest.userNewStatus;
				request.OrganizationName = clientDtoRequest.organizationName;
				request.NationalProviderID = clientDtoRequest.nationalProviderID;
				request.AllowPatientLookup = clientDtoRequest.allowPatientLookup;
				request.AllowDataExport = clientDtoRequest.allowDataExport;
				request.Comment = clientDtoRequest.comment;
				request.ProviderId = clientDtoRequest.providerId;
				// Attributes become a dictionary from metaDataId to its value ids. A repeated
				// metaDataId makes ToDictionary throw, which the catch logs, and success is not
				// set. A null list stays null.
				request.Attributes = clientDtoRequest.attributes == null ? null : clientDtoRequest.attributes.ToDictionary(a => a.metaDataId, a => a.metaDataValueIds);

				// The whole service status is returned, so the client can show the service's
				// messages and not just the success flag.
				responseData.status = client.EditUser(request).Status;
				if (responseData.status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string RejectUserAccount(ClientDtoRequestObject.RejectUserAccount clientDtoRequest)
		{
			ClientDtoResponseObject.RejectUserAccount responseData = new ClientDtoResponseObject.RejectUserAccount();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_RejectUser request = new Request_RejectUser();
				request.UserId = clientDtoRequest.userId;

				// As with the other account calls, the full status goes back, so a refusal from
				// the service reaches the client with its messages.
				responseData.status = client.RejectUser(request).Status;
				if (responseData.status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string DeleteUserAccount(ClientDtoRequestObject.DeleteUserAccount clientDtoRequest)
		{
			ClientDtoResponseObject.DeleteUserAccount responseData = new ClientDtoResponseObject.DeleteUserAccount();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_DeleteUser request = new Request_DeleteUser();
				request.UserId = clientDtoRequest.userId;

				// Deletion follows the same status-only pattern as rejection.
				responseData.status = client.DeleteUser(request).Status;
				if (responseData.status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		/// <summary>
		/// An administrator sets a user's password. On failure the status carries the messages
		/// under Password and ReenterPassword.
		/// </summary>
		[WebMethod]
		public string ChangeUserPassword(ClientDtoRequestObject.ChangeUserPassword clientDtoRequest)
		{
			ClientDtoResponseObject.ChangeUserPassword responseData = new ClientDtoResponseObject.ChangeUserPassword();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_ChangeUserPassword request = new Request_ChangeUserPassword();
				request.EmailAddress = clientDtoRequest.emailAddress;
				request.Password = clientDtoRequest.password;
				// Both entries are sent together; any check that they match is left to the
				// service.
				request.ReenterPassword = clientDtoRequest.reenterPassword;

				responseData.status = client.ChangeUserPassword(request).Status;
				if (responseData.status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string GetRoles(ClientDtoRequestObject.GetRoles clientDtoRequest)
		{
			ClientDtoResponseObject.GetRoles responseData = new ClientDtoResponseObject.GetRoles();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Response_GetUserRoles response = client.GetUserRoles(new Request_GetUserRoles());
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					// Only the first table is sent, and Json.NET writes a DataTable as an array of
					// row objects. A DataSet with no tables throws here and lands in the catch.
					responseData.userRolesData = response.UserRoles.Tables[0];
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string GetGroups(ClientDtoRequestObject.GetGroups clientDtoRequest)
		{
			ClientDtoResponseObject.GetGroups responseData = new ClientDtoResponseObject.GetGroups();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Response_GetUserGroups response = client.GetUserGroups(new Request_GetUserGroups());
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					// Same as GetRoles: the first table of the service's DataSet goes out as rows.
					responseData.userGroupsData = response.UserGroups.Tables[0];
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string GetUserAttributes(ClientDtoRequestObject.GetUserAttributes clientDtoRequest)
		{
			ClientDtoResponseObject.GetUserAttributes responseData = new ClientDtoResponseObject.GetUserAttributes();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				// No UserId is set on this request, unlike in GetUserSavedAttributes. This method
				// reads the field and value lists rather than the saved values.
				Response_GetUserAttributes response = client.GetUser_Attributes(new Request_GetUserAttributes());
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.userAttributesFieldList = response.UserAttributesFieldList;
					responseData.userAttributesValueList = response.UserAttributesValueList;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		/// <summary>
		/// The attribute values a user (the signed-in one when UserId is -1) has saved, and the
		/// user's provider.
		/// </summary>
		[WebMethod]
		public string GetUserSavedAttributes(ClientDtoRequestObject.GetUserSavedAttributes clientDtoRequest)
		{
			ClientDtoResponseObject.GetUserSavedAttributes responseData = new ClientDtoResponseObject.GetUserSavedAttributes();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_GetUserAttributes request = new Request_GetUserAttributes();
				request.UserId = clientDtoRequest.UserId;

				Response_GetUserAttributes response = client.GetUser_Attributes(request);
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.userSavedAttributes = response.UserSavedAttributes;
					// A ProviderId of -1 means no provider, so the second call is skipped. If that
					// call returns a null provider, the provider fields stay unset but success is
					// still reported.
					if (response.ProviderId != -1)
					{
						DTO_Provider provider = client.GetProviderInfo(new Request_GetProviderInfo() { ProviderId = response.ProviderId }).Provider;
						if (provider != null)
						{
							responseData.providerId = provider.ProviderId;
							responseData.providerFullName = provider.FullName;
						}
					}
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string ChangeSettingsEmailNotifications(ClientDtoRequestObject.ChangeSettingsEmailNotifications clientDtoRequest)
		{
			ClientDtoResponseObject.ChangeSettingsEmailNotifications responseData = new ClientDtoResponseObject.ChangeSettingsEmailNotifications();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_ChangeSettingsEmailNotifications request = new Request_ChangeSettingsEmailNotifications();
				// The four notification flags are copied one to one; the service status decides
				// success.
				request.EmailSummaryReport = clientDtoRequest.emailSummaryReport;
				request.EmailNewNotes = clientDtoRequest.emailNewNotes;
				request.EmailNewDictValues = clientDtoRequest.emailNewDictValues;
				request.EmailListenerActivity = clientDtoRequest.emailListenerActivity;

				responseData.status = client.ChangeSettingsEmailNotifications(request).Status;
				if (responseData.status.OperationStatus == MessageStatus.StatusType.Success)
				{
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		[WebMethod]
		public string GetNotifications(ClientDtoRequestObject.GetNotifications clientDtoRequest)
		{
			ClientDtoResponseObject.GetNotifications responseData = new ClientDtoResponseObject.GetNotifications();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Response_GetNotifications response = client.GetNotifications(new Request_GetNotifications());
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					// The request sends nothing, so which messages come back depends on the
					// signed-in context alone.
					responseData.notificationMessages = response.NotificationMessages;
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}

		/// <summary>
		/// Lists the dashboards given to a role as a table whose rows carry the dashboard ids.
		/// </summary>
		[WebMethod]
		public string GetRoleDashBoards(ClientDtoRequestObject.GetRoleDashBoards clientDtoRequest)
		{
			ClientDtoResponseObject.GetRoleDashBoards responseData = new ClientDtoResponseObject.GetRoleDashBoards();

			try
			{
				ServiceClient client = new ServiceClient();
				client.AssertContext();

				Request_GetRoleDashBoards_Details request = new Request_GetRoleDashBoards_Details();
				request.RoleId = clientDtoRequest.roleId;

				Response_GetRoleDashBoards_Details response = client.GetRoleDashBoards_Details(request);
				if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					StringBuilder sbResult = new StringBuilder();

					// Styling done in CSS
					sbResult.Append("<table id='table_role_dashboards' class='role-dashboards-table'>");

					// Rows are written in the service's order, with the dashboard id in the row
					// id; for example, DashBoardId 3 gives row_role_dashboard_3. Name and
					// description are HTML-encoded.
					foreach (DataRow dataDashBoard in Helper.GetDataSetRows(response.DashBoards))
					{
						// <tr id='row_role_dashboard_{0}'>
						sbResult.AppendFormat("<tr id='row_role_dashboard_{0}'>", Helper.ConvertToInt32(Helper.GetDataRowFieldValue(dataDashBoard, "DashBoardId")));
						sbResult.AppendFormat("<td class='role-dashboard-name'>{0}</td>", Helper.Encode(Helper.GetDataRowFieldValue(dataDashBoard, "Name"), Helper.EncodeType.HTMLEncode));
						sbResult.AppendFormat("<td class='role-dashboard-description'>{0}</td>", Helper.Encode(Helper.GetDataRowFieldValue(dataDashBoard, "Description"), Helper.EncodeType.HTMLEncode));
						sbResult.Append("</tr>");
					}

					sbResult.Append("</table>");

					// The count comes from the DataSet row-count helper, separately from the rows
					// loop above.
					responseData.roleDashBoardsCount = Helper.GetDataSetRowCount(response.DashBoards);
					responseData.roleDashBoardsData = sbResult.ToString();
					responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(responseData);
		}
	} //END class
} //END namespace
