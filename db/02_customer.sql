-- The customer database (valtato_customer), on its own named connection (CustomerDAL, ListenerDAL):
-- the customer, its sites, servers and listeners, the listener programs, their data loads and the
-- files uploaded to a listener. Schema and seed.
USE valtato_customer;

CREATE TABLE Customer (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Guid VARCHAR(36) NOT NULL,
	Available CHAR(1) NOT NULL DEFAULT 'Y'
);

CREATE TABLE Site (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Guid VARCHAR(36) NOT NULL,
	CustomerId INT NOT NULL,
	Available CHAR(1) NOT NULL DEFAULT 'Y'
);

CREATE TABLE Server (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Guid VARCHAR(36) NOT NULL,
	SiteId INT NOT NULL,
	Available CHAR(1) NOT NULL DEFAULT 'Y'
);

-- Type holds a Helper.ListenerType name.
CREATE TABLE Listener (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Guid VARCHAR(36) NOT NULL,
	ServerId INT NOT NULL,
	Name VARCHAR(100),
	Type VARCHAR(30),
	Available CHAR(1) NOT NULL DEFAULT 'Y',
	CreatedOn DATETIME(3)
);

CREATE TABLE ListenerProgram (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	Guid VARCHAR(36) NOT NULL,
	ListenerId INT NOT NULL,
	Available CHAR(1) NOT NULL DEFAULT 'Y',
	IsDefault CHAR(1) NOT NULL DEFAULT 'N',
	LoadFileSourcePath VARCHAR(500),
	LoadLogFileSourcePath VARCHAR(500),
	LoadFileDownloadPath VARCHAR(500),
	LoadFileProcessPath VARCHAR(500)
);

CREATE TABLE DataLoadProcess (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	ListenerId INT NOT NULL,
	LoadNumber BIGINT,
	StartedOn DATETIME(3) NULL,
	EndedOn DATETIME(3) NULL,
	Status VARCHAR(20),
	Message VARCHAR(1000)
);

-- DataLoadProcessId is set by the load that takes the file up.
CREATE TABLE UploadFile (
	Id INT AUTO_INCREMENT PRIMARY KEY,
	ListenerId INT NOT NULL,
	UserId INT,
	UploadedOn DATETIME(3),
	OriginalFileName VARCHAR(260),
	OriginalFileModifiedDate DATETIME(3),
	LoadFileName VARCHAR(260),
	DataLoadProcessId INT NULL
);

-- The customer is the one AppCustomerGuid names in the configuration.
INSERT INTO Customer (Id, Guid, Available) VALUES (1, '6f1c2a4e-0b1d-4c55-9a61-3c2f8d5e7a01', 'Y');
INSERT INTO Site (Id, Guid, CustomerId, Available) VALUES (1, '0d8e5b7a-2c44-4e1f-8b3d-9a7c6e5f4d02', 1, 'Y');
INSERT INTO Server (Id, Guid, SiteId, Available) VALUES (1, 'a3b9c1d7-5e2f-4a60-b8c4-1d2e3f4a5b03', 1, 'Y');
INSERT INTO Listener (Id, Guid, ServerId, Name, Type, Available, CreatedOn) VALUES
	(1, 'c7d2e8f1-9a3b-4c5d-8e6f-0a1b2c3d4e04', 1, 'HL7 orders', 'EXE_HL7', 'Y', '2024-01-02 08:00:00'),
	(2, 'e1f2a3b4-c5d6-4e7f-8a9b-0c1d2e3f4a05', 1, 'Exam CSV upload', 'FILE_Csv', 'Y', '2024-01-03 08:00:00'),
	(3, 'f4e3d2c1-b0a9-4876-9543-210fedcba906', 1, 'Old schedule import', 'FILE_Ics', 'N', '2024-01-04 08:00:00');
INSERT INTO ListenerProgram (Guid, ListenerId, Available, IsDefault, LoadFileSourcePath, LoadLogFileSourcePath, LoadFileDownloadPath, LoadFileProcessPath) VALUES
	('9b8a7c6d-5e4f-4a3b-9c2d-1e0f9a8b7c07', 1, 'Y', 'Y', '/tmp/valtato/listeners/1/source', '/tmp/valtato/listeners/1/log', '/tmp/valtato/listeners/1/download', '/tmp/valtato/listeners/1'),
	('8a7b6c5d-4e3f-4b2a-8d1c-0f9e8d7c6b08', 2, 'Y', 'Y', '/tmp/valtato/listeners/2/source', '/tmp/valtato/listeners/2/log', '/tmp/valtato/listeners/2/download', '/tmp/valtato/listeners/2');
INSERT INTO DataLoadProcess (ListenerId, LoadNumber, StartedOn, EndedOn, Status, Message) VALUES
	(1, 1, '2024-02-01 01:00:00', '2024-02-01 01:04:10', 'Success', '48 messages loaded'),
	(2, 1, '2024-02-02 01:00:00', '2024-02-02 01:00:30', 'Success', '12 rows loaded'),
	(2, 2, '2024-02-03 01:00:00', NULL, 'Started', NULL);
INSERT INTO UploadFile (ListenerId, UserId, UploadedOn, OriginalFileName, OriginalFileModifiedDate, LoadFileName, DataLoadProcessId) VALUES
	(2, 1, '2024-02-01 16:20:00', 'exams-january.csv', '2024-02-01 16:00:00', 'valtato_638424000000000000.csv', 2);
