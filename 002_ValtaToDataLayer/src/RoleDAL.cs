using System;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.DTO;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    /// <summary>
    /// The properties are not used by either method below.
    /// </summary>
    public class RoleDAL
    {
        #region Private Fields
        private int id;
        private string name;
        private int sequence;
        #endregion Private Fields

        #region Public Properties
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int Sequence
        {
            get { return sequence; }
            set { sequence = value; }
        }
        #endregion Public Properties

        #region Define methods
        public DataSet GetRoles()
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Roles with the same Sequence fall back to Name order.
            string sqlCommand = "SELECT Id, Name FROM Roles " +
                            " ORDER BY Sequence, Name ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            return db.ExecuteDataSet(dbCommand);
        }
        public DataSet GetRoleInfo(int roleId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Id is not returned. The table is empty when no role has roleId.
            string sqlCommand = "SELECT Name, Sequence FROM Roles " +
                            " WHERE Id = @Id ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, roleId);
            return db.ExecuteDataSet(dbCommand);
        }
        #endregion Define methods
    }
}
