namespace ValtaTo.DataLayer
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Collections.Generic;

    using Microsoft.Practices.EnterpriseLibrary.Data;

    using ValtaTo.Utilities;
    using ValtaTo.DataTransferObjects;

    #endregion


    /// <summary>
    /// Contains all the database calls which are related to Notifications.
    /// </summary>
    public class NotificationDAL
    {
        /// <summary>
        /// Adds a new notification for Add Note or Complete Semantic Object.
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        public int AddNewNotification(DTO_Notification notification)
        {
            int newNotificationId = 0;

            Database database = DatabaseFactory.CreateDatabase();

            string commandText = @"INSERT INTO Notification (CreatedOn, CreatedUserId, NotificationType) 
							 VALUES (@CreatedOn, @CreatedUserId, @NotificationType); " + HelperDAL.ScopeIdentitySql();

            DbCommand dbCommand = database.GetSqlStringCommand(commandText);

            database.AddInParameter(dbCommand, "@CreatedOn", DbType.DateTime, notification.CreatedOn);
            database.AddInParameter(dbCommand, "@CreatedUserId", DbType.Int32, notification.CreatedUserId);
            // The enum is stored by its name, so renaming a NotificationType member changes the
            // values written here.
            database.AddInParameter(dbCommand, "@NotificationType", DbType.String, notification.NotificationType.ToString());

            // The SQL from HelperDAL.ScopeIdentitySql runs in the same batch, and ExecuteScalar
            // reads its first value as the new Id. The (int) cast throws if that value is null or
            // not a boxed Int32.
            newNotificationId = (int)database.ExecuteScalar(dbCommand);

            return newNotificationId;
        }

        /// <summary>
        /// Adds new references for a notification that is added.
        /// </summary>
        /// <param name="notificationRef"></param>
        /// <returns></returns>
        public int AddNewNotificationRef(DTO_NotificationRef notificationRef)
        {
            int newNotificationRefId = 0;

            Database database = DatabaseFactory.CreateDatabase();

            string commandText = @"INSERT INTO NotificationRef (NotificationId, RefType, RefIdValue, RefStringValue) 
							 VALUES (@NotificationId, @RefType, @RefIdValue, @RefStringValue); " + HelperDAL.ScopeIdentitySql();

            DbCommand dbCommand = database.GetSqlStringCommand(commandText);

            database.AddInParameter(dbCommand, "@NotificationId", DbType.Int32, notificationRef.NotificationId);
            // RefType is also stored by its enum name.
            database.AddInParameter(dbCommand, "@RefType", DbType.String, notificationRef.RefType.ToString());
            database.AddInParameter(dbCommand, "@RefIdValue", DbType.Int32, notificationRef.RefIdValue);
            database.AddInParameter(dbCommand, "@RefStringValue", DbType.String, notificationRef.RefStringValue);

            newNotificationRefId = (int)database.ExecuteScalar(dbCommand);

            return newNotificationRefId;
        }

        /// <summary>
        /// Gets the last visited time of notification for a given user.
        /// </summary>
        /// <param name="userId">UserId</param>
        /// <returns>DateTime specifying when the notification window was opened</returns>
        public DateTime? GetLastNotificationVisitOn(int userId)
        {
            DateTime? lastNotificationVisitOn;

            Database database = DatabaseFactory.CreateDatabase();

            string commandText = @"SELECT LastNotificationVisitOn FROM Users 
							WHERE Id = @Id";

            DbCommand dbCommand = database.GetSqlStringCommand(commandText);

            database.AddInParameter(dbCommand, "@Id", DbType.String, userId);

            // ExecuteScalar returns null when no Users row has this Id and DBNull when the column
            // is NULL. Both reach the helper's conversion.
            lastNotificationVisitOn = ValtaTo.Utilities.Helper.ConvertToDateTime_AllowNull(database.ExecuteScalar(dbCommand));

            return lastNotificationVisitOn;
        }

        /// <summary>
        /// Updates the user table with the utcdate time when the notification window is open.
        /// </summary>
        /// <param name="userId">UserId</param>
        /// <param name="lastVisitOn">lastVisitOn</param>
        /// <returns></returns>
        public int UpdateLastNotificationVisitOn(int userId, DateTime lastVisitOn)
        {
            Database database = DatabaseFactory.CreateDatabase();

            string commandText = @"UPDATE Users SET 
							LastNotificationVisitOn = @LastNotificationVisitOn 
							WHERE Id = @Id ";

            DbCommand dbCommand = database.GetSqlStringCommand(commandText);

            database.AddInParameter(dbCommand, "@LastNotificationVisitOn", DbType.DateTime, lastVisitOn);
            database.AddInParameter(dbCommand, "@Id", DbType.Int32, userId);

            // Returns the number of rows affected, which is 0 when no user has this Id.
            int recordCount = database.ExecuteNonQuery(dbCommand);

            return recordCount;
        }

        /// <summary>
        /// Gets the count of notification that are not available in user visit for a paticular user.
        /// (User visit means : When user logs in, the last notification visit is captured. When a user visits the notification tab
        /// the last visit is updated with utcdatetime).
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetNewNotificationCount(int userId)
        {
            int newNotificationCount = 0;

            Database database = DatabaseFactory.CreateDatabase();
            string commandText = string.Empty;

            // A null here means no visit has been recorded, so every notification from other users
            // counts as new.
            DateTime? lastUserVisitOn = GetLastNotificationVisitOn(userId);

            DbCommand dbCommand;

            // First time user opening the notification tab. 
            // So no need to check for date. All the notifications are new to the user.
            if (lastUserVisitOn.HasValue)
            {
                // "CreatedUserId IS NULL" is needed because NULL != @CreatedUserId evaluates to
                // unknown. Without it, notifications with no creator would never be counted. The
                // strict ">" leaves out a notification created at exactly the last visit time.
                commandText = @"SELECT COUNT(Id) FROM Notification
							WHERE CreatedOn > @CreatedOn 
							AND (CreatedUserId IS NULL OR CreatedUserId != @CreatedUserId) ";

                dbCommand = database.GetSqlStringCommand(commandText);

                database.AddInParameter(dbCommand, "@CreatedOn", DbType.DateTime, lastUserVisitOn);
                database.AddInParameter(dbCommand, "@CreatedUserId", DbType.Int32, userId);

                newNotificationCount = (int)database.ExecuteScalar(dbCommand);
            }
            else
            {
                commandText = @"SELECT COUNT(Id) FROM Notification
							WHERE (CreatedUserId IS NULL OR CreatedUserId != @CreatedUserId) ";

                dbCommand = database.GetSqlStringCommand(commandText);

                database.AddInParameter(dbCommand, "@CreatedUserId", DbType.Int32, userId);

                newNotificationCount = (int)database.ExecuteScalar(dbCommand);
            }

            return newNotificationCount;
        }

        /// <summary>
        /// Gets the notification ids along with the created date.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataSet GetNotificationIds(int userId)
        {
            Database database = DatabaseFactory.CreateDatabase();

            // With ORDER BY CreatedOn DESC, TOP 500 keeps the 500 newest notifications not created
            // by this user, plus those with no creator.
            string commandText = @"SELECT TOP 500 * FROM Notification
						WHERE (CreatedUserId IS NULL OR CreatedUserId != @CreatedUserId) 
						ORDER BY CreatedOn DESC ";

            DbCommand dbCommand = database.GetSqlStringCommand(commandText);

            database.AddInParameter(dbCommand, "@CreatedUserId", DbType.Int32, userId);

            DataSet notifications = database.ExecuteDataSet(dbCommand);

            return notifications;
        }

        /// <summary>
        /// Gets the notification details including references. Joins different tables to get
        /// the required data.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataSet GetNotifications(int userId)
        {
            Database database = DatabaseFactory.CreateDatabase();

            // This is an inner join, so notifications without any NotificationRef row are left
            // out. Each reference yields its own row, so TOP 500 caps joined rows, not distinct
            // notifications.
            string commandText = @"SELECT TOP 500 N.Id, N.CreatedOn, N.CreatedUserId, N.NotificationType, 
						NR.RefType, NR.RefIdValue, NR.RefStringValue  
						FROM Notification N, NotificationRef NR
						WHERE N.Id = NR.NotificationId 
						AND (N.CreatedUserId IS NULL OR N.CreatedUserId != @CreatedUserId) 
						ORDER BY N.CreatedOn DESC ";

            DbCommand dbCommand = database.GetSqlStringCommand(commandText);

            database.AddInParameter(dbCommand, "@CreatedUserId", DbType.Int32, userId);

            DataSet notificationREF = database.ExecuteDataSet(dbCommand);

            return notificationREF;
        }

        /// <summary>
        /// Loads the note text, its author's name and the dashboard's Guid and name for an Add Note
        /// notification. Notes flagged Deleted, or with no matching user or dashboard, return an
        /// empty table.
        /// </summary>
        public DataSet GetNotificationDetailsForAddNote(int dashBoardNoteId)
        {
            Database database = DatabaseFactory.CreateDatabase();

            string commandText = @"SELECT DN.DashBoardId, DN.Note, D.DashBoardGuid, 
							U.FirstName, U.LastName, D.Name AS DashBoardName 
							FROM DashBoardNotes DN, Users U, DashBoard D
							WHERE DN.DashBoardId = D.Id
							AND DN.UserId = U.Id
							AND DN.Id = @DashBoardNoteId 
							AND DN.Deleted = 'N'";

            DbCommand dbCommand = database.GetSqlStringCommand(commandText);

            database.AddInParameter(dbCommand, "@DashBoardNoteId", DbType.Int32, dashBoardNoteId);

            DataSet dashBoardNoteData = database.ExecuteDataSet(dbCommand);

            return dashBoardNoteData;
        }

        /// <summary>
        /// Gets meta data from metadata table.
        /// </summary>
        /// <param name="metaDataValueId"></param>
        /// <returns></returns>
        public DataSet GetNotificationDetailsForHLList(List<int> metaDataValueId)
        {
            Database database = DatabaseFactory.CreateDatabase();

            string metaDataValueIDList = Helper.ConvertListToDelimitedString(metaDataValueId, ", ");

            if (string.IsNullOrEmpty(metaDataValueIDList))
            {
                // An empty list would leave the SQL as "IN ()", which is a syntax error. "-1"
                // keeps the statement valid so it can match no rows instead.
                metaDataValueIDList = "-1";
            }

            // The ids are joined into the SQL text rather than passed as parameters. For example,
            // [3, 7] becomes "IN (3, 7)", so each distinct list produces a distinct statement.
            string commandText = @"SELECT V.Id, D.FieldName, V.DisplayText, V.Available 
							FROM MetaData D INNER JOIN MetaDataValue V ON D.FieldKey = V.MetaDataId
							WHERE V.Id IN (" + metaDataValueIDList + @") 
							ORDER BY V.DisplayOrder";

            DbCommand dbCommand = database.GetSqlStringCommand(commandText);

            DataSet metaDataValues = database.ExecuteDataSet(dbCommand);

            return metaDataValues;
        }
    }
}
