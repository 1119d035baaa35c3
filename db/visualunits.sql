-- Visual units: the metadata rows of 03_seed.sql as the engine reads them (DDTO_VisualUnitDetail):
-- FunctionName is a column function with {0} and {1} for the field's columns (none here); bins
-- take [FieldName] for the field's column, and their SqlColumnText names the binned column;
-- DrillThruColumnName names a drill-through column left out of the formatted fields (the keys
-- hidden behind the MRN and accession links). A drill-through set belongs to a measure.
ALTER TABLE MetaDataDrillThruSet ADD MetaDataId INT;

UPDATE MetaData SET FunctionName = NULL, FunctionNameText = NULL;
UPDATE MetaDataField SET DrillThruColumnName = NULL, DrillThruMatchOperator = NULL;
UPDATE MetaDataField SET DrillThruColumnName = 'MRN' WHERE FieldKey = 7;
UPDATE MetaDataField SET DrillThruColumnName = 'Accession Number' WHERE FieldKey = 8;

INSERT INTO MetaData (FieldKey, CategoryName, FieldName, FieldDesc, DataType, SqlDataType, FieldType, CategoryDisplayOrder, FieldDisplayOrder, DataTypeLength) VALUES
	(9, 'Patients', 'PatientKey', 'Key of the patient', 'HLNumber', 'Int', 'D', 2, 3, 10),
	(10, 'Exams', 'FillerOrderKey', 'Key of the exam', 'HLNumber', 'Int', 'D', 1, 6, 10);

INSERT INTO MetaDataField (FieldKey, ColumnName, TableName, FactTableName, FactTableJoinKey, FactGroupName, SqlFieldName, DrillThruDefault, DrillThruColumnName) VALUES
	(9, 'PatientKey', 'Exam', 'Exam', 'FillerOrderKey', 'Exam', 'PatientKey', 'Y', 'PatientKey'),
	(10, 'FillerOrderKey', 'Exam', 'Exam', 'FillerOrderKey', 'Exam', 'FillerOrderKey', 'Y', 'FillerOrderKey');

-- Matched by Helper.HLDataType.HLDuration.ToString(), which gives its alias Duration.
UPDATE MetaDataAggregate SET DataType = 'Duration' WHERE DataType = 'HLDuration';

UPDATE MetaDataBin SET SqlColumn = 'YEAR([FieldName])', SqlColumnText = '[FieldName] (Year)', DrillThruSqlColumnName = NULL WHERE Id = 1;
UPDATE MetaDataBin SET SqlColumn = 'DATE_FORMAT([FieldName], ''%Y-%m'')', SqlColumnText = '[FieldName] (Month)', DrillThruSqlColumnName = NULL WHERE Id = 2;
DELETE FROM MetaDataBin WHERE Id = 3;
DELETE FROM MetaDataBinMap WHERE MetaDataBinId = 3;
DELETE FROM metadatabindetail WHERE MetaDataBinId = 3;

UPDATE MetaDataDrillThruSet SET MetaDataId = 1 WHERE Id = 1;
INSERT INTO MetaDataDrillThruSetColumn (MetaDataDrillThruSetId, MetaDataId) VALUES (1, 9), (1, 10);
