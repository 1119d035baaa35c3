/*
 * Holds one contact-support request in settable properties. AddContactSupport inserts them as a
 * single ContactSupport row and returns the new row's identity. The caller fills the properties
 * first, because the insert reads whatever values they hold at that moment.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace ValtaTo.DataLayer
{
	/// <summary>
	/// Stores one contact-support request, held in the properties.
	/// </summary>
	public class ContactSupportDAL
	{
		#region "Public properties"

		/// <summary>
		/// A CreatedOn never set stays at DateTime.MinValue, and AddContactSupport sends that value
		/// as given.
		/// </summary>
		private DateTime m_CreatedOn;
		public DateTime CreatedOn
		{
			get { return m_CreatedOn; }
			set { m_CreatedOn = value; }
		}

		private string m_FullName;
		public string FullName
		{
			get { return m_FullName; }
			set { m_FullName = value; }
		}

		private string m_EmailAddress;
		public string EmailAddress
		{
			get { return m_EmailAddress; }
			set { m_EmailAddress = value; }
		}

		private string m_PhoneNumber;
		public string PhoneNumber
		{
			get { return m_PhoneNumber; }
			set { m_PhoneNumber = value; }
		}

		private string m_Organization;
		public string Organization
		{
			get { return m_Organization; }
			set { m_Organization = value; }
		}

		private string m_Message;
		public string Message
		{
			get { return m_Message; }
			set { m_Message = value; }
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// Inserts the request and returns its new identity.
		/// </summary>
		public int AddContactSupport()
		{
			Database database = DatabaseFactory.CreateDatabase();

			// The identity query from HelperDAL.ScopeIdentitySql is appended to the same batch, so
			// it runs on the same command right after the insert and ExecuteScalar receives the
			// new id.
			string strSQL = @"INSERT INTO ContactSupport (CreatedOn, FullName, EmailAddress, PhoneNumber, Organization, Message) 
						 VALUES (@CreatedOn, @FullName, @EmailAddress, @PhoneNumber, @Organization, @Message); " + HelperDAL.ScopeIdentitySql();

			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@CreatedOn", DbType.DateTime, this.CreatedOn);
			database.AddInParameter(dbCommand, "@FullName", DbType.String, this.FullName);
			database.AddInParameter(dbCommand, "@EmailAddress", DbType.String, this.EmailAddress);
			database.AddInParameter(dbCommand, "@PhoneNumber", DbType.String, this.PhoneNumber);
			database.AddInParameter(dbCommand, "@Organization", DbType.String, this.Organization);
			database.AddInParameter(dbCommand, "@Message", DbType.String, this.Message);

			// ExecuteScalar returns the first column of the first row. The unboxing cast succeeds
			// only if that value is an Int32; a long or decimal throws InvalidCastException.
			return (int)database.ExecuteScalar(dbCommand);
		}

		#endregion
	}
}
