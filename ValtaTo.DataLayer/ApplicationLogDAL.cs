/*
 * Holds one error's details in settable properties and saves them as a new ApplicationLog row
 * through InsertLog. The caller sets ErrorType, Exception, ErrorMessage and StackTrace first.
 * InsertLog reads those values, takes the user and session from its arguments, and stores the new
 * identity in Id.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.DataTransferObjects;

namespace ValtaTo.DataLayer
{
	/// <summary>
	/// Writes one error record to ApplicationLog.
	/// </summary>
	public class ApplicationLogDAL
	{
		#region "Public properties"

		private int m_Id;
		/// <summary>
		/// Set by InsertLog to the new row's identity. Before any insert it keeps the int default
		/// of 0.
		/// </summary>
		public int Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}

		private int m_UserId;
		public int UserId
		{
			get { return m_UserId; }
			set { m_UserId = value; }
		}

		private string m_SessionId;
		public string SessionId
		{
			get { return m_SessionId; }
			set { m_SessionId = value; }
		}

		private string m_ErrorType;
		public string ErrorType
		{
			get { return m_ErrorType; }
			set { m_ErrorType = value; }
		}

		private string m_Exception;
		public string Exception
		{
			get { return m_Exception; }
			set { m_Exception = value; }
		}

		private string m_ErrorMessage;
		public string ErrorMessage
		{
			get { return m_ErrorMessage; }
			set { m_ErrorMessage = value; }
		}

		private string m_StackTrace;
		public string StackTrace
		{
			get { return m_StackTrace; }
			set { m_StackTrace = value; }
		}

		private DateTime m_CreatedDateTime;
		public DateTime CreatedDateTime
		{
			get { return m_CreatedDateTime; }
			set { m_CreatedDateTime = value; }
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// The userId and sessionId arguments are written, not the UserId and SessionId properties.
		/// CreatedDateTime is always the current local time, not the property.
		/// </summary>
		public int InsertLog(int userId, string sessionId)
		{
			// The -1 is always overwritten before the return. If the insert fails, ExecuteScalar
			// or the cast throws instead.
			int newId = -1;
			Database database = DatabaseFactory.CreateDatabase();
			
			// The appended identity query makes ExecuteScalar return the new row's Id instead of a
			// row count.
			string strSQL = @"INSERT INTO ApplicationLog (UserId, SessionId, ErrorType, Exception, ErrorMessage, StackTrace, CreatedDateTime) 
						 VALUES (@UserId, @SessionId, @ErrorType, @Exception, @ErrorMessage, @StackTrace, @CreatedDateTime); " + HelperDAL.ScopeIdentitySql();
			
			// Every value, including free-text exception data, goes in as a parameter and is never
			// joined into the SQL text.
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
			database.AddInParameter(dbCommand, "@SessionId", DbType.String, sessionId);
			database.AddInParameter(dbCommand, "@ErrorType", DbType.String, this.ErrorType);
			database.AddInParameter(dbCommand, "@Exception", DbType.String, this.Exception);
			database.AddInParameter(dbCommand, "@ErrorMessage", DbType.String, this.ErrorMessage);
			database.AddInParameter(dbCommand, "@StackTrace", DbType.String, this.StackTrace);
			database.AddInParameter(dbCommand, "@CreatedDateTime", DbType.DateTime, DateTime.Now);
			
			// The cast unboxes, so the scalar must be an Int32. A null result throws here.
			newId = (int)database.ExecuteScalar(dbCommand);

			// Keeps the new identity on the instance so the caller can refer to the record.
			this.Id = newId;

			return newId;
		}

		#endregion
	}
}
