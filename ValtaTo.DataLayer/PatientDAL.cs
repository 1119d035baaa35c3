/*
 * Looks up a patient and filler order by calling the LookupPatientAndFillerOrder stored procedure
 * with the four given keys, and returns its result sets as a DataSet.
 */
using System;
using System.Data ;
using System.Data.Common ;

using Microsoft.Practices.EnterpriseLibrary.Data ;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    #region DataAccessLayer (DAL) - PatientDAL
    /// <summary>
    /// DataAccessLayer Class - Patient
    /// </summary>
    public class PatientDAL
    {
        #region PatientLookup
        public DataSet PatientLookup(string patientMRN, string accessionNumber, int patientKey, int fillerOrderKey)
        {
            Database db = DatabaseFactory.CreateDatabase();

            DbCommand Cmd = db.GetSqlStringCommand("LookupPatientAndFillerOrder");
            // Setting CommandType makes the command text act as the procedure's name. The
            // 1200-second timeout lets the lookup run up to 20 minutes before the provider aborts
            // it.
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.CommandTimeout = 1200;

            db.AddInParameter(Cmd, "@patientmrn", DbType.String, patientMRN);
            db.AddInParameter(Cmd, "@accessionNumber", DbType.String, accessionNumber);
            db.AddInParameter(Cmd, "@patientKey", DbType.Int32, patientKey);
            db.AddInParameter(Cmd, "@fillerOrderKey", DbType.Int32, fillerOrderKey);

            return db.ExecuteDataSet(Cmd);
        }
        #endregion
    }
    #endregion
}
