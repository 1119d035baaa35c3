/*
 * Holds one dashboard note's values in memory and reads and writes the DashBoardNotes table
 * through the Enterprise Library data block. A caller fills the properties and calls
 * CreateNewNote, which inserts them and writes the generated key back into Id. The other public
 * methods take their inputs as arguments and ignore the instance's fields. Deletion is soft:
 * DeleteNote sets the Deleted flag to 'Y', and both queries keep only rows flagged 'N'.
 */
using System;
using System.Collections.Generic ;
using System.Data ;
using System.Data.Common ;
using System.Data.SqlClient ;
using System.Globalization;

using Microsoft.Practices.EnterpriseLibrary.Data ; 
using ValtaTo.Utilities;
using ValtaTo.DataTransferObjects;

namespace ValtaTo.DataLayer
{
    public class DashBoardNoteDAL
    {
        #region dashBoardNote member variables & Columns

        // Private member-variables
        private int _DashBoardNoteId;
        private int _DashBoardId;
		private int _UserId;
		private string _Note;
        /// <summary>
        /// Text flag that the queries compare with 'N' and DeleteNote sets to 'Y'. It is inserted
        /// unchanged, so a note created with any value other than "N" never appears in a listing or
        /// count.
        /// </summary>
        private string _Deleted;
		private DateTime _CreatedOn;
		private DateTime _LastUpdatedOn;

        #endregion

        #region Class Properties

        public int Id
        {
            get {return  _DashBoardNoteId;}
            set {_DashBoardNoteId=value;}
        }

        public int DashBoardId
        {
            get {return  _DashBoardId;}
            set {_DashBoardId=value;}
        }

		public int UserId
		{
			get{ return _UserId;}
			set{_UserId=value;}
		}

		public string Note
		{
			get{ return _Note;}
			set{_Note=value;}
		}

        public string Deleted
        {
            get { return _Deleted; }
            set { _Deleted = value; }
        }

		public DateTime CreatedOn
		{
			get{ return _CreatedOn;}
			set{_CreatedOn=value;}
		}

		public DateTime LastUpdatedOn
		{
			get{ return _LastUpdatedOn;}
			set{_LastUpdatedOn=value;}
		}
		
		#endregion

        public int CreateNewNote()
        {
            int newId = -1;

            Database db = DatabaseFactory.CreateDatabase();

            // ExecuteScalar's result is cast straight to int below, so the appended statement must
            // return the new row's identity as an int in the first cell.
            string SQL = @"INSERT INTO DashBoardNotes (DashBoardId, UserId, Note, Deleted, CreatedOn, LastUpdatedOn) 
						 VALUES (@DashBoardId, @UserId, @Note, @Deleted, @CreatedOn, @LastUpdatedOn); " + HelperDAL.ScopeIdentitySql() +"";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);

            db.AddInParameter(Cmd, "@DashBoardId", DbType.Int32, this.DashBoardId);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, this.UserId);
            db.AddInParameter(Cmd, "@Note", DbType.String, this.Note);
            db.AddInParameter(Cmd, "@Deleted", DbType.String, this.Deleted);
            db.AddInParameter(Cmd, "@CreatedOn", DbType.DateTime, this.CreatedOn);
            db.AddInParameter(Cmd, "@LastUpdatedOn", DbType.DateTime, this.LastUpdatedOn);

            newId = (int)db.ExecuteScalar(Cmd);

            this.Id = newId;

            return newId;
        }

        public DataSet GetAllDashBoardNotes(int dashBoardId, int groupId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // The join with Users returns only notes whose author belongs to groupId, with the
            // author's name, oldest first. A note whose UserId has no Users row is dropped.
            string SQL = @"SELECT DBN.Id, DBN.UserId, DBN.Note, DBN.CreatedOn, DBN.LastUpdatedOn, 
							U.FirstName, U.LastName 
							FROM DashBoardNotes DBN, Users U
							WHERE DBN.UserId = U.Id 
							AND DBN.Deleted = 'N' 
							AND DBN.DashBoardId = @DashBoardId 
							AND U.GroupId = @GroupId  
							ORDER BY DBN.CreatedOn ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);

            db.AddInParameter(Cmd, "@DashBoardId", DbType.Int32, dashBoardId);
            db.AddInParameter(Cmd, "@GroupId", DbType.Int32, groupId);

            return db.ExecuteDataSet(Cmd);
        }

        public int DeleteNote(int noteId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // The row stays in the table and only falls out of the queries that filter on Deleted
            // = 'N'. The result is the number of rows changed, 0 for an unknown id.
            string SQL = @"UPDATE DashBoardNotes 
						SET Deleted = 'Y' 
						WHERE Id = @Id ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);

            db.AddInParameter(Cmd, "@Id", DbType.Int32, noteId);

            return db.ExecuteNonQuery(Cmd);
        }

        /// <summary>
        /// Counts the notes of each of the given dashboards.
        /// </summary>
        public DataSet GetSpecificDashBoardNotes(string dashBoardIds, int groupId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // SafeIdList splits its argument and would throw on null, so null or empty input
            // becomes "-1" first.
            if (String.IsNullOrEmpty(dashBoardIds))
            {
                dashBoardIds = "-1";
            }

            // A dashboard with no live note by a member of the group yields no row rather than a
            // count of 0, so a missing id means zero notes.
            string SQL = @"SELECT DBN.DashBoardId, COUNT(DBN.Id) AS NotesCount
							FROM DashBoardNotes DBN, Users U
							WHERE DBN.UserId = U.Id 
							AND DBN.Deleted = 'N' 
							AND DBN.DashBoardId IN (" + SafeIdList(dashBoardIds) + @") 
							AND U.GroupId = @GroupId  
							GROUP BY DBN.DashBoardId 
							ORDER BY DBN.DashBoardId ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@GroupId", DbType.Int32, groupId);

            return db.ExecuteDataSet(Cmd);
        }

        // Keeps only the integer ids of a comma-separated list
        private static string SafeIdList(string ids)
        {
            List<string> parsed = new List<string>();
            // Each piece is trimmed and parsed with the invariant culture, and pieces that are not
            // whole numbers, or overflow int, are dropped. For example " 3, x, 07,-2 " becomes
            // "3,7,-2".
            foreach (string part in ids.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    parsed.Add(id.ToString(CultureInfo.InvariantCulture));
                }
            }
            // An empty IN list is a SQL syntax error, so -1 is used when nothing parsed.
            return parsed.Count > 0 ? String.Join(",", parsed.ToArray()) : "-1";
        }

    }
}
