using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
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

		protected List<VisualUnitViewerType> GetAvailableChartTypes(DTO_VisualUnit dtoVisualUnit, ref ChartVariationType chartVariationType)
		{
			List<VisualUnitViewerType> availableChartTypeList = new List<VisualUnitViewerType>();

			switch (dtoVisualUnit.MeasureList.Count)
			{
				// Categorical
				case 1:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.OneDimOneMeasure1Break;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
						availableChartTypeList.Add(VisualUnitViewerType.LineChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.OneDimOneMeasure0Breaks;
						availableChartTypeList.Add(VisualUnitViewerType.Piechart);
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
						availableChartTypeList.Add(VisualUnitViewerType.LineChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 2 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 2))
					{
						chartVariationType = ChartVariationType.TwoDimOneMeasure0Breaks;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
						availableChartTypeList.Add(VisualUnitViewerType.LineChart);
					}
					else if (dtoVisualUnit.XAxisList.Count == 2 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.TwoDimOneMeasure1Break;
						availableChartTypeList.Add(VisualUnitViewerType.StackedBarChart);
					}
					else if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 2)
					{
						chartVariationType = ChartVariationType.TwoDimOneMeasure2Breaks;
						availableChartTypeList.Add(VisualUnitViewerType.StackedBarChart);
					}
					break;

				// Two measures 
				case 2:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.OneDimTwoMeasures1Break;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.OneDimTwoMeasures0Breaks;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					break;

				// Three measures 
				case 3:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.OneDimThreeMeasures1Break;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.OneDimThreeMeasures0Breaks;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					break;

				// Four measures 
				case 4:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.OneDimFourMeasures1Break;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.OneDimFourMeasures0Breaks;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					break;

				// Five measures 
				case 5:
					if (dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 1)
					{
						chartVariationType = ChartVariationType.OneDimFiveMeasures1Break;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					else if ((dtoVisualUnit.XAxisList.Count == 1 && dtoVisualUnit.YAxisList.Count == 0)
							|| (dtoVisualUnit.XAxisList.Count == 0 && dtoVisualUnit.YAxisList.Count == 1))
					{
						chartVariationType = ChartVariationType.OneDimFiveMeasures0Breaks;
						availableChartTypeList.Add(VisualUnitViewerType.ColumnChart);
					}
					break;
			}

			return availableChartTypeList;
		}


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


		[WebMethod]
		public string RunVisualUnitChart(ClientDtoRequestObject.RunVisualUnitChart clientDtoRequest)
		{
			ClientDtoResponseObject.RunVisualUnitChart clientDtoResponse = new ClientDtoResponseObject.RunVisualUnitChart();
			int visualUnitId = clientDtoRequest.visualUnitId;
			int tempVisualUnitId = clientDtoRequest.tempVisualUnitId;
			int viewerTypeId = clientDtoRequest.viewerType;
			VisualUnitViewerType viewerType = Helper.EnumParse<VisualUnitViewerType>(viewerTypeId);
			DTO_VisualUnit dtoVisualUnit = null;
			List<VisualUnitViewerType> availableChartTypeList = new List<VisualUnitViewerType>();
			int totalRows = 0;
			ChartVariationType chartVariationType = 0;
			ServiceClient serviceClient = new ServiceClient();

			try
			{
				// Run visual unit
				serviceClient.AssertContext();

				Request_RunVisualUnitWithId reqRunVisualUnit = new Request_RunVisualUnitWithId();
				reqRunVisualUnit.VisualUnitId = tempVisualUnitId == -1 ? visualUnitId : tempVisualUnitId;
				reqRunVisualUnit.ViewerType = viewerType;
				reqRunVisualUnit.ChartSwitch = clientDtoRequest.chartSwitch;

				string activeVisualUnitId = serviceClient.SignedInUserContext.SignedInUserId + "_" + reqRunVisualUnit.VisualUnitId; // each user's runs are cached apart
				Response_RunVisualUnitWithId respRunVisualUnit = null;

				// Get cached version of VU being run if forceRefresh has not been specified
				if (HttpContext.Current.Cache[VUCacheKey + activeVisualUnitId] == null || clientDtoRequest.forceRefresh == 1)
				{
					respRunVisualUnit = serviceClient.RunVisualUnitWithId(reqRunVisualUnit);
				}
				else
				{
					// Grab cached version of VU being run
					respRunVisualUnit = (Response_RunVisualUnitWithId)HttpContext.Current.Cache[VUCacheKey + activeVisualUnitId];

					// Keep track of user's viewer type preference

					Request_SaveUserVisualUnitViewerType reqSaveViewerType = new Request_SaveUserVisualUnitViewerType();
					reqSaveViewerType.VisualUnitId = respRunVisualUnit.VisualUnit.Id;
					reqSaveViewerType.UpdateViewerType = viewerType;

					serviceClient.SaveUserVisualUnitParams(reqSaveViewerType);

					// Make sure user sees updated viewer type on refresh
					respRunVisualUnit.ViewerType = viewerType;
				}

				// Run Succeeded
				if (respRunVisualUnit.Status.OperationStatus == MessageStatus.StatusType.Success)
				{
					DataSet dataSet = respRunVisualUnit.VisualUnitData;
					dtoVisualUnit = respRunVisualUnit.VisualUnit;
					totalRows = Helper.GetDataSetRowCount(dataSet);

					// Cache VU definition so that we don't have to hit the database everytime this VU is run
					if (dtoVisualUnit.RefreshInterval == 0)
					{
						HttpContext.Current.Cache.Insert(VUCacheKey + activeVisualUnitId, respRunVisualUnit, null,
														DateTime.Now.AddMinutes(5),
														System.Web.Caching.Cache.NoSlidingExpiration);
					}

					// Only process viewer data if resultset isn't empty
					if (totalRows > 0)
					{
						// Update available chart types collection based on # Dims and # Measures already defined
						availableChartTypeList = GetAvailableChartTypes(dtoVisualUnit, ref chartVariationType);

						if (availableChartTypeList.Count > 0)
						{
							// Get Chart Switch Settings
							DTO_ChartSwitch dtoChartSwitch = new DTO_ChartSwitch();
							DataSet dsUserVisualUnit = GetSpecificUserVisualUnitInfo(tempVisualUnitId == -1 ? visualUnitId : tempVisualUnitId, serviceClient);
							if (dsUserVisualUnit != null)
							{
								dtoChartSwitch.CategoryMetaDataId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(dsUserVisualUnit, "CategoryMetaDataId"));
								dtoChartSwitch.SeriesMetaDataId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(dsUserVisualUnit, "SeriesMetaDataId"));
								dtoChartSwitch.FilterMetaDataId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(dsUserVisualUnit, "FilterMetaDataId"));
							}
							// Display the viewer type the user specified...
							switch (viewerType)
							{
								// PIE CHART
								case VisualUnitViewerType.Piechart:
									RunVisualUnitChart_Pie(clientDtoRequest, clientDtoResponse, respRunVisualUnit);
									break;

								// BAR CHART
								case VisualUnitViewerType.ColumnChart:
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
							clientDtoResponse.totalRows = totalRows;
						}
					} // END if (totalRows > 0)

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
				ErrorHandler.Instance.UIHandleError(ex);
			}

			return JsonConvert.SerializeObject(clientDtoResponse);
		}


		protected bool RunVisualUnitChart_Pie(ClientDtoRequestObject.RunVisualUnitChart clientDtoRequest,
												ClientDtoResponseObject.RunVisualUnitChart clientDtoResponse,
												Response_RunVisualUnitWithId responseRunVisualUnit)
		{
			DataSet vuData = responseRunVisualUnit.VisualUnitData;
			DTO_VisualUnit dtoVisualUnit = responseRunVisualUnit.VisualUnit;

			if (Helper.GetDataSetRowCount(vuData) > 0)
			{
				DataTable resultTable = vuData.Tables[0];

				// The column names for X and Y are always the same for a given visual unit, its just the format display (when chart is generated)
				// that changes, therefore we get the column name once and only once.
				DTO_VisualUnitDetail dimension = null;

				DTO_VisualUnitDetail vuMeasure = dtoVisualUnit.MeasureList[0];
				string dataPointDimensionFieldName = string.Empty;
				string dataPointMeasureFieldName = string.Format("{0} {1}", vuMeasure.AggregateFunctionName, vuMeasure.MetaData.FieldName);

				// For pie charts, we either show a breakout by X or by Y, (not both) b/c ...well, its a pie chart
				if (dtoVisualUnit.XAxisList.Count == 1)
				{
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

				foreach (DataRow dr in dtSort.Rows)
				{
					if (count >= 200)
					{
						break;
					}

					ClientDtoResponseObject.ChartDataSeries cds = new ClientDtoResponseObject.ChartDataSeries();

					dimensionValue = dr[dataPointDimensionFieldName].ToString();

					// Default for NULL dimension values
					if (string.IsNullOrEmpty(dimensionValue))
					{
						dimensionValue = "(unknown)";
					}

					dimensionValueFormatted = GetFormattedDimensionDataPoint(dimension, dr.Table.Columns[dataPointDimensionFieldName], dimensionValue);
					cds.name = dimensionValueFormatted;
					DataColumn dc = dtSort.Columns[dataPointMeasureFieldName];
					cds.data.Add(GetChartMeasureDataPoint(vuMeasure.MetaData.DataType, Helper.ConvertToDouble(dr[dc].ToString())));
					clientDtoResponse.chartData.dataSeries.Add(cds);


					//drilldown info
					ClientDto.DrillThruDP dtdp = new ClientDto.DrillThruDP();
					dtdp.meId = vuMeasure.MetaDataId;
					dtdp.cellId = count.ToString();
					dtdp.vuDeId = vuMeasure.Id;
					ClientDto.DrillThruDimDP dim = new ClientDto.DrillThruDimDP();
					dim.mdId = dimension.MetaDataId;
					dim.mdBId = dimension.MetaDataBin.Id;
					dim.val = dimensionValueFormatted;
					dtdp.dimDPs.Add(dim);

					clientDtoResponse.drillThruDPList.Add(dtdp);
					count++;
				}

				clientDtoResponse.totalRows = dtSort.Rows.Count;

				if (clientDtoResponse.totalRows > count)
				{
					clientDtoResponse.maxCategoriesMessage = string.Format("Only first {0} of {1} <strong>{2}</strong> values are displayed.",
																			count, clientDtoResponse.totalRows, dataPointDimensionFieldName);
				}
			}

			if (clientDtoResponse.chartData.dataSeries.Count > 0)
			{
				clientDtoResponse.displayChart = true;
			}

			return true;
		}
	} //END class
} //END namespace
