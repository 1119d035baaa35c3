/*
 * Reads report metadata, bins, value lists, aggregates and providers from a SQL database through
 * Enterprise Library's default Database and maps each row into a DTO. Two query strings held in
 * fields form the base for the field lookups: public methods append a WHERE fragment and sometimes
 * an ORDER BY, then hand the text to a reader loop that maps rows through GetMetaDataFromReader or
 * GetMetaDataWithColumnDetailsFromReader. Each method creates its own Database and command and
 * disposes its reader in a using block, so the only state shared between calls is the two SQL
 * strings. GetMetaData and GetMetaDataBin chain into GetMetaDataValueList and GetMetaDataBinDetail
 * to fill their child collections after or during the main read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    /// <summary>
    /// Holds no per-call state; every public method builds a fresh command, so results depend only
    /// on the arguments and the current database contents.
    /// </summary>
    public class MetaDataDAL
    {
        /// <summary>
        /// Base query for the presentation lookups: six columns of rows marked available. It
        /// already contains WHERE and has no ORDER BY, so every fragment appended to it must start
        /// with a space and AND. GetMetaDataFromReader reads exactly these six columns by name, so
        /// dropping or renaming one breaks every caller of GetMetaDataList and GetMetaData.
        /// </summary>
        private string metaDataSql = @"SELECT     
                                        FieldKey,
                                        CategoryName, 
                                        FieldName, 
                                        FieldDesc, 
                                        DataType,
                                        FieldType
                                    FROM MetaData 
                                    WHERE Available = 'Y'";

        /// <summary>
        /// Detailed query joining each field to its MetaDataField row, the table it comes from, its
        /// fact table and an optional second table. The inner joins drop any field lacking a
        /// MetaDataField row or whose TableName or FactTableName has no MetaDataTable row; the left
        /// join keeps fields with no second table, leaving AliasName2 and TableType2 null. One
        /// FieldKey with several MetaDataField rows yields several result rows. The aliases on MT2
        /// and MTF columns are needed because the three MetaDataTable joins share column names and
        /// the mapper reads by name.
        /// </summary>
        private string metaDataSqlWithColNames = @"SELECT     
                                        M.FieldKey,
                                        M.CategoryName, 
                                        M.FieldName, 
                                        M.FieldDesc, 
                                        M.DataType,
                                        M.SqlDataType,
                                        M.FieldType,
                                        M.FunctionName,
                                        M.FunctionNameText,
                                        MF.ColumnName,
                                        MT.TableName,
                                        MT.TableType,
	                                    MT.AliasName,
                                        MF.ColumnName2,
                                        MF.TableName2,
	                                    MT2.AliasName as AliasName2,           
                                        MT2.TableType as TableType2,
	                                    MTF.TableName as FactTableName,
                                        MTF.AliasName as FactTableAliasName,
	                                    MF.FactTableJoinKey,
                                        MF.FactGroupName,
                                        MF.SqlFilter,
                                        MF.SqlFieldName, 
                                        MF.DrillThruDefault,
                                        MF.DrillThruColumnName,
                                        MF.DrillThruMatchOperator
                                    FROM MetaData M	 
                                    inner join MetaDataField MF  on M.FieldKey = MF.FieldKey   
                                    inner join MetaDataTable MT on MF.TableName = MT.TableName 
                                    inner join MetaDataTable MTF on MF.FactTableName = MTF.TableName
                                    left join MetaDataTable MT2 on MF.TableName2 = MT2.TableName 
                                    WHERE M.Available = 'Y'";        

        /// <summary>
        /// Measures are the rows with FieldType 'M'; sorting uses display-order columns that are
        /// not selected, which SQL permits here because the query has no DISTINCT.
        /// </summary>
        public List<DDTO_MetaDataForPresentation> GetMetaDataMeasureList()
        {
            string sql = metaDataSql + " AND FieldType = 'M' ORDER BY CategoryDisplayOrder, FieldDisplayOrder";
            return GetMetaDataList(sql);
        }

        /// <summary>
        /// Same as the measure list but for FieldType 'D', in the same category-then-field display
        /// order.
        /// </summary>
        public List<DDTO_MetaDataForPresentation> GetMetaDataDimensionList()
        {
            string sql = metaDataSql + " AND FieldType = 'D' ORDER BY CategoryDisplayOrder, FieldDisplayOrder";
            return GetMetaDataList(sql);
        }

        /// <summary>
        /// Returns every available field flagged Filterable, whatever its FieldType, so measures
        /// and dimensions can both appear.
        /// </summary>
        public List<DDTO_MetaDataForPresentation> GetMetaDataFilterableList()
        {
            string sql = metaDataSql + " AND Filterable = 'Y' ORDER BY CategoryDisplayOrder, FieldDisplayOrder";
            return GetMetaDataList(sql);
        }

        /// <summary>
        /// Fields flagged ShowInUserSettings, in the same display order as the other presentation
        /// lists.
        /// </summary>
        public List<DDTO_MetaDataForPresentation> GetMetaDataUserAttributesList()
        {
            string sql = metaDataSql + " AND ShowInUserSettings = 'Y' ORDER BY CategoryDisplayOrder, FieldDisplayOrder";
            return GetMetaDataList(sql);
        }

        /// <summary>
        /// Looks up one user's stored filter value for one field using typed Int32 parameters.
        /// Returns null when the view has no matching row.
        /// </summary>
        public DDTO_MetaDataUserAttribute GetMetaDataUserAttribute(int metadataId, int userId)
        {
            Database database = DatabaseFactory.CreateDatabase();
            string sql = @"Select UserId, MetaDataId, UAFilterValue from vwUserAttribute
                            where UserId = @userId and MetaDataId = @metaDataId";
            var dbCommand = database.GetSqlStringCommand(sql);
            database.AddInParameter(dbCommand, "@userId", DbType.Int32, userId);
            database.AddInParameter(dbCommand, "@metaDataId", DbType.Int32, metadataId);

            DDTO_MetaDataUserAttribute metaDataUserAttribute = null;

            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                // Each row read replaces the previous object, so if the view returns several rows
                // the last one read is the one returned.
                while (reader.Read())
                {                    
                    metaDataUserAttribute = new DDTO_MetaDataUserAttribute();
                    metaDataUserAttribute.MetaDataId = Helper.ConvertToInt32(reader["MetaDataId"]);
                    metaDataUserAttribute.UserId = Helper.ConvertToInt32(reader["UserId"]);
                    metaDataUserAttribute.FilterValue = Helper.ConvertToString(reader["UAFilterValue"]);
                }
            }
            return metaDataUserAttribute;
        }

        /// <summary>
        /// Shared loop for the presentation lists: runs the given SQL with no parameters and maps
        /// every row, so the text must select the six columns of metaDataSql. No rows give an empty
        /// list, not null; the reader is disposed before the list is returned.
        /// </summary>
        private List<DDTO_MetaDataForPresentation> GetMetaDataList(string sql)
        {
            Database database = DatabaseFactory.CreateDatabase();
            var dbCommand = database.GetSqlStringCommand(sql);
            List<DDTO_MetaDataForPresentation> MetaDataList = new List<DDTO_MetaDataForPresentation>();
            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {                    
                    MetaDataList.Add(GetMetaDataFromReader(reader));
                }
            }
            return MetaDataList;
        }

        /// <summary>
        /// Loads one field by key and attaches its value list. The object starts as a new DTO, so
        /// when no row matches, a default object is returned instead of null and its value list is
        /// looked up with that object's FieldKey.
        /// </summary>
        public DDTO_MetaDataForPresentation GetMetaData(int Id)
        {
            Database database = DatabaseFactory.CreateDatabase();

            string sql = metaDataSql + " AND FieldKey = " + Id.ToString();

            var dbCommand = database.GetSqlStringCommand(sql);            

            DDTO_MetaDataForPresentation MetaData = new DDTO_MetaDataForPresentation();

            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                // Only the first row is mapped; any further rows for the same key are ignored.
                if (reader.Read())
                {
                    MetaData = GetMetaDataFromReader(reader);
                }
            }

            // Runs as a second query after the reader is closed. The Default value type adds no
            // synthetic user-setting row, and the empty filter string skips the DisplayText LIKE
            // clause.
            MetaData.ValueList = GetMetaDataValueList(MetaData.FieldKey, Helper.HLMetaDataValueType.Default, string.Empty);

            return MetaData;
        }

        /// <summary>
        /// Returns one DDTO_MetaData per joined row for the field, so a field mapped to two
        /// MetaDataField rows gives a list of two; a field dropped by the inner joins gives an
        /// empty list.
        /// </summary>
        public List<DDTO_MetaData> GetMetaDataWithColumnDetails(int Id)
        {
            Database database = DatabaseFactory.CreateDatabase();

            string sql = metaDataSqlWithColNames + " AND M.FieldKey = " + Id.ToString();

            var dbCommand = database.GetSqlStringCommand(sql);
                        
            // This initial object is replaced on each row and is never added itself, so the list
            // holds only mapped rows.
            DDTO_MetaData MetaData = new DDTO_MetaData();
            List<DDTO_MetaData> metaDataList = new List<DDTO_MetaData>();
            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    MetaData = GetMetaDataWithColumnDetailsFromReader(reader);
                    metaDataList.Add(MetaData);
                }
            }

            return metaDataList;
        }

        /// <summary>
        /// All fields whose MetaDataField row is marked as a default drill-through column, across
        /// every field. There is no ORDER BY, so the list follows whatever order the database
        /// returns.
        /// </summary>
        public List<DDTO_MetaData> GetMetaDataDrillThruColumns()
        {
            Database database = DatabaseFactory.CreateDatabase();
            List<DDTO_MetaData> metaDataList = new List<DDTO_MetaData>();
            string sql = metaDataSqlWithColNames + @" AND  MF.DrillThruDefault = 'Y'";

            var dbCommand = database.GetSqlStringCommand(sql);

            DDTO_MetaData MetaData = new DDTO_MetaData();

            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    MetaData = GetMetaDataWithColumnDetailsFromReader(reader);
                    metaDataList.Add(MetaData);
                }
            }

            return metaDataList;
        }

        /// <summary>
        /// Columns belonging to one drill-through set, selected by FieldKey through a subquery on
        /// the set's column table. Rows with a null MetaDataId are excluded inside the subquery,
        /// and the set id is bound as a typed parameter.
        /// </summary>
        public List<DDTO_MetaData> GetMetaDataDrillThruSetColumns(int metaDataDrillThruSetId)
        {
            Database database = DatabaseFactory.CreateDatabase();
            List<DDTO_MetaData> metaDataList = new List<DDTO_MetaData>();
            string sql = metaDataSqlWithColNames + @" AND MF.FieldKey in (Select MetaDataId from MetaDataDrillThruSetColumn where MetaDataId is not null and MetaDataDrillThruSetId = @MetaDataDrillThruSetId)";

            var dbCommand = database.GetSqlStringCommand(sql);
            database.AddInParameter(dbCommand, "@MetaDataDrillThruSetId", DbType.Int32, metaDataDrillThruSetId);
            DDTO_MetaData MetaData = new DDTO_MetaData();

            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    MetaData = GetMetaDataWithColumnDetailsFromReader(reader);
                    metaDataList.Add(MetaData);
                }
            }

            return metaDataList;
        }

        /// <summary>
        /// Lists the bins mapped to a field; the field filter sits in the ON clause of the inner
        /// join, which for an inner join restricts rows the same way a WHERE would. Replace strips
        /// the literal text ColumnName from SqlColumnText, so a stored value of ColumnName_Year
        /// gives the suffix _Year. No ORDER BY is applied.
        /// </summary>
        public List<DDTO_MetaDataBin> GetMetaDataBinList(int metadataId)
        {
            Database database = DatabaseFactory.CreateDatabase();
            string sql = @"Select 
		                MB.Id, 
		                MB.Name,
		                MB.Description,
		                MB.DefaultBin,
						MB.SqlDataType,
                        Replace(SqlColumnText,'ColumnName','') as FieldNameSuffix,
                        MB.SortOrder
                from 
                MetaDataBin MB
                inner join MetaDataBinMap MBM on MB.Id = MBM.MetaDataBinId and MBM.MetaDataId = " + metadataId.ToString();

            var dbCommand = database.GetSqlStringCommand(sql);

            List<DDTO_MetaDataBin> metaDataBinList = new List<DDTO_MetaDataBin>();
            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    DDTO_MetaDataBin metaDataBin = new DDTO_MetaDataBin();
                    metaDataBin.Id = Helper.ConvertToInt32(reader["Id"]);
                    metaDataBin.Name = Helper.ConvertToString(reader["Name"]);
                    metaDataBin.Description = Helper.ConvertToString(reader["Description"]);
                    metaDataBin.Default = Helper.ConvertToBool(reader["DefaultBin"]);
                    // SqlDataType and SortOrder come back as text and are converted to string
                    // first, then parsed into Helper's enums by name.
                    metaDataBin.SqlDataType = Helper.EnumParse<Helper.SqlDataType>(Helper.ConvertToString(reader["SqlDataType"]));
                    metaDataBin.FieldNameSuffix = Helper.ConvertToString(reader["FieldNameSuffix"]);
                    metaDataBin.SortOrder = Helper.EnumParse<Helper.SortOrder>(Helper.ConvertToString(reader["SortOrder"]));
                    metaDataBinList.Add(metaDataBin);
                }
            }
            return metaDataBinList;
        }

        /// <summary>
        /// Returns null for bin id zero before any database work. Otherwise returns the bin only if
        /// it is mapped to the given field, together with its detail rows; a bin not mapped to that
        /// field also yields null.
        /// </summary>
        public DDTO_MetaDataBin GetMetaDataBin(int metadataBinId, int metaDataId)
        {
            if (metadataBinId == 0) return null;
            
            DDTO_MetaDataBin metaDataBin = null;
            Database database = DatabaseFactory.CreateDatabase();

            // MetaDataBinId comes from the map table and equals MB.Id through the join condition.
            string sql = @"Select 
							MBM.MetaDataBinId,
                            MB.Name,
                            DataType,
                            SqlDataType,
                            SqlColumn,
                            SqlColumnText,
                            SqlGroupNumber,
                            MB.DefaultBin,
                            MB.DrillThruSqlColumnName,
                            MB.DrillThruMatchOperator,
							MB.SortOrder
                from 
                MetaDataBin MB
                inner join MetaDataBinMap MBM on MB.Id = MBM.MetaDataBinId WHERE 
                MetaDataId = " + metaDataId.ToString();
                       
            if(metadataBinId == 0)
            {
                sql += " and MB.DefaultBin = 'Y'";
            }
            else
            {
                // Restricts the result to the requested bin; combined with the field filter above,
                // both ids must match the same map row.
                sql += " and MB.Id = " + metadataBinId.ToString();
            }

            var dbCommand = database.GetSqlStringCommand(sql);
            
            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                // Only the first matching row is mapped.
                if (reader.Read())
                {
                    metaDataBin = new DDTO_MetaDataBin();
                    metaDataBin.Id = Helper.ConvertToInt32(reader["MetaDataBinId"]);
                    metaDataBin.Name = Helper.ConvertToString(reader["Name"]);
                    metaDataBin.DataType = Helper.EnumParse<Helper.HLDataType>(reader["DataType"]);
                    metaDataBin.SqlColumnName = Helper.ConvertToString(reader["SqlColumn"]);
                    metaDataBin.SqlColumnText = Helper.ConvertToString(reader["SqlColumnText"]);
                    metaDataBin.SqlGroupNumber = Helper.ConvertToString(reader["SqlGroupNumber"]);
                    metaDataBin.SqlDataType = Helper.EnumParse<Helper.SqlDataType>(reader["SqlDataType"]);
                    metaDataBin.Default = Helper.ConvertToBool(reader["DefaultBin"]);
                    metaDataBin.DrillThruSqlColumnName = Helper.ConvertToString(reader["DrillThruSqlColumnName"]);
                    metaDataBin.DrillThruMatchOperator = Helper.ConvertToString(reader["DrillThruMatchOperator"]);
                    metaDataBin.SortOrder = Helper.EnumParse<Helper.SortOrder>(Helper.ConvertToString(reader["SortOrder"]));
                    // Detail rows are fetched with the requested bin id through a new Database and
                    // command while this reader is still open.
                    metaDataBin.BinDetail = GetMetaDataBinDetail(metadataBinId);
                }
            }            
            return metaDataBin;
        }
                
        /// <summary>
        /// Returns every detail row of one bin, or an empty list when it has none; no ORDER BY is
        /// applied. GroupNumber is read as an integer here, while the bin itself carries
        /// SqlGroupNumber as a string.
        /// </summary>
        public List<DDTO_MetaDataBinDetail> GetMetaDataBinDetail(int metadataBinId)
        {
            Database database = DatabaseFactory.CreateDatabase();
            List<DDTO_MetaDataBinDetail> binValuesList = new List<DDTO_MetaDataBinDetail>();
            string sql = @"Select Id, MetaDataBinId, GroupNumber,DisplayText, SqlFilter from metadatabindetail
                            where MetaDataBinId =  " + metadataBinId.ToString();

            var dbCommand = database.GetSqlStringCommand(sql);
            
            DDTO_MetaDataBinDetail metaDataBinDetail = null;
            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    metaDataBinDetail = new DDTO_MetaDataBinDetail();
                    metaDataBinDetail.Id = Helper.ConvertToInt32(reader["Id"]);
                    metaDataBinDetail.MetaDataBinId = Helper.ConvertToInt32(reader["MetaDataBinId"]);
                    metaDataBinDetail.GroupNumber = Helper.ConvertToInt32(reader["GroupNumber"]);
                    metaDataBinDetail.DisplayText = Helper.ConvertToString(reader["DisplayText"]);
                    metaDataBinDetail.SqlFilter = Helper.ConvertToString(reader["SqlFilter"]);
                    binValuesList.Add(metaDataBinDetail);
                }
            }            
            return binValuesList;
        }

        /// <summary>
        /// Builds a field's selectable values: rows tied to the field by MetaDataId, plus shared
        /// rows with a null MetadataId whose DataType equals the field's DataType. A field with
        /// DataType X therefore gets its own values and every generic X value. An optional
        /// substring filter and, for UserSetting, one synthetic row are added before the final
        /// sort.
        /// </summary>
        public List<DDTO_MetaDataValue> GetMetaDataValueList(int metaDataId, Helper.HLMetaDataValueType metaDataValueType, string filterValueList)
        {
            Database database = DatabaseFactory.CreateDatabase();
            string sql = @"SELECT Id,
                            DataType,
                            DisplayText,
                            DisplayOrder,
                            Value
                        FROM MetaDataValue
                        WHERE Available = 'Y' AND 
                        (
                            MetaDataId = @MetaDataId OR 
                            (
                                MetadataId IS NULL AND DataType = 
                                (SELECT DataType FROM MetaData WHERE FieldKey = @MetaDataId)
                            )
                        ) ";

            // The search text is a parameter joined to the wildcards inside SQL, so any % or _
            // typed by the user still acts as a LIKE wildcard.
            if (!string.IsNullOrEmpty(filterValueList))
            {
                // Appended before any UNION, so the substring filter applies only to the real
                // value rows and never removes the synthetic user-setting row.
                sql += " AND DisplayText LIKE '%' + @FilterValue + '%' ";
            }

            // Adds one synthetic row with Id 900001 and DisplayOrder 0, only when the field is
            // marked ShowUserSettingsFilter; with order 0 it sorts ahead of values that have
            // higher display orders. UNION also removes duplicate rows across the two parts.
            if (metaDataValueType == Helper.HLMetaDataValueType.UserSetting)
            {
                sql += @" UNION 
                        SELECT 900001 as Id, M.Datatype, '- personalized via user setting -' as DisplayText, 
                        0 as DisplayOrder, '- personalized via user setting -' as Value 
                        FROM MetaData M
	                        WHERE FieldKey = @MetaDataId AND ShowUserSettingsFilter = 'Y'";
            }

            // Must come last so it sorts the combined result of both parts of the UNION.
            sql += " ORDER BY DisplayOrder, DisplayText";

            var dbCommand = database.GetSqlStringCommand(sql);

            // One named parameter serves all three uses of @MetaDataId in the text, including the
            // one inside the UNION branch.
            database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);

            // The parameter is added under the same condition that added the LIKE clause, so the
            // command text and parameter list stay in step.
            if (!string.IsNullOrEmpty(filterValueList))
            {
                database.AddInParameter(dbCommand, "@FilterValue", DbType.String, filterValueList);
            }

            List<DDTO_MetaDataValue> MetaDataValueList = new List<DDTO_MetaDataValue>();

            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    DDTO_MetaDataValue MetaDataValue = new DDTO_MetaDataValue();
                    MetaDataValue.Id = Helper.ConvertToInt32(reader["Id"]);
                    // Set from the argument rather than the row, so shared values whose MetadataId
                    // is null still report the field they were requested for. DataType and
                    // DisplayOrder are selected but not mapped here.
                    MetaDataValue.MetaDataId = metaDataId;
                    MetaDataValue.DisplayText = Helper.ConvertToString(reader["DisplayText"]);
                    MetaDataValue.Value = Helper.ConvertToString(reader["Value"]);
                    MetaDataValueList.Add(MetaDataValue);
                }
            }
            return MetaDataValueList;            
        }

        /// <summary>
        /// Returns null for id zero without a query, and also null when the value does not exist or
        /// is not marked available. Unlike the list method, this reads MetaDataId, DataType and
        /// SqlFilter from the row itself.
        /// </summary>
        public DDTO_MetaDataValue GetMetaDataValue(int metaDataValueId)
        {
            if (metaDataValueId == 0) return null;

            Database database = DatabaseFactory.CreateDatabase();
            string sql = @"SELECT Id,
                            MetaDataId,
                            DataType,
                            DisplayText,
                            DisplayOrder,
                            Value,
                            SqlFilter
                        FROM MetaDataValue
                        WHERE available = 'Y' AND 
                        Id = @Id";

            var dbCommand = database.GetSqlStringCommand(sql);
            database.AddInParameter(dbCommand, "@Id", DbType.Int32, metaDataValueId);

            DDTO_MetaDataValue metaDataValue = null;

            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                if (reader.Read())
                {
                    metaDataValue = new DDTO_MetaDataValue();
                    metaDataValue.Id = Helper.ConvertToInt32(reader["Id"]);
                    metaDataValue.MetaDataId = Helper.ConvertToInt32(reader["MetaDataId"]);
                    metaDataValue.DataType = Helper.EnumParse<Helper.HLDataType>(reader["DataType"]);
                    metaDataValue.DisplayText = Helper.ConvertToString(reader["DisplayText"]);
                    metaDataValue.Value = Helper.ConvertToString(reader["Value"]);
                    metaDataValue.SqlFilter = Helper.ConvertToString(reader["SqlFilter"]);
                }
            }            
            return metaDataValue;
        }

        /// <summary>
        /// With no search text, returns every provider sorted by name; with text, only those whose
        /// FullName contains it. The list is empty, not null, when nothing matches.
        /// </summary>
        public List<DDTO_Provider> GetProviders(string findText)
        {
            Database database = DatabaseFactory.CreateDatabase();
            string sql = @"SELECT ProviderKey, FullName FROM Provider ";

            // Substring match on FullName; the text is bound as a parameter below and joined to
            // the wildcards in SQL.
            if (!string.IsNullOrEmpty(findText))
            {
                sql += " WHERE FullName LIKE '%' + @FindText + '%'";                
            }
            
            // No leading space is needed: the base query ends with a space, and the LIKE clause
            // ends with a closing quote, which SQL does not need a space after.
            sql += "ORDER BY FullName";

            var dbCommand = database.GetSqlStringCommand(sql);

            if (!string.IsNullOrEmpty(findText))
            {
                database.AddInParameter(dbCommand, "@FindText", DbType.String, findText);
            }

            List<DDTO_Provider> providerList = new List<DDTO_Provider>();
            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    DDTO_Provider provider = new DDTO_Provider();
                    provider.ProviderId = Helper.ConvertToInt32(reader["ProviderKey"]);
                    provider.FullName = Helper.ConvertToString(reader["FullName"]);
                    providerList.Add(provider);
                }
            }
            return providerList;
        }

        /// <summary>
        /// Returns a provider object in every case; when no row matches, the DTO keeps its default
        /// values instead of being null. The row is loaded into a DataSet and read through Helper
        /// only after a positive row count.
        /// </summary>
        public DDTO_Provider GetProviderInfo(int providerKey)
        {
            DDTO_Provider provider = new DDTO_Provider();
            
            Database database = DatabaseFactory.CreateDatabase();
            string sql = @"SELECT * FROM Provider WHERE ProviderKey = @ProviderKey ";
            var dbCommand = database.GetSqlStringCommand(sql);
            database.AddInParameter(dbCommand, "@ProviderKey", DbType.Int32, providerKey);

            DataSet ds = database.ExecuteDataSet(dbCommand);

            if (Helper.GetDataSetRowCount(ds) > 0)
            {
                provider.ProviderId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(ds, "ProviderKey"));
                provider.FullName = Helper.ConvertToString(Helper.GetDataSetFieldValue(ds, "FullName"));
            }
            return provider;
        }

        /// <summary>
        /// The enum is concatenated into the SQL text, which formats it by member name, so a member
        /// named Number gives WHERE DataType = 'Number'. Results are sorted by aggregate function
        /// name, and an empty list is returned when the type has none.
        /// </summary>
        public List<DDTO_MetaDataAggregate> GetMetaDataAggregateList(Helper.HLDataType hlDataType)
        {
            Database database = DatabaseFactory.CreateDatabase();
            string sql = @"SELECT Id,
                            DataType,
                            AggregateFunction,
                            SQLAggregateFunction,
                            DefaultFunction
                        FROM MetaDataAggregate
                        WHERE DataType = '" + hlDataType + @"'  ORDER BY AggregateFunction";

            var dbCommand = database.GetSqlStringCommand(sql);

            List<DDTO_MetaDataAggregate> metaDataAggregateList = new List<DDTO_MetaDataAggregate>();

            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    DDTO_MetaDataAggregate metaDataAggregate = new DDTO_MetaDataAggregate();
                    metaDataAggregate.Id = Helper.ConvertToInt32(reader["Id"]);
                    metaDataAggregate.DataType = Helper.EnumParse<Helper.HLDataType>(reader["DataType"]);
                    metaDataAggregate.AggregateFunction = Helper.ConvertToString(reader["AggregateFunction"]);
                    metaDataAggregate.SqlAggregateFunction = Helper.ConvertToString(reader["SqlAggregateFunction"]);
                    metaDataAggregate.Default = Helper.ConvertToBool(reader["DefaultFunction"]);
                    metaDataAggregateList.Add(metaDataAggregate);
                }
            }
            return metaDataAggregateList;            
        }

        /// <summary>
        /// Looks up one aggregate for a data type and function, passing both enum names as string
        /// parameters. Returns a default DTO rather than null when there is no match, and maps only
        /// the first row.
        /// </summary>
        public DDTO_MetaDataAggregate GetMetaDataAggregate(Helper.HLDataType hlDataType, Helper.HLAggregateFunction aggregateFunction)
        {
            Database database = DatabaseFactory.CreateDatabase();
            string sql = @"SELECT Id,
                            DataType,
                            AggregateFunction,
                            SQLAggregateFunction,
                            DefaultFunction
                        FROM MetaDataAggregate
                        WHERE DataType = @hlDataType
                        and AggregateFunction = @aggregateFunction
                        ORDER BY AggregateFunction";

            var dbCommand = database.GetSqlStringCommand(sql);
            database.AddInParameter(dbCommand, "@hlDataType", System.Data.DbType.String, hlDataType.ToString());
            database.AddInParameter(dbCommand, "@aggregateFunction", System.Data.DbType.String, aggregateFunction.ToString());

            DDTO_MetaDataAggregate MetaDataAggregate = new DDTO_MetaDataAggregate();

            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                if (reader.Read())
                {
                    MetaDataAggregate.Id = Helper.ConvertToInt32(reader["Id"]);
                    MetaDataAggregate.DataType = Helper.EnumParse<Helper.HLDataType>(reader["DataType"]);
                    MetaDataAggregate.AggregateFunction = Helper.ConvertToString(reader["AggregateFunction"]);
                    MetaDataAggregate.SqlAggregateFunction = Helper.ConvertToString(reader["SqlAggregateFunction"]);
                    MetaDataAggregate.Default = Helper.ConvertToBool(reader["DefaultFunction"]);
                }
            }

            return MetaDataAggregate;            
        }

        /// <summary>
        /// Maps the six columns of metaDataSql into a presentation DTO, converting DataType text
        /// into Helper's enum. Any reader passed in must carry all six column names.
        /// </summary>
        public DDTO_MetaDataForPresentation GetMetaDataFromReader(IDataReader reader)
        {                     
            return new DDTO_MetaDataForPresentation
            {
                FieldKey = Helper.ConvertToInt32(reader["FieldKey"]),
                CategoryName = Helper.ConvertToString(reader["CategoryName"]),
                FieldName = Helper.ConvertToString(reader["FieldName"]),
                FieldDesc = Helper.ConvertToString(reader["FieldDesc"]),
                FieldType = Helper.ConvertToString(reader["FieldType"]),
                DataType = Helper.EnumParse<Helper.HLDataType>(reader["DataType"])
            };            
        }

        /// <summary>
        /// Maps one row of metaDataSqlWithColNames, reading every selected column by name,
        /// including the aliased second-table and fact-table columns. DataType is kept both as the
        /// parsed enum and as its raw text. When the left join found no second table, the
        /// second-table values come from null columns.
        /// </summary>
        public DDTO_MetaData GetMetaDataWithColumnDetailsFromReader(IDataReader reader)
        {
            return new DDTO_MetaData
            {
                FieldKey = Helper.ConvertToInt32(reader["FieldKey"]),
                CategoryName = Helper.ConvertToString(reader["CategoryName"]),
                FieldName = Helper.ConvertToString(reader["FieldName"]),
                FieldDesc = Helper.ConvertToString(reader["FieldDesc"]),
                FieldType = Helper.ConvertToString(reader["FieldType"]),
                DataType = Helper.EnumParse<Helper.HLDataType>(reader["DataType"]),
                DataTypeString = Helper.ConvertToString(reader["DataType"]),
                SqlColumnFunction = Helper.ConvertToString(reader["FunctionName"]),
                SqlColumnFunctionText = Helper.ConvertToString(reader["FunctionNameText"]),
                SqlColumnName1 = Helper.ConvertToString(reader["ColumnName"]),
                SqlTableName1 = Helper.ConvertToString(reader["TableName"]),
                SqlTableType1 = Helper.EnumParse<Helper.SqlTableType>(reader["Tabletype"]),
                SqlAliasName1 = Helper.ConvertToString(reader["AliasName"]),
                SqlColumnName2 = Helper.ConvertToString(reader["ColumnName2"]),
                SqlTableName2 = Helper.ConvertToString(reader["TableName2"]),
                SqlTableType2 = Helper.EnumParse<Helper.SqlTableType>(reader["Tabletype2"]),
                SqlAliasName2 = Helper.ConvertToString(reader["AliasName2"]),
                SqlFactTableName = Helper.ConvertToString(reader["FactTableName"]),
                SqlFactGroupName = Helper.ConvertToString(reader["FactGroupName"]),
                SqlFactTableJoinKey = Helper.ConvertToString(reader["FactTableJoinKey"]),
                SqlFactTableAliasName = Helper.ConvertToString(reader["FactTableAliasName"]),
                SqlFieldName = Helper.ConvertToString(reader["SqlFieldName"]),
                SqlDataType = Helper.EnumParse<Helper.SqlDataType>(reader["SqlDataType"]),
                SqlFilter = Helper.ConvertToString(reader["SqlFilter"]),
                DrillThruColumnName = Helper.ConvertToString(reader["DrillThruColumnName"]),
                DrillThruMatchOperator = Helper.ConvertToString(reader["DrillThruMatchOperator"])
            };
        }

        /// <summary>
        /// Default columns for the given field type, using the same type codes as the measure and
        /// dimension lists, such as 'M' or 'D'. The char is bound as a string parameter;
        /// AddNewVUDefault is unqualified and resolves against the joined tables.
        /// </summary>
        public List<DDTO_MetaData> GetAddNewVUMetaData(char fieldType)
        {
            Database database = DatabaseFactory.CreateDatabase();

            string sql = metaDataSqlWithColNames + " AND M.FieldType = @FieldType AND AddNewVUDefault = 'Y'";
            var dbCommand = database.GetSqlStringCommand(sql);
            database.AddInParameter(dbCommand, "@FieldType", DbType.String, fieldType);

            DDTO_MetaData MetaData = new DDTO_MetaData();
            List<DDTO_MetaData> metaDataList = new List<DDTO_MetaData>();
            using (IDataReader reader = database.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    MetaData = GetMetaDataWithColumnDetailsFromReader(reader);
                    metaDataList.Add(MetaData);
                }
            }

            return metaDataList;
        }

        /// <summary>
        /// Loads the value rows of a field whose Value is in the given list. An empty list returns
        /// an empty result without any database work; a null list throws when Count is read.
        /// </summary>
        public List<DTO_MetaDataValue> GetFilterSearchListMetaDataValue(int metaDataId, List<string> filterValuesList)
        {
            List<DTO_MetaDataValue> metaDataValueList = new List<DTO_MetaDataValue>();
            if (filterValuesList.Count > 0)
            {
                Database database = DatabaseFactory.CreateDatabase();

                // One placeholder per value: for three values the IN list becomes
                // @Tag0,@Tag1,@Tag2, and the loop below binds each value under the same index.
                string[] placeHolderVariables = filterValuesList.Select((s, i) => "@Tag" + i.ToString()).ToArray();

                string sql = @"SELECT * FROM MetaDataValue
							WHERE MetaDataId = @MetaDataId
							AND Value IN (" + string.Join(",", placeHolderVariables) + @") 
							ORDER BY DisplayOrder, DisplayText ";



                var dbCommand = database.GetSqlStringCommand(sql);
                database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);

                // The placeholder array has the same length as the input list, so index i names
                // and binds the same value.
                for (int i = 0; i < placeHolderVariables.Length; i++)
                {
                    database.AddInParameter(dbCommand, "@Tag" + i, DbType.String, filterValuesList[i]);
                }


                using (IDataReader reader = database.ExecuteReader(dbCommand))
                {
                    while (reader.Read())
                    {
                        // Maps into DTO_MetaDataValue, which also carries DisplayOrder and
                        // KeyValue; with SELECT *, the KeyValue lookup depends on that column
                        // existing in MetaDataValue. This query has no Available filter, unlike
                        // the other value lookups.
                        DTO_MetaDataValue MetaDataValue = new DTO_MetaDataValue();
                        MetaDataValue.Id = Helper.ConvertToInt32(reader["Id"]);
                        MetaDataValue.MetaDataId = Helper.ConvertToInt32(reader["MetaDataId"]);
                        MetaDataValue.DisplayText = Helper.ConvertToString(reader["DisplayText"]);
                        MetaDataValue.DisplayOrder = Helper.ConvertToInt32(reader["DisplayOrder"]);
                        MetaDataValue.Value = Helper.ConvertToString(reader["Value"]);
                        MetaDataValue.KeyValue = Helper.ConvertToInt32(reader["KeyValue"]);
                        metaDataValueList.Add(MetaDataValue);
                    }
                }
            }
            return metaDataValueList;
        }
    }
}
