/*
 * Checks the customer database named in app settings for an available Customer, Site, Server or
 * Listener row with a given Guid, and lists a customer's listeners. Each IsValid method returns
 * the row's Id, or -1 when no row matches. The site, server and listener checks take a parent Id,
 * so the Id returned by IsValidCustomer feeds IsValidSite, that result feeds IsValidServer, and so
 * on down to IsValidListener. Every method creates its own Database from CustomerDbConnName, which
 * the constructor reads from configuration.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
	public class CustomerDAL
	{
        /// <summary>
        /// Connection name that DatabaseFactory resolves on every query; the constructor sets it,
        /// and the public setter lets a caller point later queries at another configured database.
        /// </summary>
        private String _customerDbConnName;

        public String CustomerDbConnName
        {
            get { return _customerDbConnName; }
            set { _customerDbConnName = value; }
        }
		
		public CustomerDAL()
		{
            this.CustomerDbConnName = Helper.GetConfigurationAppSetting(Helper.AppSetting.AppCustomerDatabaseName);
		}

        /// <summary>
        /// Returns the Id of the customer whose Guid matches and whose Available flag is 'Y', or -1
        /// when there is no such row; the Guid is bound as a parameter rather than concatenated
        /// into the SQL.
        /// </summary>
        public Int32 IsValidCustomer(String guid)
        {
            Int32 customerId = -1;

            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT Id FROM Customer 
						WHERE Guid = @Guid 
						AND Available = 'Y' ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@Guid", DbType.String, guid);

            DataSet ds = db.ExecuteDataSet(dbCommand);

            // The Id is read only when at least one row came back; otherwise the -1 sentinel set
            // above is returned.
            if (Helper.GetDataSetRowCount(ds) > 0)
            {
                customerId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(ds, "Id"));
            }
            
            return customerId;
        }

        /// <summary>
        /// Same lookup as IsValidCustomer, but the site must also belong to customerId, so passing
        /// the Id from IsValidCustomer limits the match to that customer's sites; returns -1 on no
        /// match.
        /// </summary>
        public Int32 IsValidSite(String guid, Int32 customerId)
        {
            Int32 siteId = -1;

            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT Id FROM Site 
						WHERE Guid = @Guid 
						AND CustomerId = @CustomerId  
						AND Available = 'Y' ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@Guid", DbType.String, guid);
            db.AddInParameter(dbCommand, "@CustomerId", DbType.Int32, customerId);
            
            DataSet ds = db.ExecuteDataSet(dbCommand);

            if (Helper.GetDataSetRowCount(ds) > 0)
            {
                siteId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(ds, "Id"));
            }

            return siteId;
        }

        /// <summary>
        /// Server step of the chain, limited to servers under siteId as returned by IsValidSite;
        /// returns -1 when nothing matches.
        /// </summary>
        public Int32 IsValidServer(String guid, Int32 siteId)
        {
            Int32 serverId = -1;

            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT Id FROM Server 
						WHERE Guid = @Guid 
						AND SiteId = @SiteId  
						AND Available = 'Y' ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@Guid", DbType.String, guid);
            db.AddInParameter(dbCommand, "@SiteId", DbType.Int32, siteId);

            
            DataSet ds = db.ExecuteDataSet(dbCommand);

            if (Helper.GetDataSetRowCount(ds) > 0)
            {
                serverId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(ds, "Id"));
            }


            return serverId;
        }

        /// <summary>
        /// Last step of the chain, limited to listeners under serverId from IsValidServer; returns
        /// -1 when nothing matches.
        /// </summary>
        public Int32 IsValidListener(String guid, Int32 serverId)
        {
            Int32 listenerId = -1;

            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT Id FROM Listener 
						WHERE Guid = @Guid 
						AND ServerId = @ServerId  
						AND Available = 'Y' ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@Guid", DbType.String, guid);
            db.AddInParameter(dbCommand, "@ServerId", DbType.Int32, serverId);
            
            DataSet ds = db.ExecuteDataSet(dbCommand);

            if (Helper.GetDataSetRowCount(ds) > 0)
            {
                listenerId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(ds, "Id"));
            }

            return listenerId;
        }

        /// <summary>
        /// Returns every Listener column for listeners reached from the customer through Site and
        /// Server, oldest CreatedOn first; a null or empty available skips the availability filter,
        /// while a value such as "Y" keeps only listeners with that flag.
        /// </summary>
        public DataSet GetListeners(String customerGuid, String available)
        {
            Database db = DatabaseFactory.CreateDatabase(this.CustomerDbConnName);

            String strSql = @"SELECT LI.* 
						FROM Customer CU, Site SI, Server SE, Listener LI
						WHERE SI.CustomerId = CU.Id
						AND SE.SiteId = SI.Id 
						AND LI.ServerId = SE.Id 
						AND CU.Guid = @CustomerGuid ";
            // The same test guards the parameter below, so the @Available placeholder and its
            // value are always added together or not at all.
            if (!String.IsNullOrEmpty(available))
            {
                strSql += " AND LI.Available = @Available ";
            }
            // ORDER BY is appended after the optional filter because it must follow the whole
            // WHERE clause.
            strSql += " ORDER BY LI.CreatedOn ";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@CustomerGuid", DbType.String, customerGuid);
            if (!String.IsNullOrEmpty(available))
            {
                db.AddInParameter(dbCommand, "@Available", DbType.String, available);
            }

            return db.ExecuteDataSet(dbCommand);
        }


	}
}
