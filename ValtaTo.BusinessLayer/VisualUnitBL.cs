// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for visual units: their definitions (VisualUnit and VisualUnitDetail rows)
    /// and running them through the data layer's query engine. A preview unit (Preview = 'Y') is
    /// the signed-in user's working copy while a unit is created or explored; each new one
    /// replaces the user's previous previews.
    /// </summary>
    public class VisualUnitBL
    {
        /// <summary>
        /// Id of the synthetic "- personalized via user setting -" value (MetaDataDAL), which
        /// filters by the signed-in user's own attribute value.
        /// </summary>
        private const int PersonalizedValueId = 900001;

        #region UpdateUserVisualUnitViewertype

        /// <summary>
        /// Method to keep the viewer type the signed-in user chose for a visual unit.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_SaveUserVisualUnitViewerType</returns>
        public Response_SaveUserVisualUnitViewerType UpdateUserVisualUnitViewertype(Request_SaveUserVisualUnitViewerType request, ServiceRequest userContext)
        {
            Response_SaveUserVisualUnitViewerType response = new Response_SaveUserVisualUnitViewerType();
            try
            {
                UserVisualUnitDAL userVisualUnitDAL = new UserVisualUnitDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    userVisualUnitDAL.UserId = userContext.SignedInUserId;
                    userVisualUnitDAL.VisualUnitId = request.VisualUnitId;
                    userVisualUnitDAL.ViewerType = (int)request.UpdateViewerType;
                    if (userVisualUnitDAL.UpdateUserVisualUnit() > 0)          // INSERT or UPDATE
                    {
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region RunVisualUnitWithId

        /// <summary>
        /// Method to run a stored visual unit in the viewer asked for (the user's last viewer, or
        /// the unit's default, when none is given). The viewer and chart switch are kept as the
        /// user's settings for the unit.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_RunVisualUnitWithId</returns>
        public Response_RunVisualUnitWithId RunVisualUnitWithId(Request_RunVisualUnitWithId request, ServiceRequest userContext)
        {
            Response_RunVisualUnitWithId response = new Response_RunVisualUnitWithId();
            try
            {
                int userId = userContext.SignedInUserId;
                DTO_VisualUnit visualUnit = GetVisualUnit(request.VisualUnitId, userId);
                if (visualUnit == null)
                {
                    return response;
                }

                Helper.VisualUnitViewerType viewerType = request.ViewerType;
                if (viewerType == Helper.VisualUnitViewerType.Unknown)
                {
                    DataSet dsUserVisualUnit = new UserVisualUnitDAL().GetSpecificUserVisualUnitInfo(userId, visualUnit.Id);
                    viewerType = Helper.GetDataSetRowCount(dsUserVisualUnit) > 0
                        ? Helper.EnumParse<Helper.VisualUnitViewerType>(Helper.GetDataSetFieldValue(dsUserVisualUnit, "ViewerType"))
                        : visualUnit.ViewerType;
                }

                DDTO_RunVisualUnitResult result = new VisualUnitDAL().RunVisualUnitWithParams(GetVisualUnitDef(visualUnit, viewerType, userId), false);

                UserVisualUnitDAL userVisualUnitDAL = new UserVisualUnitDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    userVisualUnitDAL.UserId = userId;
                    userVisualUnitDAL.VisualUnitId = visualUnit.Id;
                    userVisualUnitDAL.ViewerType = (int)viewerType;
                    if (request.ChartSwitch != null)
                    {
                        userVisualUnitDAL.ApplySwitchValues = true;
                        userVisualUnitDAL.CategoryMetaDataId = request.ChartSwitch.CategoryMetaDataId;
                        userVisualUnitDAL.SeriesMetaDataId = request.ChartSwitch.SeriesMetaDataId;
                        userVisualUnitDAL.FilterMetaDataId = request.ChartSwitch.FilterMetaDataId;
                    }
                    userVisualUnitDAL.UpdateUserVisualUnit();          // INSERT or UPDATE
                    ts.Complete();
                }

                response.VisualUnit = visualUnit;
                response.VisualUnitData = result.VisualUnitData;
                response.ViewerType = result.ViewerType;
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region RunVisualUnitWithParams

        /// <summary>
        /// Method to run a visual unit definition that is not stored; a measure without an
        /// aggregate takes the default aggregate of its data type, as a stored one does.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_RunVisualUnitWithParams</returns>
        public Response_RunVisualUnitWithParams RunVisualUnitWithParams(Request_RunVisualUnitWithParams request, ServiceRequest userContext)
        {
            Response_RunVisualUnitWithParams response = new Response_RunVisualUnitWithParams();
            try
            {
                foreach (DTO_VisualUnitDetail measure in request.VisualUnit.MeasureList.Where(m => m.AggregateFunction == Helper.HLAggregateFunction.None))
                {
                    measure.AggregateFunction = GetDefaultAggregateFunction(measure.MetaDataId);
                    measure.AggregateFunctionName = measure.AggregateFunction.ToString();
                }
                DDTO_RunVisualUnitResult result = new VisualUnitDAL().RunVisualUnitWithParams(GetVisualUnitDef(request.VisualUnit, request.ViewerType, userContext.SignedInUserId), false);
                response.VisualUnitData = result.VisualUnitData;
                response.ViewerType = result.ViewerType;
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region CreateVisualUnit

        /// <summary>
        /// Method to start a new visual unit: a preview unit holding the default measures and
        /// dimensions (MetaData.AddNewVUDefault = 'Y'), each measure with its type's default
        /// aggregate.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_CreateVisualUnit</returns>
        public Response_CreateVisualUnit CreateVisualUnit(Request_CreateVisualUnit request, ServiceRequest userContext)
        {
            Response_CreateVisualUnit response = new Response_CreateVisualUnit();
            try
            {
                MetaDataDAL metaDataDAL = new MetaDataDAL();
                DTO_VisualUnit visualUnit = new DTO_VisualUnit();
                visualUnit.Name = "New Visual Unit";
                visualUnit.ViewerType = Helper.VisualUnitViewerType.Table;
                foreach (DDTO_MetaData metaData in metaDataDAL.GetAddNewVUMetaData('M'))
                {
                    visualUnit.MeasureList.Add(new DTO_VisualUnitDetail() { MetaDataId = metaData.FieldKey });
                }
                foreach (DDTO_MetaData metaData in metaDataDAL.GetAddNewVUMetaData('D'))
                {
                    visualUnit.XAxisList.Add(new DTO_VisualUnitDetail() { MetaDataId = metaData.FieldKey });
                }

                using (TransactionScope ts = new TransactionScope())
                {
                    response.TempVisualUnitId = SavePreviewVisualUnit(visualUnit, userContext.SignedInUserId);
                    ts.Complete();
                    response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region CheckEditVisualUnit

        /// <summary>
        /// Method to count, before a visual unit is edited, the other users and the dashboards
        /// that show it.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_CheckEditVisualUnit</returns>
        public Response_CheckEditVisualUnit CheckEditVisualUnit(Request_CheckEditVisualUnit request, ServiceRequest userContext)
        {
            Response_CheckEditVisualUnit response = new Response_CheckEditVisualUnit();
            try
            {
                VisualUnitDAL visualUnitDAL = new VisualUnitDAL();
                DataSet dsUsers = visualUnitDAL.GetUsersUsingVisualUnit(request.VisualUnitId);
                response.UsersUsingVUs = Helper.GetDataSetRows(dsUsers).Cast<DataRow>().Count(r => Helper.ConvertToInt32(r["UserId"]) != userContext.SignedInUserId);
                response.DashBoardsUsingVUs = Helper.GetDataSetRowCount(visualUnitDAL.GetDashBoardsUsingVisualUnit(request.VisualUnitId));
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region EditSaveVisualUnit

        /// <summary>
        /// Method to save a visual unit over itself: its own row, and its details replaced by
        /// those of the request.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_EditSaveVisualUnit</returns>
        public Response_EditSaveVisualUnit EditSaveVisualUnit(Request_EditSaveVisualUnit request, ServiceRequest userContext)
        {
            Response_EditSaveVisualUnit response = new Response_EditSaveVisualUnit();
            try
            {
                VisualUnitDAL visualUnitDAL = new VisualUnitDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    DDTO_VisualUnitForPresentation ddtoVisualUnit = new DDTO_VisualUnitForPresentation();
                    ddtoVisualUnit.Id = request.VisualUnitId;
                    ddtoVisualUnit.Name = request.VisualUnit.Name;
                    ddtoVisualUnit.Description = request.VisualUnit.Description;
                    ddtoVisualUnit.ViewerType = (int)request.VisualUnit.ViewerType;
                    ddtoVisualUnit.LastUpdatedOn = DateTime.Now;
                    ddtoVisualUnit.RefreshInterval = request.VisualUnit.RefreshInterval;
                    if (visualUnitDAL.Update(ddtoVisualUnit) > 0)          // UPDATE
                    {
                        new VisualUnitDetailDAL().DeleteVisualUnitDetails(request.VisualUnitId);
                        CreateVisualUnitDetails(request.VisualUnitId, request.VisualUnit);
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region SaveAsNewVisualUnit

        /// <summary>
        /// Method to save a visual unit definition as a new unit of the signed-in user, with the
        /// user's settings for it, and to put it on the dashboard when one is given.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_SaveAsNewVisualUnit</returns>
        public Response_SaveAsNewVisualUnit SaveAsNewVisualUnit(Request_SaveAsNewVisualUnit request, ServiceRequest userContext)
        {
            Response_SaveAsNewVisualUnit response = new Response_SaveAsNewVisualUnit();
            try
            {
                using (TransactionScope ts = new TransactionScope())
                {
                    int newVisualUnitId = SaveVisualUnit(request.VisualUnit, "N", userContext.SignedInUserId);

                    UserVisualUnitDAL userVisualUnitDAL = new UserVisualUnitDAL();
                    userVisualUnitDAL.UserId = userContext.SignedInUserId;
                    userVisualUnitDAL.VisualUnitId = newVisualUnitId;
                    userVisualUnitDAL.UpdateUserVisualUnit();          // INSERT

                    ts.Complete();
                    response.NewVisualUnitId = newVisualUnitId;
                    response.ViewerType = request.VisualUnit.ViewerType;
                    response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                }

                if (request.DashBoardId > 0)
                {
                    Request_AddVisualUnitToDashBoard requestAdd = new Request_AddVisualUnitToDashBoard();
                    requestAdd.DashBoardId = request.DashBoardId;
                    requestAdd.VisualUnitId = response.NewVisualUnitId;
                    new DashBoardDetailBL().AddVisualUnitToDashBoard(requestAdd, userContext);
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region ExploreVisualUnit

        /// <summary>
        /// Method to store a visual unit definition being explored as the user's preview unit, so
        /// that it can be run and drilled through by its id.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_ExploreVisualUnit</returns>
        public Response_ExploreVisualUnit ExploreVisualUnit(Request_ExploreVisualUnit request, ServiceRequest userContext)
        {
            Response_ExploreVisualUnit response = new Response_ExploreVisualUnit();
            try
            {
                using (TransactionScope ts = new TransactionScope())
                {
                    response.TempVisualUnitId = SavePreviewVisualUnit(request.VisualUnit, userContext.SignedInUserId);
                    ts.Complete();
                    response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetVisualUnit

        /// <summary>
        /// Method to retrieve a visual unit with its details, bins, rubrics and targets (the
        /// signed-in user's and the defaults).
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetVisualUnit</returns>
        public Response_GetVisualUnit GetVisualUnit(Request_GetVisualUnit request, ServiceRequest userContext)
        {
            Response_GetVisualUnit response = new Response_GetVisualUnit();
            try
            {
                response.VisualUnit = GetVisualUnit(request.VisualUnitId, userContext.SignedInUserId);
                if (response.VisualUnit != null)
                {
                    response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetAllVisualUnits

        /// <summary>
        /// Method to retrieve every visual unit that is neither deleted nor a preview.
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet GetAllVisualUnits()
        {
            try
            {
                return new VisualUnitDAL().GetAllVisualUnits();
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
        }

        #endregion

        #region DeleteVisualUnit

        /// <summary>
        /// Method to delete a visual unit. In Check mode nothing changes and Success means no
        /// other dashboard shows the unit; in Delete mode the unit is marked deleted.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_DeleteVisualUnit</returns>
        public Response_DeleteVisualUnit DeleteVisualUnit(Request_DeleteVisualUnit request, ServiceRequest userContext)
        {
            Response_DeleteVisualUnit response = new Response_DeleteVisualUnit();
            try
            {
                VisualUnitDAL visualUnitDAL = new VisualUnitDAL();
                if (request.Mode == Helper.DeleteMode.Check)
                {
                    DataSet dsDashBoards = visualUnitDAL.GetDashBoardsUsingVisualUnit(request.VisualUnitId);
                    int otherDashBoards = Helper.GetDataSetRows(dsDashBoards).Cast<DataRow>().Count(r => Helper.ConvertToInt32(r["DashBoardId"]) != request.DashBoardId);
                    if (otherDashBoards > 0)
                    {
                        response.Status.OperationResult.Field = "VisualUnitInUse";
                        response.Status.OperationResult.Message = string.Format("The visual unit is on {0} other dashboard(s).", otherDashBoards);
                        return response;
                    }
                    response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    return response;
                }

                using (TransactionScope ts = new TransactionScope())
                {
                    if (visualUnitDAL.DeleteVisualUnit(request.VisualUnitId) == 1)          // UPDATE Deleted = 'Y'
                    {
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region DrillThruVisualUnitWithId

        /// <summary>
        /// Method to retrieve the rows behind one value of a measure: the columns of the drill-through
        /// set asked for (else the set chosen for the measure, else the default drill-through
        /// columns), filtered by the unit's filters, the measure's own filter and the dimension
        /// values of the cell. All rows are returned; the caller shows one page of them.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_DrillThruVisualUnitWithId</returns>
        public Response_DrillThruVisualUnitWithId DrillThruVisualUnitWithId(Request_DrillThruVisualUnitWithId request, ServiceRequest userContext)
        {
            Response_DrillThruVisualUnitWithId response = new Response_DrillThruVisualUnitWithId();
            try
            {
                int userId = userContext.SignedInUserId;
                DTO_VisualUnit visualUnit = GetVisualUnit(request.VisualUnitId, userId);
                DTO_VisualUnitDetail measure = visualUnit == null ? null : visualUnit.MeasureList.FirstOrDefault(m => m.MetaDataId == request.MeasureId);
                if (measure == null)
                {
                    return response;
                }

                MetaDataDAL metaDataDAL = new MetaDataDAL();
                DDTO_VisualUnit ddtoVisualUnit = new DDTO_VisualUnit();
                ddtoVisualUnit.Id = visualUnit.Id;
                ddtoVisualUnit.ViewerType = (int)Helper.VisualUnitViewerType.Table;

                DDTO_VisualUnitDetail measureFilter = GetVisualUnitDetailDef(measure, 'F', userId);
                measureFilter.IsDrillThru = true;
                List<DDTO_VisualUnitDetail> filters = visualUnit.FilterableList.Select(f => GetVisualUnitDetailDef(f, 'F', userId)).ToList();
                filters.Add(measureFilter);
                foreach (DTO_VisualUnitDrillThruValue drillThruValue in request.DrillThruValues)
                {
                    DTO_VisualUnitDetail value = new DTO_VisualUnitDetail() { MetaDataId = drillThruValue.MetaDataId, FilterValue = drillThruValue.FilterValue };
                    value.MetaDataBin.Id = drillThruValue.MetaDataBinId;
                    DDTO_VisualUnitDetail valueFilter = GetVisualUnitDetailDef(value, 'F', userId);
                    valueFilter.IsDrillThru = true;
                    filters.Add(valueFilter);
                }
                ddtoVisualUnit.FilterableList = filters;

                int drillThruSetId = request.DrillThruSetId > 0 ? request.DrillThruSetId : measure.DrillThruSetId;
                List<DDTO_MetaData> columns = drillThruSetId > 0 ? metaDataDAL.GetMetaDataDrillThruSetColumns(drillThruSetId) : metaDataDAL.GetMetaDataDrillThruColumns();
                ddtoVisualUnit.XAxisList = columns
                    .Where(c => c.SqlFactTableName == measureFilter.MetaData.SqlFactTableName)
                    .Select(c => new DDTO_VisualUnitDetail() { AxisType = 'X', MetaDataId = c.FieldKey, MetaData = c, IsDrillThru = true })
                    .ToList();

                DDTO_RunVisualUnitResult result = new VisualUnitDAL().RunVisualUnitWithParams(ddtoVisualUnit, true);
                response.DrillThruData = result.VisualUnitData;
                response.DrillThruMetaDataFields = ddtoVisualUnit.XAxisList
                    .Where(c => string.IsNullOrEmpty(c.MetaData.DrillThruColumnName))
                    .Select(c => new DTO_MetaData() { FieldKey = c.MetaData.FieldKey, FieldName = c.MetaData.FieldName, DataType = c.MetaData.DataType })
                    .ToList();
                response.TotalRows = Helper.GetDataSetRowCount(result.VisualUnitData);
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region ChangeVUDefaults

        /// <summary>
        /// Method to make the signed-in user's viewer type, rubrics and targets the defaults of a
        /// visual unit for every user.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_ChangeVUDefaults</returns>
        public Response_ChangeVUDefaults ChangeVUDefaults(Request_ChangeVUDefaults request, ServiceRequest userContext)
        {
            Response_ChangeVUDefaults response = new Response_ChangeVUDefaults();
            try
            {
                int userId = userContext.SignedInUserId;
                DataSet dsUserRubrics = new UserVisualUnitDAL().GetSpecificUserVisualUnitDetailInfo(userId, request.VisualUnitId);
                DataSet dsUserTargets = new TargetDAL().GetUserVisualUnitTargetInfo(userId, request.VisualUnitId);
                using (TransactionScope ts = new TransactionScope())
                {
                    if (new VisualUnitDAL().UpdateDefaultViewerType(request.VisualUnitId, (int)request.ViewerType) > 0)          // UPDATE
                    {
                        foreach (DataRow row in Helper.GetDataSetRows(dsUserRubrics))
                        {
                            new RubricDAL().UpdateVisualUnitRubric(request.VisualUnitId, Helper.ConvertToInt32(row["MetaDataId"]), Helper.ConvertToInt32(row["RubricId"]));
                        }
                        foreach (DataRow row in Helper.GetDataSetRows(dsUserTargets))
                        {
                            new TargetDAL().UpdateVisualUnitTarget(request.VisualUnitId, Helper.ConvertToInt32(row["MetaDataId"]), Helper.ConvertToString(row["AggregateFunction"]), Helper.ConvertToInt32(row["TargetId"]));
                        }
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetResetBriefVisualUnitInfo

        /// <summary>
        /// Method to retrieve the visual unit's own row only, without its details.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetBriefVisualUnitInfo</returns>
        public Response_GetBriefVisualUnitInfo GetResetBriefVisualUnitInfo(Request_GetBriefVisualUnitInfo request, ServiceRequest userContext)
        {
            Response_GetBriefVisualUnitInfo response = new Response_GetBriefVisualUnitInfo();
            try
            {
                response.VisualUnitInfo = new VisualUnitDAL().GetVisualUnitInfo(request.VisualUnitId);
                if (Helper.GetDataSetRowCount(response.VisualUnitInfo) > 0)
                {
                    response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reads a visual unit for the user, or null when there is none.
        /// </summary>
        private DTO_VisualUnit GetVisualUnit(int visualUnitId, int userId)
        {
            DDTO_VisualUnitForPresentation ddtoVisualUnit = new VisualUnitDAL().GetVisualUnit(visualUnitId);
            if (ddtoVisualUnit == null)
            {
                return null;
            }

            DTO_VisualUnit visualUnit = new DTO_VisualUnit();
            visualUnit.Id = ddtoVisualUnit.Id;
            visualUnit.Name = ddtoVisualUnit.Name;
            visualUnit.Description = ddtoVisualUnit.Description;
            visualUnit.ViewerType = Helper.EnumParse<Helper.VisualUnitViewerType>(ddtoVisualUnit.ViewerType);
            visualUnit.UserId = ddtoVisualUnit.UserId;
            visualUnit.RefreshInterval = ddtoVisualUnit.RefreshInterval;
            visualUnit.CreatedOn = ddtoVisualUnit.CreatedOn;
            visualUnit.LastUpdatedOn = ddtoVisualUnit.LastUpdatedOn;

            DataSet dsUserRubrics = new UserVisualUnitDAL().GetSpecificUserVisualUnitDetailInfo(userId, visualUnitId);
            DataSet dsUserTargets = new TargetDAL().GetUserVisualUnitTargetInfo(userId, visualUnitId);
            TargetDAL targetDAL = new TargetDAL();
            foreach (DDTO_VisualUnitDetailForPresentation ddtoDetail in new VisualUnitDetailDAL().GetVisualUnitDetail(visualUnitId))
            {
                DTO_VisualUnitDetail detail = new DTO_VisualUnitDetail();
                detail.Id = ddtoDetail.Id;
                detail.MetaDataId = ddtoDetail.MetaDataId;
                detail.MetaData = new DTO_MetaData() { FieldKey = ddtoDetail.MetaData.FieldKey, FieldName = ddtoDetail.MetaData.FieldName, DataType = ddtoDetail.MetaData.DataType };
                detail.MetaDataBin.Id = ddtoDetail.MetaDataBinId;
                detail.MetaDataBin.Name = ddtoDetail.MetaDataBinName;
                detail.MetaDataBin.SqlDataType = ddtoDetail.MetaDataBinSqlDataType;
                detail.MetaDataBin.FieldNameSuffix = ddtoDetail.FieldNameSuffix;
                detail.AggregateFunction = ddtoDetail.AggregateFunction;
                detail.AggregateFunctionName = ddtoDetail.AggregateFunction.ToString();
                detail.FilterValue = ddtoDetail.FilterValue;
                detail.FilterDisplayText = ddtoDetail.FilterDisplayText;
                detail.FilterValueListId = ddtoDetail.FilterValueListId;
                detail.DrillThruSetId = ddtoDetail.DrillThruSetId;
                detail.Rubric = GetRubric(ddtoDetail.RubricId);
                detail.DefaultTargetId = ddtoDetail.DefaultTargetId;
                detail.DefaultTarget = targetDAL.FillTarget(ddtoDetail.DefaultTargetId);

                DataRow userRubric = Helper.GetDataSetRows(dsUserRubrics).Cast<DataRow>().FirstOrDefault(r => Helper.ConvertToInt32(r["MetaDataId"]) == detail.MetaDataId);
                detail.UserRubric = GetRubric(userRubric == null ? 0 : Helper.ConvertToInt32(userRubric["RubricId"]));
                DataRow userTarget = Helper.GetDataSetRows(dsUserTargets).Cast<DataRow>().FirstOrDefault(r => Helper.ConvertToInt32(r["MetaDataId"]) == detail.MetaDataId
                    && Helper.ConvertToString(r["AggregateFunction"]) == detail.AggregateFunctionName);
                detail.UserTargetId = userTarget == null ? 0 : Helper.ConvertToInt32(userTarget["TargetId"]);
                detail.UserTarget = targetDAL.FillTarget(detail.UserTargetId);

                switch (ddtoDetail.AxisType)
                {
                    case 'X': visualUnit.XAxisList.Add(detail); break;
                    case 'Y': visualUnit.YAxisList.Add(detail); break;
                    case 'M': visualUnit.MeasureList.Add(detail); break;
                    case 'F': visualUnit.FilterableList.Add(detail); break;
                }
            }

            return visualUnit;
        }

        /// <summary>
        /// Reads a rubric with its ranges; an id of 0 or less gives an empty rubric.
        /// </summary>
        private DTO_Rubric GetRubric(int rubricId)
        {
            DTO_Rubric rubric = new DTO_Rubric();
            if (rubricId <= 0)
            {
                return rubric;
            }

            RubricDAL rubricDAL = new RubricDAL();
            DataSet dsRubric = rubricDAL.GetRubricInfo(rubricId);
            if (Helper.GetDataSetRowCount(dsRubric) > 0)
            {
                rubric.Id = rubricId;
                rubric.Name = Helper.GetDataSetFieldValue(dsRubric, "Name");
                rubric.UserId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(dsRubric, "UserId"));
                rubric.MetaDataId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(dsRubric, "MetaDataId"));
                rubric.DataType = Helper.EnumParse<Helper.HLDataType>(Helper.GetDataSetFieldValue(dsRubric, "DataType"));
                rubric.AggregateFunction = Helper.EnumParse<Helper.HLAggregateFunction>(Helper.GetDataSetFieldValue(dsRubric, "AggregateFunction"));
            }
            foreach (DataRow row in Helper.GetDataSetRows(rubricDAL.GetRubricDetail(rubricId)))
            {
                DTO_RubricDetail rubricDetail = new DTO_RubricDetail();
                rubricDetail.RubricId = rubricId;
                rubricDetail.RangeName = Helper.ConvertToString(row["RangeName"]);
                rubricDetail.RangeType = Helper.EnumParse<Helper.RubricRangeType>(row["RangeType"]);
                rubricDetail.Condition = Helper.ConvertToString(row["Condition"]);
                rubricDetail.LowValue = row["LowValue"] == DBNull.Value ? (float?)null : Helper.ConvertToFloat(row["LowValue"]);
                rubricDetail.HighValue = row["HighValue"] == DBNull.Value ? (float?)null : Helper.ConvertToFloat(row["HighValue"]);
                rubric.RubricDetailList.Add(rubricDetail);
            }
            return rubric;
        }

        /// <summary>
        /// Builds the definition the query engine runs from a visual unit's details.
        /// </summary>
        private DDTO_VisualUnit GetVisualUnitDef(DTO_VisualUnit visualUnit, Helper.VisualUnitViewerType viewerType, int userId)
        {
            DDTO_VisualUnit ddtoVisualUnit = new DDTO_VisualUnit();
            ddtoVisualUnit.Id = visualUnit.Id;
            ddtoVisualUnit.ViewerType = (int)viewerType;
            ddtoVisualUnit.XAxisList = visualUnit.XAxisList.Select(d => GetVisualUnitDetailDef(d, 'X', userId)).ToList();
            ddtoVisualUnit.YAxisList = visualUnit.YAxisList.Select(d => GetVisualUnitDetailDef(d, 'Y', userId)).ToList();
            ddtoVisualUnit.MeasureList = visualUnit.MeasureList.Select(d => GetVisualUnitDetailDef(d, 'M', userId)).ToList();
            ddtoVisualUnit.FilterableList = visualUnit.FilterableList.Select(d => GetVisualUnitDetailDef(d, 'F', userId)).ToList();
            return ddtoVisualUnit;
        }

        /// <summary>
        /// Builds one detail of the engine's definition from the metadata of its field: its
        /// columns, bin, aggregate and filter value (the user's own attribute value for the
        /// personalized value).
        /// </summary>
        private DDTO_VisualUnitDetail GetVisualUnitDetailDef(DTO_VisualUnitDetail detail, char axisType, int userId)
        {
            MetaDataDAL metaDataDAL = new MetaDataDAL();
            DDTO_VisualUnitDetail ddtoDetail = new DDTO_VisualUnitDetail();
            ddtoDetail.AxisType = axisType;
            ddtoDetail.MetaDataId = detail.MetaDataId;
            ddtoDetail.MetaDataList = metaDataDAL.GetMetaDataWithColumnDetails(detail.MetaDataId);
            ddtoDetail.MetaData = ddtoDetail.MetaDataList.First();
            ddtoDetail.MetaDataBin = detail.MetaDataBin.Id > 0 ? metaDataDAL.GetMetaDataBin(detail.MetaDataBin.Id, detail.MetaDataId) : null;
            ddtoDetail.AggregateFunction = detail.AggregateFunction;
            if (axisType == 'M')
            {
                ddtoDetail.SqlAggregateFunction = metaDataDAL.GetMetaDataAggregate(ddtoDetail.MetaData.DataType, detail.AggregateFunction).SqlAggregateFunction;
            }
            ddtoDetail.FilterValue = detail.FilterValue;
            if (detail.FilterValueListId == PersonalizedValueId)
            {
                DDTO_MetaDataUserAttribute userAttribute = metaDataDAL.GetMetaDataUserAttribute(detail.MetaDataId, userId);
                ddtoDetail.FilterValue = userAttribute == null ? "" : userAttribute.FilterValue;
            }
            else
            {
                ddtoDetail.FilterValueListItem = metaDataDAL.GetMetaDataValue(detail.FilterValueListId);
            }
            return ddtoDetail;
        }

        /// <summary>
        /// Replaces the user's preview units by a new one; returns its id.
        /// </summary>
        private int SavePreviewVisualUnit(DTO_VisualUnit visualUnit, int userId)
        {
            new VisualUnitDAL().DeleteVisualUnitPreview(userId);
            return SaveVisualUnit(visualUnit, "Y", userId);
        }

        /// <summary>
        /// Inserts a visual unit of the user with its details; returns its id.
        /// </summary>
        private int SaveVisualUnit(DTO_VisualUnit visualUnit, string preview, int userId)
        {
            DDTO_VisualUnitForPresentation ddtoVisualUnit = new DDTO_VisualUnitForPresentation();
            ddtoVisualUnit.Name = visualUnit.Name;
            ddtoVisualUnit.Description = visualUnit.Description;
            ddtoVisualUnit.ViewerType = (int)visualUnit.ViewerType;
            ddtoVisualUnit.UserId = userId;
            ddtoVisualUnit.Deleted = "N";
            ddtoVisualUnit.Preview = preview;
            ddtoVisualUnit.RefreshInterval = visualUnit.RefreshInterval;
            int visualUnitId = new VisualUnitDAL().Create(ddtoVisualUnit);          // INSERT
            CreateVisualUnitDetails(visualUnitId, visualUnit);
            return visualUnitId;
        }

        /// <summary>
        /// The default aggregate of the field's data type; None when the type has none.
        /// </summary>
        private Helper.HLAggregateFunction GetDefaultAggregateFunction(int metaDataId)
        {
            MetaDataDAL metaDataDAL = new MetaDataDAL();
            DDTO_MetaDataAggregate aggregate = metaDataDAL.GetMetaDataAggregateList(metaDataDAL.GetMetaData(metaDataId).DataType).FirstOrDefault(a => a.Default);
            return aggregate == null ? Helper.HLAggregateFunction.None : Helper.EnumParse<Helper.HLAggregateFunction>(aggregate.AggregateFunction);
        }

        /// <summary>
        /// Inserts the details of a visual unit in list order; a measure without an aggregate
        /// takes the default aggregate of its data type.
        /// </summary>
        private void CreateVisualUnitDetails(int visualUnitId, DTO_VisualUnit visualUnit)
        {
            VisualUnitDetailDAL visualUnitDetailDAL = new VisualUnitDetailDAL();
            var details = visualUnit.XAxisList.Select(d => new { AxisType = 'X', Detail = d })
                .Concat(visualUnit.YAxisList.Select(d => new { AxisType = 'Y', Detail = d }))
                .Concat(visualUnit.MeasureList.Select(d => new { AxisType = 'M', Detail = d }))
                .Concat(visualUnit.FilterableList.Select(d => new { AxisType = 'F', Detail = d }));
            int displayOrder = 1;
            foreach (var item in details)
            {
                DDTO_VisualUnitDetailForPresentation ddtoDetail = new DDTO_VisualUnitDetailForPresentation();
                ddtoDetail.VisualUnitId = visualUnitId;
                ddtoDetail.MetaDataId = item.Detail.MetaDataId;
                ddtoDetail.AxisType = item.AxisType;
                ddtoDetail.MetaDataBinId = item.Detail.MetaDataBin.Id;
                ddtoDetail.FilterValue = item.Detail.FilterValue;
                ddtoDetail.FilterValueListId = item.Detail.FilterValueListId;
                ddtoDetail.FilterDisplayText = item.Detail.FilterDisplayText;
                ddtoDetail.AggregateFunction = item.Detail.AggregateFunction;
                if (item.AxisType == 'M' && ddtoDetail.AggregateFunction == Helper.HLAggregateFunction.None)
                {
                    ddtoDetail.AggregateFunction = GetDefaultAggregateFunction(item.Detail.MetaDataId);
                }
                ddtoDetail.DisplayOrder = displayOrder++;
                ddtoDetail.RubricId = item.Detail.Rubric.Id;
                ddtoDetail.DrillThruSetId = item.Detail.DrillThruSetId;
                ddtoDetail.DefaultTargetId = item.Detail.DefaultTargetId;
                visualUnitDetailDAL.Create(ddtoDetail);          // INSERT
            }
        }

        #endregion
    }
}
