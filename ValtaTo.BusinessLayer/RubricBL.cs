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
    /// Business layer for the rubrics (named value ranges) of a visual unit's measures. A user's
    /// own rubric is kept in UserVisualUnitDetail; VisualUnitBL.ChangeVUDefaults makes it the
    /// default of the unit.
    /// </summary>
    public class RubricBL
    {
        #region SaveVURubric

        /// <summary>
        /// Method to save the signed-in user's rubric for a measure of a visual unit: the ranges of
        /// an existing rubric (UserRubricId) are replaced, else a new rubric is linked to the
        /// user's measure.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_SaveVURubric</returns>
        public Response_SaveVURubric SaveVURubric(Request_SaveVURubric request, ServiceRequest userContext)
        {
            Response_SaveVURubric response = new Response_SaveVURubric();
            try
            {
                int userId = userContext.SignedInUserId;
                RubricDAL rubricDAL = new RubricDAL();
                UserVisualUnitDAL userVisualUnitDAL = new UserVisualUnitDAL();

                DataSet dsUserRubrics = userVisualUnitDAL.GetSpecificUserVisualUnitDetailInfo(userId, request.VisualUnitId);
                bool userDetailFound = Helper.GetDataSetRows(dsUserRubrics).Cast<DataRow>().Any(r => Helper.ConvertToInt32(r["MetaDataId"]) == request.MetaDataId);

                using (TransactionScope ts = new TransactionScope())
                {
                    int rubricId = request.UserRubricId;
                    int iResult = 1;
                    if (rubricId > 0)
                    {
                        rubricDAL.DeleteRubricRanges(rubricId);          // DELETE
                    }
                    else
                    {
                        DTO_Rubric rubric = new DTO_Rubric();
                        rubric.UserId = userId;
                        rubric.MetaDataId = request.MetaDataId;
                        rubric.DataType = request.DataType;
                        rubric.AggregateFunction = request.AggregateFunction;
                        rubricId = rubricDAL.AddNewRubric(rubric);          // INSERT
                        if (userDetailFound)
                        {
                            iResult = userVisualUnitDAL.UpdateUserVisualUnitDetail(userId, request.VisualUnitId, request.MetaDataId, rubricId);          // UPDATE
                        }
                        else
                        {
                            DDTO_UserVisualUnitDetail userDetail = new DDTO_UserVisualUnitDetail();
                            userDetail.UserId = userId;
                            userDetail.VisualUnitId = request.VisualUnitId;
                            userDetail.MetaDataId = request.MetaDataId;
                            userDetail.AxisType = 'M';
                            userDetail.RubricId = rubricId;
                            iResult = userVisualUnitDAL.InsertUserVisualUnitDetail(userDetail);          // INSERT
                        }
                    }

                    foreach (DTO_RubricDetail rubricRange in request.UserRubricRanges)
                    {
                        rubricRange.RubricId = rubricId;
                        rubricDAL.AddNewRubricRange(rubricRange);          // INSERT
                    }

                    if (iResult > 0)
                    {
                        ts.Complete();
                        response.RubricId = rubricId;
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
