using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
	/// <summary>
	/// Reads listeners, their programs and data loads, and keeps the files uploaded to a listener,
	/// on the customer connection, as CustomerDAL does.
	/// </summary>
	public class ListenerDAL
	{
        private String _customerDbConnName;

        public String CustomerDbConnName
        {
            get { return _customerDbConnName; }
            set { _customerDbConnName = value; }
        }

		public ListenerDAL()
		{
            this.CustomerDbConnName = Helper.GetConfigurationAppSetting(Helper.AppSetting.AppCustomerDatabaseName);
		}

        /// <summary>
        /// Returns every column of the listener with this Id, or an empty table.
        /// </summary>
        public DataSet GetListener(Int32 listenerId)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT * FROM Listener 
						WHERE Id = @Id ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@Id", DbType.Int32, listenerId);

            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Returns the programs of the listener, oldest first.
        /// </summary>
        public DataSet GetListenerPrograms(Int32 listenerId)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT * FROM ListenerProgram 
						WHERE ListenerId = @ListenerId 
						ORDER BY Id ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@ListenerId", DbType.Int32, listenerId);

            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Returns the listener's programs flagged IsDefault = 'Y'.
        /// </summary>
        public DataSet GetDefaultListenerProgram(Int32 listenerId)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT * FROM ListenerProgram 
						WHERE ListenerId = @ListenerId 
						AND IsDefault = 'Y' 
						ORDER BY Id ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@ListenerId", DbType.Int32, listenerId);

            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Returns the listener's latest data load, or an empty table when it has none.
        /// </summary>
        public DataSet GetLatestProcessInfo(Int32 listenerId)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT TOP 1 Id, LoadNumber, StartedOn, EndedOn, Status, Message 
						FROM DataLoadProcess 
						WHERE ListenerId = @ListenerId 
						ORDER BY Id DESC ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@ListenerId", DbType.Int32, listenerId);

            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Records an uploaded file and returns its new Id.
        /// </summary>
        public Int32 AddNewUploadFile(DTO_UploadFile uploadFile)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"INSERT INTO UploadFile (ListenerId, UserId, UploadedOn, OriginalFileName, OriginalFileModifiedDate, LoadFileName) 
						VALUES (@ListenerId, @UserId, @UploadedOn, @OriginalFileName, @OriginalFileModifiedDate, @LoadFileName); " + HelperDAL.ScopeIdentitySql();

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@ListenerId", DbType.Int32, uploadFile.ListenerId);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, uploadFile.UserId);
            db.AddInParameter(dbCommand, "@UploadedOn", DbType.DateTime, DateTime.Now);
            db.AddInParameter(dbCommand, "@OriginalFileName", DbType.String, uploadFile.OriginalFileName);
            db.AddInParameter(dbCommand, "@OriginalFileModifiedDate", DbType.DateTime, uploadFile.OriginalFileModifiedDate);
            db.AddInParameter(dbCommand, "@LoadFileName", DbType.String, uploadFile.LoadFileName);

            return (Int32)db.ExecuteScalar(dbCommand);
        }

        /// <summary>
        /// Lists the files uploaded to the listener, newest first, with the end and status of the
        /// load that took each up (null while none has).
        /// </summary>
        public DataSet GetUploadedFiles(Int32 listenerId)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT UF.Id AS UploadFileId, UF.UploadedOn, UF.UserId, UF.OriginalFileName, UF.LoadFileName, 
						DLP.EndedOn, DLP.Status 
						FROM UploadFile UF 
						LEFT JOIN DataLoadProcess DLP ON UF.DataLoadProcessId = DLP.Id 
						WHERE UF.ListenerId = @ListenerId 
						ORDER BY UF.UploadedOn DESC ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@ListenerId", DbType.Int32, listenerId);

            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Returns the uploaded file with this Id when it belongs to the listener, or an empty table.
        /// </summary>
        public DataSet GetUploadedFile(Int32 listenerId, Int32 uploadFileId)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT * FROM UploadFile 
						WHERE Id = @Id 
						AND ListenerId = @ListenerId ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@Id", DbType.Int32, uploadFileId);
            db.AddInParameter(dbCommand, "@ListenerId", DbType.Int32, listenerId);

            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Deletes the uploaded file's row when it belongs to the listener and returns the number of
        /// rows removed.
        /// </summary>
        public Int32 DeleteUploadFile(Int32 listenerId, Int32 uploadFileId)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"DELETE FROM UploadFile 
						WHERE Id = @Id 
						AND ListenerId = @ListenerId ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@Id", DbType.Int32, uploadFileId);
            db.AddInParameter(dbCommand, "@ListenerId", DbType.Int32, listenerId);

            return db.ExecuteNonQuery(dbCommand);
        }
	}
}
