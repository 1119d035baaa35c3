-- Seed data of the ValtaTo database (valtato): roles named as the Helper.UserType names the pages
-- use (Id = the enum value), a group, two users, the application settings read by name, and the
-- fact table Exam with its dimensions and metadata, so that a visual unit over it returns real
-- aggregates.

INSERT INTO Roles (Id, Name, Sequence) VALUES
	(1, 'Root', 1), (2, 'Admin', 2), (3, 'PowerUser', 3), (4, 'Basic', 4), (5, 'LabAdmin', 5);

INSERT INTO Groups (Id, Name) VALUES (1, 'Radiology');

INSERT INTO Users (Id, FirstName, LastName, EmailAddress, RoleId, GroupId) VALUES
	(1, 'Root', 'User', 'root@valtato.local', 1, 1),
	(2, 'Basic', 'User', 'basic@valtato.local', 4, 1);

INSERT INTO AppSetting (Name, Value) VALUES
	('GoogleAnalytics', 'No'),
	('ApplicationName', 'ValtaTo'),
	('TempFolder', '/tmp/valtato/temp'),
	('PatientLookup', 'Yes');

-- Warehouse
INSERT INTO Provider (ProviderKey, FullName) VALUES
	(1, 'Anna Berg'), (2, 'Carl Dahl'), (3, 'Eva Lindqvist'), (4, 'Olof Nyberg');

INSERT INTO Patient (PatientKey, MRN, FullName)
	SELECT seq, CONCAT('MRN', LPAD(seq, 6, '0')), CONCAT('Patient ', seq) FROM seq_1_to_12;

-- 48 exams over 2024 and 2025, 12 of each modality.
INSERT INTO Exam (FillerOrderKey, AccessionNumber, PatientKey, ProviderKey, ExamDate, Modality, PatientType, TurnaroundMinutes)
	SELECT 1000 + seq, CONCAT('ACC', LPAD(seq, 6, '0')), 1 + seq % 12, 1 + (seq DIV 3) % 4,
		TIMESTAMP('2024-01-01 08:00:00') + INTERVAL (seq * 15) DAY,
		ELT(1 + seq % 4, 'CT', 'MR', 'US', 'XR'), ELT(1 + seq % 3, 'Inpatient', 'Outpatient', 'Emergency'),
		20 + (seq * 37) % 160
	FROM seq_1_to_48;

-- Metadata. DataType values are spelled as Helper.HLDataType's ToString() gives them, since the
-- aggregates are looked up by that text (HLDuration has the alias Duration, HLText has Text).
INSERT INTO MetaDataTable (TableName, TableType, AliasName) VALUES
	('Exam', 'Fact', 'EX'), ('Provider', 'Dimension', 'PR'), ('Patient', 'Dimension', 'PA');

INSERT INTO MetaData (FieldKey, CategoryName, FieldName, FieldDesc, DataType, SqlDataType, FieldType, FunctionName, FunctionNameText,
		Available, Filterable, ShowInUserSettings, ShowUserSettingsFilter, AddNewVUDefault, CategoryDisplayOrder, FieldDisplayOrder, DataTypeLength) VALUES
	(1, 'Exams', 'Exam Count', 'Number of exams', 'HLCount', 'Int', 'M', 'count', 'Count', 'Y', 'N', 'N', 'N', 'Y', 1, 1, 10),
	(2, 'Exams', 'Turnaround Time', 'Minutes from order to final report', 'Duration', 'Int', 'M', 'avg', 'Average', 'Y', 'N', 'N', 'N', 'N', 1, 2, 10),
	(3, 'Exams', 'Modality', 'Imaging modality of the exam', 'HLList', 'Text', 'D', NULL, NULL, 'Y', 'Y', 'Y', 'Y', 'Y', 1, 3, 20),
	(4, 'Patients', 'Patient Type', 'Inpatient, outpatient or emergency', 'HLList', 'Text', 'D', NULL, NULL, 'Y', 'Y', 'Y', 'N', 'N', 2, 1, 20),
	(5, 'Exams', 'Exam Date', 'Date the exam was performed', 'HLDate', 'DateTime', 'D', NULL, NULL, 'Y', 'Y', 'N', 'N', 'N', 1, 4, 23),
	(6, 'Providers', 'Ordering Provider', 'Provider who ordered the exam', 'HLSearchList', 'Text', 'D', NULL, NULL, 'Y', 'Y', 'N', 'N', 'N', 3, 1, 200),
	(7, 'Patients', 'MRN', 'Medical record number', 'Text', 'Text', 'D', NULL, NULL, 'Y', 'N', 'N', 'N', 'N', 2, 2, 50),
	(8, 'Exams', 'Accession Number', 'Accession number of the exam', 'Text', 'Text', 'D', NULL, NULL, 'Y', 'N', 'N', 'N', 'N', 1, 5, 50);

INSERT INTO MetaDataField (FieldKey, ColumnName, ColumnName2, TableName, TableName2, FactTableName, FactTableJoinKey, FactGroupName,
		SqlFilter, SqlFieldName, DrillThruDefault, DrillThruColumnName, DrillThruMatchOperator) VALUES
	(1, 'FillerOrderKey', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'ExamCount', 'N', NULL, NULL),
	(2, 'TurnaroundMinutes', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'TurnaroundTime', 'N', NULL, NULL),
	(3, 'Modality', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'Modality', 'Y', 'EX.Modality', '='),
	(4, 'PatientType', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'PatientType', 'N', 'EX.PatientType', '='),
	(5, 'ExamDate', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'ExamDate', 'Y', 'EX.ExamDate', '='),
	(6, 'FullName', NULL, 'Provider', NULL, 'Exam', 'ProviderKey', 'Exam', NULL, 'OrderingProvider', 'Y', 'PR.FullName', '='),
	(7, 'MRN', NULL, 'Patient', NULL, 'Exam', 'PatientKey', 'Exam', NULL, 'MRN', 'Y', 'PA.MRN', '='),
	(8, 'AccessionNumber', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'AccessionNumber', 'Y', 'EX.AccessionNumber', '=');

INSERT INTO MetaDataAggregate (DataType, AggregateFunction, SQLAggregateFunction, DefaultFunction) VALUES
	('HLCount', 'Total', 'count', 'Y'),
	('Duration', 'Average', 'avg', 'Y'),
	('Duration', 'Maximum', 'max', 'N'),
	('Duration', 'Minimum', 'min', 'N'),
	('Duration', 'Total', 'sum', 'N');

INSERT INTO MetaDataBin (Id, Name, Description, DefaultBin, DataType, SqlDataType, SqlColumn, SqlColumnText, SqlGroupNumber,
		DrillThruSqlColumnName, DrillThruMatchOperator, SortOrder) VALUES
	(1, 'Year', 'Exams by year', 'Y', 'HLYear', 'Int', 'YEAR(ColumnName)', 'ColumnName_Year', NULL, 'YEAR(EX.ExamDate)', '=', 'Ascending'),
	(2, 'Month', 'Exams by month', 'N', 'HLMonth', 'Text', 'DATE_FORMAT(ColumnName, ''%Y-%m'')', 'ColumnName_Month', NULL, 'DATE_FORMAT(EX.ExamDate, ''%Y-%m'')', '=', 'Ascending'),
	(3, 'Modality Group', 'Cross-sectional or other', 'N', 'HLList', 'Int', 'ColumnName', 'ColumnName_Group',
		'CASE WHEN ColumnName IN (''CT'', ''MR'') THEN 1 ELSE 2 END', NULL, NULL, 'Ascending');

INSERT INTO MetaDataBinMap (MetaDataBinId, MetaDataId) VALUES (1, 5), (2, 5), (3, 3);

INSERT INTO metadatabindetail (MetaDataBinId, GroupNumber, DisplayText, SqlFilter) VALUES
	(3, 1, 'Cross-sectional', 'EX.Modality IN (''CT'', ''MR'')'),
	(3, 2, 'Other', 'EX.Modality NOT IN (''CT'', ''MR'')');

INSERT INTO MetaDataValue (MetaDataId, DataType, DisplayText, DisplayOrder, Value, SqlFilter, Available, KeyValue) VALUES
	(3, 'HLList', 'CT', 1, 'CT', 'EX.Modality = ''CT''', 'Y', 1),
	(3, 'HLList', 'MR', 2, 'MR', 'EX.Modality = ''MR''', 'Y', 2),
	(3, 'HLList', 'US', 3, 'US', 'EX.Modality = ''US''', 'Y', 3),
	(3, 'HLList', 'XR', 4, 'XR', 'EX.Modality = ''XR''', 'Y', 4),
	(4, 'HLList', 'Inpatient', 1, 'Inpatient', 'EX.PatientType = ''Inpatient''', 'Y', 1),
	(4, 'HLList', 'Outpatient', 2, 'Outpatient', 'EX.PatientType = ''Outpatient''', 'Y', 2),
	(4, 'HLList', 'Emergency', 3, 'Emergency', 'EX.PatientType = ''Emergency''', 'Y', 3);

INSERT INTO MetaDataDrillThruSet (Id, SetName) VALUES (1, 'Exam detail');
INSERT INTO MetaDataDrillThruSetColumn (MetaDataDrillThruSetId, MetaDataId) VALUES (1, 8), (1, 7), (1, 5), (1, 3), (1, 6);
