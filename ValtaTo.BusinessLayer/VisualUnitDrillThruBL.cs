// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;
using System.Data;
using System.Linq;
using System.Transactions;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the drill-through sets: the column sets a measure can be drilled
    /// through with, and the one chosen for a measure of a visual unit.
    /// </summary>
    public class VisualUnitDrillThruBL
    {
        #region GetDrillThruSets

        /// <summary>
        /// Method to retrieve the drill-through sets of a measure.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetDrillThruSets</returns>
        public Response_GetDrillThruSets GetDrillThruSets(Request_GetDrillThruSets request, ServiceRequest userContext)
        {
            Response_GetDrillThruSets response = new Response_GetDrillThruSets();
            try
            {
                DataSet dsDrillThruSets = new VisualUnitDrillThruDAL().GetDrillThruSets(request.MeasureId);
                response.DrillThruSets = Helper.GetDataSetRows(dsDrillThruSets).Cast<DataRow>()
                    .Select(r => new DTO_DrillThruSetForPresentation() { Id = Helper.ConvertToInt32(r["Id"]), SetName = Helper.ConvertToString(r["SetName"]) })
                    .ToList();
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

        #region SetDrillThruSetDefaultForMeasure

        /// <summary>
        /// Method to choose the drill-through set a measure of a visual unit is drilled through
        /// with by default.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_SetDrillThruSetDefaultForMeasure</returns>
        public Response_SetDrillThruSetDefaultForMeasure SetDrillThruSetDefaultForMeasure(Request_SetDrillThruSetDefaultForMeasure request, ServiceRequest userContext)
        {
            Response_SetDrillThruSetDefaultForMeasure response = new Response_SetDrillThruSetDefaultForMeasure();
            try
            {
                using (TransactionScope ts = new TransactionScope())
                {
                    if (new VisualUnitDrillThruDAL().SetDrillThruSetDefaultForMeasure(request.VisualUnitId, request.MeasureId, request.DrillThruSetId) > 0)          // UPDATE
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
    }
}
