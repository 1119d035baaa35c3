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
    /// Business layer for the targets of a visual unit's measures. A user's own target is kept in
    /// UserVisualUnitTarget; VisualUnitBL.ChangeVUDefaults makes it the default of the unit.
    /// </summary>
    public class TargetBL
    {
        #region SaveVUTarget

        /// <summary>
        /// Method to save the signed-in user's target for a measure (a measure and aggregate) of a
        /// visual unit: an existing target (UserTargetId) is changed, else a new one is linked to
        /// the user's measure.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_SaveVUTarget</returns>
        public Response_SaveVUTarget SaveVUTarget(Request_SaveVUTarget request, ServiceRequest userContext)
        {
            Response_SaveVUTarget response = new Response_SaveVUTarget();
            try
            {
                int userId = userContext.SignedInUserId;
                TargetDAL targetDAL = new TargetDAL();
                DTO_Target target = new DTO_Target();
                target.Id = request.UserTargetId;
                target.TargetType = request.TargetType;
                target.TargetValue = request.TargetValue;

                DataSet dsUserTargets = targetDAL.GetUserVisualUnitTargetInfo(userId, request.VisualUnitId);
                bool userTargetFound = Helper.GetDataSetRows(dsUserTargets).Cast<DataRow>()
                    .Any(r => Helper.ConvertToInt32(r["MetaDataId"]) == request.MetaDataId && Helper.ConvertToString(r["AggregateFunction"]) == request.AggregateFunction);

                using (TransactionScope ts = new TransactionScope())
                {
                    int iResult;
                    if (target.Id > 0)
                    {
                        iResult = targetDAL.UpdateTarget(target);          // UPDATE
                    }
                    else
                    {
                        target.Id = targetDAL.InsertTarget(target);          // INSERT
                        if (userTargetFound)
                        {
                            iResult = targetDAL.UpdateUserVisualUnitTarget(userId, request.VisualUnitId, request.MetaDataId, request.AggregateFunction, target.Id);          // UPDATE
                        }
                        else
                        {
                            DTO_UserVisualUnitTarget userTarget = new DTO_UserVisualUnitTarget();
                            userTarget.UserId = userId;
                            userTarget.VisualUnitId = request.VisualUnitId;
                            userTarget.MetaDataId = request.MetaDataId;
                            userTarget.AggregateFunction = request.AggregateFunction;
                            userTarget.TargetId = target.Id;
                            iResult = targetDAL.InsertUserVisualUnitTarget(userTarget);          // INSERT
                        }
                    }

                    if (iResult > 0)
                    {
                        ts.Complete();
                        response.TargetId = target.Id;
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
