/*
 * Each method opens the configured default database through the Enterprise Library factory and
 * runs one parameterized SQL statement. No state is shared, so the two calls can be made in any
 * order.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
	/// <summary>
	/// Reads the drill-through sets of a measure (MetaDataDrillThruSet rows, whose columns are in
	/// MetaDataDrillThruSetColumn) and keeps the set chosen for a measure of a visual unit
	/// (VisualUnitDetail.DrillThruSetId).
	/// </summary>
	public class VisualUnitDrillThruDAL
	{
		/// <summary>
		/// Returns one table of Id and SetName rows, sorted by name. The table is empty when the
		/// measure has no drill-through sets.
		/// </summary>
		public DataSet GetDrillThruSets(int metaDataId)
		{
			Database database = DatabaseFactory.CreateDatabase();

			string strSQL = @"SELECT Id, SetName FROM MetaDataDrillThruSet
							WHERE MetaDataId = @MetaDataId
							ORDER BY SetName ";

			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);
			return database.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Only rows with AxisType 'M' for that unit and field change. Axis and filter rows of the
		/// same field keep their value. Returns the affected row count, 0 when the unit has no
		/// measure row for the field.
		/// </summary>
		public int SetDrillThruSetDefaultForMeasure(int visualUnitId, int metaDataId, int drillThruSetId)
		{
			Database database = DatabaseFactory.CreateDatabase();

			string strSQL = @"UPDATE VisualUnitDetail SET 
							DrillThruSetId = @DrillThruSetId 
							WHERE VisualUnitId = @VisualUnitId 
							AND MetaDataId = @MetaDataId 
							AND AxisType = 'M' ";

			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@DrillThruSetId", DbType.Int32, drillThruSetId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
			database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);
			return database.ExecuteNonQuery(dbCommand);
		}
	}
}
