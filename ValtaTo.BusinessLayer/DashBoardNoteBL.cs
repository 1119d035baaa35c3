// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;
using System.Collections.Generic;
using System.Transactions;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the notes on a dashboard. Notes are listed for the signed-in user's
    /// group, and each new note raises an Add Note notification.
    /// </summary>
    public class DashBoardNoteBL
    {
        #region GetDashBoardNotes

        /// <summary>
        /// Method to retrive the notes of a dashboard written by users of the signed-in user's
        /// group. The user id is returned too, so the caller can tell the user's own notes.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetDashBoardNotes</returns>
        public Response_GetDashBoardNotes GetDashBoardNotes(Request_GetDashBoardNotes request, ServiceRequest userContext)
        {
            Response_GetDashBoardNotes response = new Response_GetDashBoardNotes();
            try
            {
                DashBoardNoteDAL dashBoardNoteDAL = new DashBoardNoteDAL();
                response.UserId = userContext.SignedInUserId;
                response.DashBoardNotes = dashBoardNoteDAL.GetAllDashBoardNotes(request.DashBoardId, userContext.userObject.GroupId);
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

        #region AddNewDashBoardNote

        /// <summary>
        /// Method to add a note to a dashboard for the signed-in user, with an Add Note
        /// notification that refers to the new note.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_AddNewDashBoardNote</returns>
        public Response_AddNewDashBoardNote AddNewDashBoardNote(Request_AddNewDashBoardNote request, ServiceRequest userContext)
        {
            Response_AddNewDashBoardNote response = new Response_AddNewDashBoardNote();
            try
            {
                int userId = userContext.SignedInUserId;
                DashBoardNoteDAL dashBoardNoteDAL = new DashBoardNoteDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    DateTime now = DateTime.Now;
                    dashBoardNoteDAL.DashBoardId = request.DashBoardId;
                    dashBoardNoteDAL.UserId = userId;
                    dashBoardNoteDAL.Note = request.Note;
                    dashBoardNoteDAL.Deleted = "N";
                    dashBoardNoteDAL.CreatedOn = now;
                    dashBoardNoteDAL.LastUpdatedOn = now;
                    int noteId = dashBoardNoteDAL.CreateNewNote();          // INSERT
                    if (noteId > 0)
                    {
                        // The notification refers to the note, which NotificationBL reads back.
                        DTO_Notification notification = new DTO_Notification();
                        notification.CreatedOn = now;
                        notification.CreatedUserId = userId;
                        notification.NotificationType = Helper.NotificationType.AddNote;
                        DTO_NotificationRef notificationRef = new DTO_NotificationRef();
                        notificationRef.RefType = Helper.NotificationRefType.NoteId;
                        notificationRef.RefIdValue = noteId;
                        new NotificationBL().AddNewNotification(notification, new List<DTO_NotificationRef> { notificationRef });

                        ts.Complete();
                        response.DashBoardNoteId = noteId;
                        response.CreatedOn = now;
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

        #region DeleteDashBoardNote

        /// <summary>
        /// Method to delete a note.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_DeleteDashBoardNote</returns>
        public Response_DeleteDashBoardNote DeleteDashBoardNote(Request_DeleteDashBoardNote request, ServiceRequest userContext)
        {
            Response_DeleteDashBoardNote response = new Response_DeleteDashBoardNote();
            try
            {
                DashBoardNoteDAL dashBoardNoteDAL = new DashBoardNoteDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    if (dashBoardNoteDAL.DeleteNote(request.NoteId) == 1)          // UPDATE (soft delete)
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
