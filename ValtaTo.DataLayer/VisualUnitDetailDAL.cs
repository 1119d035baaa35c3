/*
 * Reads and writes VisualUnitDetail rows through the default configured database. Create inserts
 * one detail from a presentation DTO and returns its new identity. GetVisualUnitDetails returns a
 * visual unit's raw rows as a DataSet, and DeleteVisualUnitDetails removes them all.
 * GetVisualUnitDetail builds a list of DTOs joined with metadata, bin and fact-table columns.
 * AggregateFunction is written as the enum's name and parsed back by name when read, so both ends
 * depend on the same enum member names.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;
using ValtaTo.DataTransferObjects;
using System.Collections.Generic;

namespace ValtaTo.DataLayer
{
	public class VisualUnitDetailDAL 
	{
		public VisualUnitDetailDAL() {}

        /// <summary>
        /// Inserts one row and returns its generated Id; the batch ends with the SQL from
        /// HelperDAL.ScopeIdentitySql(), and ExecuteScalar's first column of the first result row
        /// is unboxed directly to Int32.
        /// </summary>
        public int Create(DDTO_VisualUnitDetailForPresentation ddtoVUDetail)
        {
            int newId = -1;
            // No connection name is passed, so the factory uses the configured default database,
            // unlike CustomerDAL, which uses a named one.
            Database db = DatabaseFactory.CreateDatabase();

            String strSql = @"INSERT INTO VisualUnitDetail (VisualUnitId, MetaDataId, AxisType, 
						MetaDataFilterId, MetaDataBinId, FilterValue, FilterValueType,
                        FilterValueListId, AggregateFunction, DisplayOrder, RubricId, FilterDisplayText, 
						DrillThruSetId, DefaultTargetId)
						VALUES (@VisualUnitId, @MetaDataId, @AxisType, 
						@MetaDataFilterId, @MetaDataBinId, @FilterValue, @FilterValueType,
                        @FilterValueListId, @AggregateFunction, @DisplayOrder, @RubricId, @FilterDisplayText, 
						@DrillThruSetId, @DefaultTargetId); " + HelperDAL.ScopeIdentitySql();

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, ddtoVUDetail.VisualUnitId);
            db.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, ddtoVUDetail.MetaDataId);
            db.AddInParameter(dbCommand, "@AxisType", DbType.StringFixedLength, ddtoVUDetail.AxisType);
            db.AddInParameter(dbCommand, "@MetaDataFilterId", DbType.Int32, ddtoVUDetail.MetaDataFilterId);
            db.AddInParameter(dbCommand, "@MetaDataBinId", DbType.Int32, ddtoVUDetail.MetaDataBinId);
            db.AddInParameter(dbCommand, "@FilterValue", DbType.String, ddtoVUDetail.FilterValue);
            db.AddInParameter(dbCommand, "@FilterValueType", DbType.String, ddtoVUDetail.FilterValueType);
            db.AddInParameter(dbCommand, "@FilterValueListId", DbType.Int32, ddtoVUDetail.FilterValueListId);
            // Stored as the enum member's name text; GetVisualUnitDetail turns that text back into
            // the enum with Helper.EnumParse.
            db.AddInParameter(dbCommand, "@AggregateFunction", DbType.String, ddtoVUDetail.AggregateFunction.ToString());
            db.AddInParameter(dbCommand, "@DisplayOrder", DbType.String, ddtoVUDetail.DisplayOrder);
            db.AddInParameter(dbCommand, "@RubricId", DbType.Int32, ddtoVUDetail.RubricId);
            db.AddInParameter(dbCommand, "@FilterDisplayText", DbType.String, ddtoVUDetail.FilterDisplayText);
            db.AddInParameter(dbCommand, "@DrillThruSetId", DbType.Int32, ddtoVUDetail.DrillThruSetId);
            db.AddInParameter(dbCommand, "@DefaultTargetId", DbType.Int32, ddtoVUDetail.DefaultTargetId);

            newId = (Int32)db.ExecuteScalar(dbCommand);

            return newId;
        }

        /// <summary>
        /// Returns all columns of the visual unit's detail rows, without joins and in no stated
        /// order; an unknown visualUnitId yields a DataSet with no rows.
        /// </summary>
        public DataSet GetVisualUnitDetails(Int32 visualUnitId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            String strSql = @"SELECT * FROM VisualUnitDetail  
						WHERE VisualUnitId = @VisualUnitId";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
            
            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Deletes every detail row of the visual unit in one statement and returns the number of
        /// rows removed, which is 0 when it had none.
        /// </summary>
        public Int32 DeleteVisualUnitDetails(Int32 visualUnitId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            String strSql = @"DELETE FROM VisualUnitDetail  
						WHERE VisualUnitId = @VisualUnitId";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
         
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Builds one DTO per detail row, in DisplayOrder order, filling in metadata, bin and
        /// fact-table values from the joined columns.
        /// </summary>
        public List<DDTO_VisualUnitDetailForPresentation> GetVisualUnitDetail(Int32 visualUnitId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // The INNER JOIN drops any detail whose MetaData row is missing or not Available 'Y'.
            // The LEFT JOINs keep details that have no bin. MetaDataField is matched only for
            // fields whose FieldType is 'M', so FactTableName is null for other types.
            // FieldNameSuffix removes the [FieldName] placeholder from the bin's column text; for
            // example, "[FieldName]_Day" becomes "_Day".
            String strSql = @"SELECT     
                    VUD.Id,
                    VUD.VisualUnitId,
                    VUD.MetaDataId,
                    VUD.AxisType,
                    VUD.FilterValue,
                    VUD.FilterValueType,
                    VUD.FilterValueListId,
                    VUD.FilterDisplayText,
                    VUD.MetaDataFilterId,
                    VUD.DisplayOrder,
                    VUD.AggregateFunction,
                    VUD.DrillThruSetId,
					VUD.DefaultTargetId,
                    M.FieldKey,
                    M.CategoryName, 
                    M.FieldName, 
                    M.FieldDesc, 
                    M.FieldType, 
                    M.DataType, 
                    M.DataTypeLength,
                    MB.Id as MetaDataBinId,
                    MB.Name as MetaDataBinName,
                    MB.Description as MetaDataBinDescription,
                    MB.DefaultBin as MetaDataDefaultBin,
					MB.SqlDataType as MetaDataBinSqlDataType,
					MB.SortOrder,
					VUD.RubricId,
                    Replace(MB.SqlColumnText,'[FieldName]','') as FieldNameSuffix, 
                    MF.FactTableName                    
                FROM VisualUnitDetail VUD
                INNER JOIN MetaData M ON VUD.MetaDataId = M.FieldKey and M.Available = 'Y'
                LEFT JOIN MetaDataBin MB ON VUD.MetaDataBinId = MB.Id
                LEFT JOIN MetaDataField MF On M.FieldKey = MF.FieldKey and M.FieldType = 'M'
                WHERE VisualUnitId = @VisualUnitId 
                ORDER BY VUD.DisplayOrder";

            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            db.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);

            List<DDTO_VisualUnitDetailForPresentation> vudList = new List<DDTO_VisualUnitDetailForPresentation>();

            // The using block disposes the reader even if a conversion throws partway through; in
            // that case the partly built list is never returned.
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    DDTO_VisualUnitDetailForPresentation vudDTO = new DDTO_VisualUnitDetailForPresentation();

                    vudDTO.Id = Helper.ConvertToInt32(reader["Id"]);
                    vudDTO.VisualUnitId = Helper.ConvertToInt32(reader["VisualUnitId"].ToString());
                    vudDTO.MetaDataId = Helper.ConvertToInt32(reader["MetaDataId"].ToString());
                    // Convert.ToChar on a string needs exactly one character, so an empty or null
                    // AxisType (DBNull turns into an empty string) or a longer value throws
                    // FormatException.
                    vudDTO.AxisType = Convert.ToChar(reader["AxisType"].ToString());

                    vudDTO.MetaDataFilterId = Helper.ConvertToInt32(reader["MetaDataFilterId"]);
                    vudDTO.FilterValue = Helper.ConvertToString(reader["FilterValue"]);
                    // EnumParse maps the stored text to an enum member by name, the reverse of how
                    // Create writes AggregateFunction.
                    vudDTO.FilterValueType = Helper.EnumParse<Helper.HLFilterValueType>(reader["FilterValueType"]);
                    vudDTO.FilterValueListId = Helper.ConvertToInt32(reader["FilterValueListId"]);
                    vudDTO.DisplayOrder = Helper.ConvertToInt32(reader["DisplayOrder"]);
                    vudDTO.AggregateFunction = Helper.EnumParse<Helper.HLAggregateFunction>(reader["AggregateFunction"]);
                    vudDTO.FilterDisplayText = Helper.ConvertToString(reader["FilterDisplayText"]);
                    vudDTO.DrillThruSetId = Helper.ConvertToInt32(reader["DrillThruSetId"]);

                    // A new MetaDataDAL is created for each row and given the reader at its
                    // current row, which is why the query selects the MetaData columns alongside
                    // the detail columns.
                    MetaDataDAL metaDataDAL = new MetaDataDAL();
                    vudDTO.MetaData = metaDataDAL.GetMetaDataFromReader(reader);
                    // Replaces the MetaDataId read earlier with the parsed metadata's FieldKey;
                    // the join condition VUD.MetaDataId = M.FieldKey makes the two column values
                    // equal.
                    vudDTO.MetaDataId = vudDTO.MetaData.FieldKey;


                    // These bin columns come from a LEFT JOIN, so for details without a bin the
                    // Helper conversions receive database nulls.
                    vudDTO.MetaDataBinId = Helper.ConvertToInt32(reader["MetaDataBinId"]);
                    vudDTO.MetaDataBinName = Helper.ConvertToString(reader["MetaDataBinName"]);
                    vudDTO.MetaDataBinDescription = Helper.ConvertToString(reader["MetaDataBinDescription"]);
                    vudDTO.MetaDataBinDefault = Helper.ConvertToBool(reader["MetaDataDefaultBin"]);
                    // SqlDataType and SortOrder are first converted to strings and then parsed by
                    // name into the Helper enums.
                    vudDTO.MetaDataBinSqlDataType = Helper.EnumParse<Helper.SqlDataType>(Helper.ConvertToString(reader["MetaDataBinSqlDataType"]));
                    vudDTO.RubricId = Helper.ConvertToInt32(reader["RubricId"]);

                    vudDTO.FieldNameSuffix = Helper.ConvertToString(reader["FieldNameSuffix"]);
                    vudDTO.FactTableName = Helper.ConvertToString(reader["FactTableName"]);
                    vudDTO.SortOrder = Helper.EnumParse<Helper.SortOrder>(Helper.ConvertToString(reader["SortOrder"]));
                    vudDTO.DefaultTargetId = Helper.ConvertToInt32(reader["DefaultTargetId"]);

                    vudList.Add(vudDTO);
                }
            }

            return vudList;
        }
	}
}
