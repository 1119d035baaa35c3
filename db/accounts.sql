-- Accounts (UserDAL, GroupDAL, AppSettingDAL, AuditDAL, UserPreferenceDAL), loaded after the
-- schema and seed: the sign-in columns of Users, the user statuses (Helper.UserStatus, Id = the
-- enum value), the sessions whose key travels in the ValtaTo_AuthKey cookie, the audit trail and
-- the user preferences. Passwords are PBKDF2 hashes (10000 rounds, Base64) with a salt per user.

ALTER TABLE Users
	ADD COLUMN PasswordHash VARCHAR(100) NULL,
	ADD COLUMN PasswordSalt VARCHAR(50) NULL,
	ADD COLUMN Status INT NOT NULL DEFAULT 1,
	ADD COLUMN OrganizationName VARCHAR(100) NULL,
	ADD COLUMN NationalProviderID VARCHAR(50) NULL,
	ADD COLUMN AgreeTOS CHAR(1) NOT NULL DEFAULT 'N',
	ADD COLUMN AllowPatientLookup CHAR(1) NOT NULL DEFAULT 'N',
	ADD COLUMN AllowDataExport CHAR(1) NOT NULL DEFAULT 'N',
	ADD COLUMN ConfirmGuid VARCHAR(36) NULL,
	ADD COLUMN ResetGuid VARCHAR(36) NULL,
	ADD COLUMN CreatedOn DATETIME(3) NULL,
	ADD UNIQUE (EmailAddress);

CREATE TABLE UserStatus (
	Id INT PRIMARY KEY,
	Name VARCHAR(20) NOT NULL
);

INSERT INTO UserStatus (Id, Name) VALUES
	(1, 'Registered'), (2, 'Confirmed'), (3, 'Approved'), (4, 'Rejected'), (5, 'Deleted');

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

-- The seeded users are approved and sign in with the password ValtaTo1!
UPDATE Users SET Status = 3, AgreeTOS = 'Y', CreatedOn = '2024-01-01',
	PasswordSalt = 'VmFsdGFUb1NlZWRTYWx0MQ==', PasswordHash = 'v6Q1eURAiNMwOh3WWuxyfVn8vlDILhrOP76VSZdIRL0=';
UPDATE Users SET AllowPatientLookup = 'Y', AllowDataExport = 'Y' WHERE RoleId = 1;

-- The log folder of a listener program (read by ListenerBL and CustomerBL).
ALTER TABLE valtato_customer.ListenerProgram ADD COLUMN LoadLogFileSourcePath VARCHAR(500) AFTER LoadFileSourcePath;
UPDATE valtato_customer.ListenerProgram SET LoadLogFileSourcePath = CONCAT(LoadFileSourcePath, '/log');
