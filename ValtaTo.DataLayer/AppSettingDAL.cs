using System;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    /// <summary>
    /// Application settings kept in the database, one value per name.
    /// </summary>
    public class AppSettingDAL
    {
        #region Define methods
        /// <summary>
        /// The table is empty when no setting has this name.
        /// </summary>
        public DataSet GetAppSetting(string name)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "SELECT Name, Value FROM AppSetting WHERE Name = @Name ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@Name", DbType.String, name);
            return db.ExecuteDataSet(dbCommand);
        }
        #endregion Define methods
    }
}
