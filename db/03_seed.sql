-- Seed data of the ValtaTo database (valtato): roles named as the Helper.UserType names the pages
-- use (Id = the enum value), a group, the user statuses, two users, the application settings read
-- by name, and the fact table Exam with its dimensions and metadata, so that a visual unit over it
-- returns real aggregates.

INSERT INTO Roles (Id, Name, Sequence) VALUES
	(1, 'Root', 1), (2, 'Admin', 2), (3, 'PowerUser', 3), (4, 'Basic', 4), (5, 'LabAdmin', 5);

INSERT INTO Groups (Id, Name) VALUES (1, 'Radiology');

INSERT INTO UserStatus (Id, Name) VALUES
	(1, 'Registered'), (2, 'Confirmed'), (3, 'Approved'), (4, 'Rejected'), (5, 'Deleted');

-- The seeded users are approved and sign in with the password ValtaTo1! Passwords are PBKDF2
-- hashes (10000 rounds, Base64) with a salt per user.
INSERT INTO Users (Id, FirstName, LastName, EmailAddress, RoleId, GroupId, PasswordHash, PasswordSalt, Status, AgreeTOS,
		AllowPatientLookup, AllowDataExport, CreatedOn) VALUES
	(1, 'Root', 'User', 'root@valtato.local', 1, 1, 'v6Q1eURAiNMwOh3WWuxyfVn8vlDILhrOP76VSZdIRL0=', 'VmFsdGFUb1NlZWRTYWx0MQ==', 3, 'Y', 'Y', 'Y', '2024-01-01'),
	(2, 'Basic', 'User', 'basic@valtato.local', 4, 1, 'v6Q1eURAiNMwOh3WWuxyfVn8vlDILhrOP76VSZdIRL0=', 'VmFsdGFUb1NlZWRTYWx0MQ==', 3, 'Y', 'N', 'N', '2024-01-01');

-- Basic's saved attribute value (the personalized filter value) for Patient Type.
INSERT INTO UserAttribute (UserId, MetaDataId, FilterValue) VALUES (2, 4, 'Outpatient');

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

-- Metadata, as the engine reads it (DDTO_VisualUnitDetail). DataType values are spelled as
-- Helper.HLDataType's ToString() gives them, since the aggregates are looked up by that text
-- (HLDuration has the alias Duration, HLText has Text). FunctionName is a column function with {0}
-- and {1} for the field's columns (none here); bins take [FieldName] for the field's column, and
-- their SqlColumnText names the binned column; DrillThruColumnName names a drill-through column
-- left out of the formatted fields (the keys hidden behind the MRN and accession links).
INSERT INTO MetaDataTable (TableName, TableType, AliasName) VALUES
	('Exam', 'Fact', 'EX'), ('Provider', 'Dimension', 'PR'), ('Patient', 'Dimension', 'PA');

INSERT INTO MetaData (FieldKey, CategoryName, FieldName, FieldDesc, DataType, SqlDataType, FieldType, FunctionName, FunctionNameText,
		Available, Filterable, ShowInUserSettings, ShowUserSettingsFilter, AddNewVUDefault, CategoryDisplayOrder, FieldDisplayOrder, DataTypeLength) VALUES
	(1, 'Exams', 'Exam Count', 'Number of exams', 'HLCount', 'Int', 'M', NULL, NULL, 'Y', 'N', 'N', 'N', 'Y', 1, 1, 10),
	(2, 'Exams', 'Turnaround Time', 'Minutes from order to final report', 'Duration', 'Int', 'M', NULL, NULL, 'Y', 'N', 'N', 'N', 'N', 1, 2, 10),
	(3, 'Exams', 'Modality', 'Imaging modality of the exam', 'HLList', 'Text', 'D', NULL, NULL, 'Y', 'Y', 'Y', 'Y', 'Y', 1, 3, 20),
	(4, 'Patients', 'Patient Type', 'Inpatient, outpatient or emergency', 'HLList', 'Text', 'D', NULL, NULL, 'Y', 'Y', 'Y', 'N', 'N', 2, 1, 20),
	(5, 'Exams', 'Exam Date', 'Date the exam was performed', 'HLDate', 'DateTime', 'D', NULL, NULL, 'Y', 'Y', 'N', 'N', 'N', 1, 4, 23),
	(6, 'Providers', 'Ordering Provider', 'Provider who ordered the exam', 'HLSearchList', 'Text', 'D', NULL, NULL, 'Y', 'Y', 'N', 'N', 'N', 3, 1, 200),
	(7, 'Patients', 'MRN', 'Medical record number', 'Text', 'Text', 'D', NULL, NULL, 'Y', 'N', 'N', 'N', 'N', 2, 2, 50),
	(8, 'Exams', 'Accession Number', 'Accession number of the exam', 'Text', 'Text', 'D', NULL, NULL, 'Y', 'N', 'N', 'N', 'N', 1, 5, 50),
	(9, 'Patients', 'PatientKey', 'Key of the patient', 'HLNumber', 'Int', 'D', NULL, NULL, 'Y', 'N', 'N', 'N', 'N', 2, 3, 10),
	(10, 'Exams', 'FillerOrderKey', 'Key of the exam', 'HLNumber', 'Int', 'D', NULL, NULL, 'Y', 'N', 'N', 'N', 'N', 1, 6, 10);

INSERT INTO MetaDataField (FieldKey, ColumnName, ColumnName2, TableName, TableName2, FactTableName, FactTableJoinKey, FactGroupName,
		SqlFilter, SqlFieldName, DrillThruDefault, DrillThruColumnName, DrillThruMatchOperator) VALUES
	(1, 'FillerOrderKey', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'ExamCount', 'N', NULL, NULL),
	(2, 'TurnaroundMinutes', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'TurnaroundTime', 'N', NULL, NULL),
	(3, 'Modality', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'Modality', 'Y', NULL, NULL),
	(4, 'PatientType', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'PatientType', 'N', NULL, NULL),
	(5, 'ExamDate', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'ExamDate', 'Y', NULL, NULL),
	(6, 'FullName', NULL, 'Provider', NULL, 'Exam', 'ProviderKey', 'Exam', NULL, 'OrderingProvider', 'Y', NULL, NULL),
	(7, 'MRN', NULL, 'Patient', NULL, 'Exam', 'PatientKey', 'Exam', NULL, 'MRN', 'Y', 'MRN', NULL),
	(8, 'AccessionNumber', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'AccessionNumber', 'Y', 'Accession Number', NULL),
	(9, 'PatientKey', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'PatientKey', 'Y', 'PatientKey', NULL),
	(10, 'FillerOrderKey', NULL, 'Exam', NULL, 'Exam', 'FillerOrderKey', 'Exam', NULL, 'FillerOrderKey', 'Y', 'FillerOrderKey', NULL);

INSERT INTO MetaDataAggregate (DataType, AggregateFunction, SQLAggregateFunction, DefaultFunction) VALUES
	('HLCount', 'Total', 'count', 'Y'),
	('Duration', 'Average', 'avg', 'Y'),
	('Duration', 'Maximum', 'max', 'N'),
	('Duration', 'Minimum', 'min', 'N'),
	('Duration', 'Total', 'sum', 'N');

INSERT INTO MetaDataBin (Id, Name, Description, DefaultBin, DataType, SqlDataType, SqlColumn, SqlColumnText, SqlGroupNumber,
		DrillThruSqlColumnName, DrillThruMatchOperator, SortOrder) VALUES
	(1, 'Year', 'Exams by year', 'Y', 'HLYear', 'Int', 'YEAR([FieldName])', '[FieldName] (Year)', NULL, NULL, '=', 'Ascending'),
	(2, 'Month', 'Exams by month', 'N', 'HLMonth', 'Text', 'DATE_FORMAT([FieldName], ''%Y-%m'')', '[FieldName] (Month)', NULL, NULL, '=', 'Ascending');

INSERT INTO MetaDataBinMap (MetaDataBinId, MetaDataId) VALUES (1, 5), (2, 5);

INSERT INTO MetaDataValue (MetaDataId, DataType, DisplayText, DisplayOrder, Value, SqlFilter, Available, KeyValue) VALUES
	(3, 'HLList', 'CT', 1, 'CT', 'EX.Modality = ''CT''', 'Y', 1),
	(3, 'HLList', 'MR', 2, 'MR', 'EX.Modality = ''MR''', 'Y', 2),
	(3, 'HLList', 'US', 3, 'US', 'EX.Modality = ''US''', 'Y', 3),
	(3, 'HLList', 'XR', 4, 'XR', 'EX.Modality = ''XR''', 'Y', 4),
	(4, 'HLList', 'Inpatient', 1, 'Inpatient', 'EX.PatientType = ''Inpatient''', 'Y', 1),
	(4, 'HLList', 'Outpatient', 2, 'Outpatient', 'EX.PatientType = ''Outpatient''', 'Y', 2),
	(4, 'HLList', 'Emergency', 3, 'Emergency', 'EX.PatientType = ''Emergency''', 'Y', 3);

INSERT INTO MetaDataDrillThruSet (Id, SetName, MetaDataId) VALUES (1, 'Exam detail', 1);
INSERT INTO MetaDataDrillThruSetColumn (MetaDataDrillThruSetId, MetaDataId) VALUES (1, 8), (1, 7), (1, 5), (1, 3), (1, 6), (1, 9), (1, 10);
