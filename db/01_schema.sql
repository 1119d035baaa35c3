-- Schema of the ValtaTo database (valtato) for MariaDB, run with sql_mode=MSSQL and
-- lower_case_table_names=1: every table, view and procedure that the SQL of ValtaTo.DataLayer
-- names on the default connection. Keys named Id are identities read back by
-- HelperDAL.ScopeIdentitySql(). Flags are CHAR(1) 'Y'/'N'; enums are stored by name in VARCHAR
-- columns, except ViewerType, TargetType, RangeType and the user Status, stored as INT. Ids of -1
-- or 0 mean "none", so they carry no foreign keys.

-- Accounts
CREATE TABLE Roles (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(50) NOT NULL,
	Sequence INT NOT NULL DEFAULT 0
);

CREATE TABLE Groups (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(100) NOT NULL
);

CREATE TABLE Users (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	FirstName VARCHAR(100),
	LastName VARCHAR(100),
	EmailAddress VARCHAR(100) UNIQUE,
	RoleId INT,
	GroupId INT,
	LastNotificationVisitOn DATETIME(3) NULL,
	PasswordHash VARCHAR(100) NULL,
	PasswordSalt VARCHAR(50) NULL,
	Status INT NOT NULL DEFAULT 1,
	OrganizationName VARCHAR(100) NULL,
	NationalProviderID VARCHAR(50) NULL,
	ProviderId INT NULL,
	AgreeTOS CHAR(1) NOT NULL DEFAULT 'N',
	AllowPatientLookup CHAR(1) NOT NULL DEFAULT 'N',
	AllowDataExport CHAR(1) NOT NULL DEFAULT 'N',
	ConfirmGuid VARCHAR(36) NULL,
	ResetGuid VARCHAR(36) NULL,
	CreatedOn DATETIME(3) NULL
);

-- Helper.UserStatus, Id = the enum value.
CREATE TABLE UserStatus (
	Id INT PRIMARY KEY,
	Name VARCHAR(20) NOT NULL
);

-- The key travels in the ValtaTo_AuthKey cookie.
CREATE TABLE UserSession (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	SessionKey VARCHAR(36) NOT NULL UNIQUE,
	UserId INT NOT NULL,
	StartedOn DATETIME(3) NOT NULL,
	EndedOn DATETIME(3) NULL
);

CREATE TABLE Audit (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	UserId INT NOT NULL,
	AuditType VARCHAR(50) NOT NULL,
	AuditMessage VARCHAR(1000),
	AuditedOn DATETIME(3) NOT NULL,
	INDEX (AuditedOn)
);

CREATE TABLE UserPreference (
	UserId INT NOT NULL,
	Name VARCHAR(50) NOT NULL,
	Value VARCHAR(1000),
	PRIMARY KEY (UserId, Name)
);

CREATE TABLE AppSetting (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(100) NOT NULL UNIQUE,
	Value VARCHAR(500)
);

CREATE TABLE ApplicationLog (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	UserId INT,
	SessionId VARCHAR(100),
	ErrorType VARCHAR(255),
	Exception TEXT,
	ErrorMessage TEXT,
	StackTrace TEXT,
	CreatedDateTime DATETIME(3)
);

CREATE TABLE ContactSupport (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	CreatedOn DATETIME(3),
	FullName VARCHAR(100),
	EmailAddress VARCHAR(100),
	PhoneNumber VARCHAR(50),
	Organization VARCHAR(50),
	Message VARCHAR(1000)
);

CREATE TABLE Invite (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	UserId INT,
	EmailAddress VARCHAR(100),
	EmailGuid VARCHAR(36),
	FirstName VARCHAR(100),
	LastName VARCHAR(100),
	Status VARCHAR(20),
	CreatedOn DATETIME(3),
	LastUpdatedOn DATETIME(3)
);

-- Dashboards
CREATE TABLE DashBoard (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(100),
	Description VARCHAR(500),
	UserId INT,
	Deleted CHAR(1) NOT NULL DEFAULT 'N',
	CreatedOn DATETIME(3),
	LastUpdatedOn DATETIME(3),
	DashBoardGuid VARCHAR(36)
);

CREATE TABLE RoleDashBoard (
	RoleId INT NOT NULL,
	DashBoardId INT NOT NULL,
	PRIMARY KEY (RoleId, DashBoardId)
);

CREATE TABLE DashBoardDetail (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	DashBoardId INT,
	VisualUnitId INT,
	DisplayOrder INT
);

CREATE TABLE DashBoardNotes (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	DashBoardId INT,
	UserId INT,
	Note TEXT,
	Deleted CHAR(1) NOT NULL DEFAULT 'N',
	CreatedOn DATETIME(3),
	LastUpdatedOn DATETIME(3)
);

CREATE TABLE UserDashBoard (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	UserId INT,
	DashBoardId INT,
	DisplayOrder INT,
	ShareType VARCHAR(20),
	SharedBy INT,
	SharedOn DATETIME(3)
);

CREATE TABLE Notification (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	CreatedOn DATETIME(3),
	CreatedUserId INT NULL,
	NotificationType VARCHAR(50)
);

CREATE TABLE NotificationRef (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	NotificationId INT,
	RefType VARCHAR(50),
	RefIdValue INT,
	RefStringValue VARCHAR(500)
);

-- Visual units
CREATE TABLE VisualUnit (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(100),
	Description VARCHAR(500),
	ViewerType INT,
	UserId INT,
	Deleted CHAR(1) NOT NULL DEFAULT 'N',
	Preview CHAR(1) NOT NULL DEFAULT 'N',
	CreatedOn DATETIME(3) DEFAULT CURRENT_TIMESTAMP(3),
	LastUpdatedOn DATETIME(3) DEFAULT CURRENT_TIMESTAMP(3),
	RefreshInterval INT
);

CREATE TABLE VisualUnitDetail (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	VisualUnitId INT,
	MetaDataId INT,
	AxisType CHAR(1),
	MetaDataFilterId INT,
	MetaDataBinId INT,
	FilterValue VARCHAR(1000),
	FilterValueType VARCHAR(20),
	FilterValueListId INT,
	AggregateFunction VARCHAR(30),
	DisplayOrder INT,
	RubricId INT,
	FilterDisplayText VARCHAR(1000),
	DrillThruSetId INT,
	DefaultTargetId INT
);

CREATE TABLE UserVisualUnit (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	UserId INT,
	VisualUnitId INT,
	ViewerType INT,
	Collapsed CHAR(1) NOT NULL DEFAULT 'N',
	CategoryMetaDataId INT,
	SeriesMetaDataId INT,
	FilterMetaDataId INT,
	IncludeInEmail CHAR(1) NOT NULL DEFAULT 'N'
);

CREATE TABLE UserVisualUnitDetail (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	UserId INT,
	VisualUnitId INT,
	MetaDataId INT,
	AxisType CHAR(1),
	RubricId INT
);

CREATE TABLE Rubric (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(100),
	UserId INT,
	MetaDataId INT,
	DataType VARCHAR(30),
	AggregateFunction VARCHAR(30),
	CreatedOn DATETIME(3),
	LastUpdatedOn DATETIME(3)
);

CREATE TABLE RubricDetail (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	RubricId INT,
	RangeName VARCHAR(100),
	RangeType INT,
	`Condition` VARCHAR(50),
	LowValue FLOAT NULL,
	HighValue FLOAT NULL
);

CREATE TABLE Target (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	TargetType INT,
	TargetValue FLOAT,
	CreatedOn DATETIME(3),
	LastUpdatedOn DATETIME(3)
);

CREATE TABLE UserVisualUnitTarget (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	UserId INT,
	VisualUnitId INT,
	MetaDataId INT,
	AggregateFunction VARCHAR(30),
	TargetId INT
);

-- Metadata: the fields, tables, bins, values and aggregates the visual-unit engine builds its SQL
-- from. The SQL fragments in these rows are written for MariaDB.
CREATE TABLE MetaData (
	FieldKey INT PRIMARY KEY,
	CategoryName VARCHAR(100),
	FieldName VARCHAR(100),
	FieldDesc VARCHAR(500),
	DataType VARCHAR(30),
	SqlDataType VARCHAR(30),
	FieldType CHAR(1),
	FunctionName VARCHAR(500),
	FunctionNameText VARCHAR(500),
	Available CHAR(1) NOT NULL DEFAULT 'Y',
	Filterable CHAR(1) NOT NULL DEFAULT 'N',
	ShowInUserSettings CHAR(1) NOT NULL DEFAULT 'N',
	ShowUserSettingsFilter CHAR(1) NOT NULL DEFAULT 'N',
	AddNewVUDefault CHAR(1) NOT NULL DEFAULT 'N',
	CategoryDisplayOrder INT,
	FieldDisplayOrder INT,
	DataTypeLength INT
);

CREATE TABLE MetaDataTable (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	TableName VARCHAR(100) NOT NULL UNIQUE,
	TableType VARCHAR(20),
	AliasName VARCHAR(20)
);

CREATE TABLE MetaDataField (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	FieldKey INT NOT NULL,
	ColumnName VARCHAR(200),
	ColumnName2 VARCHAR(200),
	TableName VARCHAR(100),
	TableName2 VARCHAR(100) NULL,
	FactTableName VARCHAR(100),
	FactTableJoinKey VARCHAR(100),
	FactGroupName VARCHAR(100),
	SqlFilter VARCHAR(1000),
	SqlFieldName VARCHAR(200),
	DrillThruDefault CHAR(1) NOT NULL DEFAULT 'N',
	DrillThruColumnName VARCHAR(200),
	DrillThruMatchOperator VARCHAR(20)
);

CREATE TABLE MetaDataBin (
	Id INT PRIMARY KEY,
	Name VARCHAR(100),
	Description VARCHAR(500),
	DefaultBin CHAR(1) NOT NULL DEFAULT 'N',
	DataType VARCHAR(30),
	SqlDataType VARCHAR(30),
	SqlColumn VARCHAR(500),
	SqlColumnText VARCHAR(500),
	SqlGroupNumber VARCHAR(1000),
	DrillThruSqlColumnName VARCHAR(500),
	DrillThruMatchOperator VARCHAR(20),
	SortOrder VARCHAR(20)
);

-- Holds no column named like a MetaDataBin column: GetMetaDataBin selects those unqualified.
CREATE TABLE MetaDataBinMap (
	MetaDataBinId INT NOT NULL,
	MetaDataId INT NOT NULL,
	PRIMARY KEY (MetaDataBinId, MetaDataId)
);

CREATE TABLE metadatabindetail (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	MetaDataBinId INT,
	GroupNumber INT,
	DisplayText VARCHAR(200),
	SqlFilter VARCHAR(1000)
);

-- A NULL MetaDataId is a value shared by every field of its DataType. Ids stay below 900001, the
-- id of the synthetic "personalized" row.
CREATE TABLE MetaDataValue (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	MetaDataId INT NULL,
	DataType VARCHAR(30),
	DisplayText VARCHAR(200),
	DisplayOrder INT,
	Value VARCHAR(200),
	SqlFilter VARCHAR(1000),
	Available CHAR(1) NOT NULL DEFAULT 'Y',
	KeyValue INT
);

CREATE TABLE MetaDataAggregate (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	DataType VARCHAR(30),
	AggregateFunction VARCHAR(30),
	SQLAggregateFunction VARCHAR(200),
	DefaultFunction CHAR(1) NOT NULL DEFAULT 'N'
);

-- A drill-through set belongs to a measure.
CREATE TABLE MetaDataDrillThruSet (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	SetName VARCHAR(100),
	MetaDataId INT
);

CREATE TABLE MetaDataDrillThruSetColumn (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	MetaDataDrillThruSetId INT,
	MetaDataId INT NULL
);

CREATE TABLE UserAttribute (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	UserId INT,
	MetaDataId INT,
	FilterValue VARCHAR(1000)
);

CREATE VIEW vwUserAttribute AS
	SELECT UserId, MetaDataId, FilterValue AS UAFilterValue FROM UserAttribute;

-- Warehouse: dimensions and the fact table Exam (alias EX, key FillerOrderKey) that the engine names.
CREATE TABLE Provider (
	ProviderKey INT PRIMARY KEY,
	FullName VARCHAR(200)
);

CREATE TABLE Patient (
	PatientKey INT PRIMARY KEY,
	MRN VARCHAR(50),
	FullName VARCHAR(200)
);

CREATE TABLE Exam (
	FillerOrderKey INT PRIMARY KEY,
	AccessionNumber VARCHAR(50),
	PatientKey INT,
	ProviderKey INT,
	ExamDate DATETIME(3),
	Modality VARCHAR(20),
	PatientType VARCHAR(20),
	TurnaroundMinutes INT
);

-- The parameters are read before the columns of the same name.
CREATE PROCEDURE LookupPatientAndFillerOrder(patientmrn VARCHAR(50), accessionNumber VARCHAR(50), patientKey INT, fillerOrderKey INT)
	SELECT P.PatientKey, P.MRN, P.FullName, EX.FillerOrderKey, EX.AccessionNumber, EX.ExamDate, EX.Modality
	FROM Exam EX INNER JOIN Patient P ON EX.PatientKey = P.PatientKey
	WHERE P.MRN = patientmrn OR EX.AccessionNumber = accessionNumber
	OR P.PatientKey = patientKey OR EX.FillerOrderKey = fillerOrderKey
	ORDER BY EX.ExamDate;
