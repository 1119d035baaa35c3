/*
 * Stores user notifications with their reference rows, counts a user's new notifications, and
 * builds the HTML messages they display. AddNewNotification inserts the notification first so that
 * its returned id can be stamped on each reference before that reference is inserted.
 * GetNotifications reads the signed-in user's notification rows and their reference rows, and
 * marks each notification as new when it is later than the user's last visit. It builds a message
 * per notification type from further lookups, then stores the current time as the new last visit.
 * Both read methods log any exception through ErrorHandler and rethrow it.
 */
using System;
using System.Collections.Generic;
#region MS
using System.Data;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
#endregion
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System.Linq.Expressions;

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Holds no fields; each method creates its own NotificationDAL, so calls share no state here.
    /// </summary>
    public class NotificationBL
    {
        /// <summary>
        /// Returns true whenever no exception is thrown. An empty list stores the notification with
        /// no references, and a null list makes the foreach throw after the notification row is
        /// already inserted.
        /// </summary>
        public bool AddNewNotification(DTO_Notification notification, List<DTO_NotificationRef> notificationRefList)
        {
            NotificationDAL notificationObj = new NotificationDAL();
            
            int notificationId = notificationObj.AddNewNotification(notification);

            foreach(DTO_NotificationRef notificationRefObj in notificationRefList)
            {
                // Overwrites whatever NotificationId the caller's reference objects held, so they
                // all point at the row just created.
                notificationRefObj.NotificationId = notificationId;
                notificationObj.AddNewNotificationRef(notificationRefObj);
            }

            return true;
        }

        /// <summary>
        /// The count is looked up only for the user id carried in userContext.
        /// </summary>
        public Response_GetNewNotificationCount GetNewNotificationCount(Request_GetNewNotificationCount request, ServiceRequest userContext)
        {
            Response_GetNewNotificationCount response = new Response_GetNewNotificationCount();
            try
            {
                int signedInUserId = userContext.SignedInUserId;

                NotificationDAL notificationObj = new NotificationDAL();

                response.NotificationCount = notificationObj.GetNewNotificationCount(signedInUserId);

                // Success is set only after the lookup returns; on an exception the error is
                // logged and rethrown, so no response reaches the caller.
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }            

            return response;
        }

        /// <summary>
        /// Notifications of every type are returned, but only AddNote and ListValueChanged get a
        /// Message and References filled in. Reading them also moves the user's last-visit time
        /// forward, so a later call marks them as not new.
        /// </summary>
        public Response_GetNotifications GetNotifications(Request_GetNotifications request, ServiceRequest userContext)
        {
            Response_GetNotifications response = new Response_GetNotifications();
            try
            {
                int signedInUserId = userContext.SignedInUserId;
                
                List<DTO_NotificationMessage> notificationData = new List<DTO_NotificationMessage>();

                NotificationDAL notificationObj = new NotificationDAL();

                // The first set has one row per notification with Id, NotificationType and
                // CreatedOn. The second holds reference rows that are filtered below by
                // notification Id.
                DataSet notificationIdsDS = notificationObj.GetNotificationIds(signedInUserId);
                DataSet notificationsDS = notificationObj.GetNotifications(signedInUserId);

                bool lastNotificationVisitOnExists = false;
                // A null value means no visit is recorded, and every notification is then treated
                // as new.
                DateTime? lastNotificationVisitOn = notificationObj.GetLastNotificationVisitOn(signedInUserId);
                if(lastNotificationVisitOn != null)
                {
                    lastNotificationVisitOnExists = true;
                }

                foreach (DataRow row in Helper.GetDataSetRows(notificationIdsDS))
                {
                    int notificationId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "Id"));
                    Helper.NotificationType notificationType = Helper.EnumParse<Helper.NotificationType>(Helper.GetDataRowFieldValue(row, "NotificationType"));
                    DTO_NotificationMessage notificationMessage = new DTO_NotificationMessage();
                    notificationMessage.Id = notificationId;
                    notificationMessage.Type = notificationType;
                    notificationMessage.CreatedOnFull = Helper.GetDateTimeFormattedActual(Helper.ConvertToDateTime(Helper.GetDataRowFieldValue(row, "CreatedOn")));
                    // The relative age is measured against the server's current local time.
                    notificationMessage.CreatedOnDiff = Helper.GetDateTimeFormattedDiff(DateTime.Now, Helper.ConvertToDateTime(Helper.GetDataRowFieldValue(row, "CreatedOn")));

                    if(lastNotificationVisitOnExists == true)
                    {
                        DateTime createdOn = Helper.ConvertToDateTime(Helper.GetDataRowFieldValue(row, "CreatedOn"));
                        // Only a strictly later CreatedOn counts as new. With a last visit at
                        // 10:00:00, a notification created at 10:00:00 stays not new, while one
                        // created at 10:00:01 is new.
                        if(DateTime.Compare(createdOn, (DateTime)lastNotificationVisitOn) > 0)
                        {
                             notificationMessage.New  = true;
                        }
                    }
                    else
                    {
                        notificationMessage.New  = true;
                    }

                    switch (notificationType)
                    {
                        case Helper.NotificationType.AddNote:
                            // The filter expression is built from an int, so it matches only the
                            // reference rows of this notification.
                            DataRow[] rowArr = notificationsDS.Tables[0].Select("Id = " + notificationId);
                            foreach (DataRow refRow in rowArr)
                            {
                                Helper.NotificationRefType refType = Helper.EnumParse<Helper.NotificationRefType>(Helper.GetDataRowFieldValue(refRow, "RefType"));
                                int refIdValue = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(refRow, "RefIdValue"));
                                string refStringValue = Helper.GetDataRowFieldValue(refRow, "RefStringValue");

                                // create notificationMessageRef object and add
                                DTO_NotificationMessageRef notificationMessageRef = new DTO_NotificationMessageRef();
                                    notificationMessageRef.RefType = refType;
                                    notificationMessageRef.RefIdValue = refIdValue;
                                    notificationMessageRef.RefStringValue = refStringValue;

                                    notificationMessage.References.Add(notificationMessageRef);

                                // create message
                                DataSet noteDS = notificationObj.GetNotificationDetailsForAddNote(refIdValue);
                                // The note is looked up by the reference id. If no row comes back,
                                // the deleted-note text is used instead. Each reference overwrites
                                // Message, so when there are several references the last one
                                // decides the text.
                                if(Helper.GetDataSetRowCount(noteDS) > 0)
                                {
                                    // The sender's names and the workspace name are HTML-encoded
                                    // because they are placed inside markup. The link is built
                                    // from the application path and the workspace guid.
                                    string notificationSender = Helper.GetDataSetFieldValue(noteDS, "FirstName").Encode(Helper.EncodeType.HTMLEncode) + " " + Helper.GetDataSetFieldValue(noteDS, "LastName").Encode(Helper.EncodeType.HTMLEncode);
                                    notificationMessage.Message = String.Format("{0} added a new note in workspace: <a href='{1}/app/home.aspx?wsid={2}#workspace_notes'>{3}</a>",
                                        notificationSender, Helper.GetFullyQualifiedApplicationPath(), Helper.GetDataSetFieldValue(noteDS, "DashBoardGuid"), Helper.GetDataSetFieldValue(noteDS, "DashBoardName").Encode(Helper.EncodeType.HTMLEncode));
                                }
                                else
                                {
                                    notificationMessage.Message = "A note was added and then deleted.";
                                }                                
                            }
                            break;

                        case Helper.NotificationType.ListValueChanged:
                            // Gathers every referenced list value id so that all of them are
                            // fetched in one call after the loop.
                            List<int> listFieldValueIdList = new List<int>();

                            rowArr = notificationsDS.Tables[0].Select("Id = " + notificationId);
                            foreach (DataRow refRow in rowArr)
                            {
                                Helper.NotificationRefType refType = Helper.EnumParse<Helper.NotificationRefType>(Helper.GetDataRowFieldValue(refRow, "RefType"));
                                int refIdValue = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(refRow, "RefIdValue"));
                                string refStringValue = Helper.GetDataRowFieldValue(refRow, "RefStringValue");

                                listFieldValueIdList.Add(refIdValue);

                                // create notificationMessageRef object and add
                                DTO_NotificationMessageRef notificationMessageRef = new DTO_NotificationMessageRef();
                                    notificationMessageRef.RefType = refType;
                                    notificationMessageRef.RefIdValue = refIdValue;
                                    notificationMessageRef.RefStringValue = refStringValue;

                                    notificationMessage.References.Add(notificationMessageRef);
                            }

                            DataSet listValuesDS = notificationObj.GetNotificationDetailsForHLList(listFieldValueIdList);

                            // This counts the rows that still exist, which can be fewer than the
                            // references when some values were removed. A count of zero gives the
                            // deleted-values text.
                            int valueCount = Helper.GetDataSetRowCount(listValuesDS);

                            if(valueCount > 0) 
                            {
                                // The field name is read once from the result and used for the
                                // whole message, with no check that every value belongs to the
                                // same field.
                                string notificationFieldName = Helper.GetDataSetFieldValue(listValuesDS, "FieldName");
                                List<string> displayTextList = new List<string>();
                                foreach (DataRow dataRow in Helper.GetDataSetRows(listValuesDS))
                                {
                                    displayTextList.Add(Helper.GetDataRowFieldValue(dataRow, "DisplayText"));
                                }                                
                                
                                // With one value "Red" in field "Color", the message reads: A new
                                // value: 'Red' was added to the 'Color' list. With three values it
                                // reads "3 new values were added to the 'Color' list.", followed
                                // by two line breaks and "Red; Green; Blue". The joined text is
                                // encoded after joining.
                                if(valueCount == 1)
                                {
                                    notificationMessage.Message = String.Format("A new value: '{0}' was added to the '{1}' list.",
                                        Helper.ConvertListToDelimitedString<string>(displayTextList, "; ").Encode(Helper.EncodeType.HTMLEncode), notificationFieldName.Encode(Helper.EncodeType.HTMLEncode));
                                }
                                else
                                {
                                    notificationMessage.Message = String.Format("{0} new values were added to the '{1}' list. <br/><br/>{2}",
                                        valueCount, notificationFieldName.Encode(Helper.EncodeType.HTMLEncode), Helper.ConvertListToDelimitedString<string>(displayTextList, "; ").Encode(Helper.EncodeType.HTMLEncode));
                                }
                            }
                            else
                            {
                                notificationMessage.Message = "List values were added and then deleted.";
                            }                            
                            break;
                    }
                    notificationData.Add(notificationMessage);
                }

                // update notification visit date
                int updateCount = notificationObj.UpdateLastNotificationVisitOn(signedInUserId, DateTime.Now);

                // Messages and Success are set only if the update touched a row. Otherwise the
                // response goes back with its status as constructed and without the messages, even
                // though they were built.
                if(updateCount > 0)
                {
                    response.NotificationMessages = notificationData;    

                    response.Status.OperationStatus = MessageStatus.StatusType.Success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }
            return response;
        }        
    }
}
