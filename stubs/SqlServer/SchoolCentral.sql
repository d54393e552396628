-- Part of the SQL Server stand-in: the central catalog SchoolCentral, under the schemas that
-- Queries.QueriesList names, with a few rows for campus 7 and campus 8.
CREATE SCHEMA Class;
CREATE SCHEMA General;
CREATE SCHEMA Student;
CREATE SCHEMA Attendance;
CREATE SCHEMA [School.Campus];
CREATE TABLE Class.ClassBatchInfo ([Id] BIGINT, [Batch] NVARCHAR (MAX), [CreatedBy] INT, [CreatedOn] DATETIME, [IsActive] BIT, [IsDeleted] BIT, [CampusID] INT);
CREATE TABLE General.Gender ([Id] INT, [Name] NVARCHAR (MAX));
CREATE TABLE Student.Parent ([ParentID] INT, [Name] VARCHAR (100), [GenderId] INT, [Phone] VARCHAR (40), [Email] VARCHAR (50), [SendSMS] BIT, [SendEmail] BIT, [IsDeleted] BIT, [IsActive] BIT, [CreatedOn] DATETIME, [CreatedBy] INT, [CampusID] INT);
CREATE TABLE Student.Parent_Student ([ParentID] INT, [StudentID] INT, [CampusID] INT);
CREATE TABLE Student.Student ([StudentID] INT, [CampusID] INT, [StudentNo] VARCHAR (40), [StudentCode] VARCHAR (40), [StudentGUID] UNIQUEIDENTIFIER, [Name] VARCHAR (50), [GenderId] INT, [Email] VARCHAR (50), [Picture] VARBINARY (MAX), [IsActive] BIT, [IsDeleted] BIT, [CreatedOn] DATETIME, [CreatedBy] INT, [BatchId] BIGINT);
CREATE TABLE Student.StudentGroup ([StudentGroupID] INT, [CampusID] INT, [Comments] VARCHAR (100), [IsActive] BIT, [IsDeleted] BIT, [CreatedOn] DATETIME, [CreatedBy] INT, [IsClassName] BIT, [Name] NVARCHAR (MAX));
CREATE TABLE Student.StudentGroupRelation ([ID] INT, [StudentGroupID] INT, [StudentID] INT, [createdBy] INT, [CreatedOn] DATETIME, [isDeleted] BIT, [CampusID] INT);
CREATE TABLE [School.Campus].Staff ([StaffID] INT, [CampusID] INT, [StaffNo] NVARCHAR (40), [StaffCode] NVARCHAR (40), [StaffGUID] UNIQUEIDENTIFIER, [Name] NVARCHAR (50), [GenderId] INT, [Email] NVARCHAR (50), [PrimaryContact] NVARCHAR (40), [PrimaryContactPhone] NVARCHAR (40), [Picture] VARBINARY (MAX), [IsDeleted] BIT, [CreatedOn] DATETIME, [CreatedBy] INT);
CREATE TABLE [School.Campus].Teachers ([TeacherID] INT, [CampusID] INT, [TeacherNo] NVARCHAR (40), [TeacherCode] NVARCHAR (40), [TeacherGUID] UNIQUEIDENTIFIER, [Name] NVARCHAR (50), [GenderId] INT, [Email] NVARCHAR (50), [PrimaryContact] NVARCHAR (40), [PrimaryContactPhone] NVARCHAR (40), [Picture] VARBINARY (MAX), [IsDeleted] BIT, [CreatedOn] DATETIME, [CreatedBy] INT);
CREATE TABLE Class.ClassTime ([ID] INT, [GroupId] INT, [StartTime] TIME, [Endtime] TIME, [IsDeleted] BIT, [CampusID] INT);
CREATE TABLE Attendance.GateBlockAttendance ([ID] INT, [TypeId] INT, [PersonID] INT, [IsDeleted] BIT, [CampusID] INT);
CREATE TABLE Attendance.StudentGateAtt ([StudentID] INT, [CampusID] INT, [DateTime] DATETIME, [LateFlag] BIT, [ComputerName] VARCHAR (40), [Comments] VARCHAR (40), [InOut] VARCHAR (3), [Id] BIGINT);
CREATE TABLE Attendance.TeacherGateAtt ([TeacherID] INT, [CampusID] INT, [DateTime] DATETIME, [LateFlag] BIT, [ComputerName] NVARCHAR (40), [Comments] NVARCHAR (40), [InOut] NVARCHAR (3), [Id] BIGINT);
CREATE TABLE Attendance.StaffGateAtt ([StaffID] INT, [CampusID] INT, [DateTime] DATETIME, [LateFlag] BIT, [ComputerName] NVARCHAR (40), [Comments] NVARCHAR (40), [InOut] NVARCHAR (3), [Id] BIGINT);

INSERT INTO General.Gender VALUES (1, 'Male'), (2, 'Female');
INSERT INTO Class.ClassBatchInfo VALUES (1, '2026', 1, '2026-01-05', 1, 0, 7), (2, '2026', 1, '2026-01-05', 1, 0, 8);
INSERT INTO Student.Student VALUES
 (1, 7, 'S-001', 'S1001', '6f1c2a10-0001-4c7e-9a11-000000000001', 'Ali Khan', 1, 'ali.khan@school.test', NULL, 1, 0, '2026-01-05', 1, 1),
 (2, 7, 'S-002', 'S1002', '6f1c2a10-0001-4c7e-9a11-000000000002', 'Sara Ahmed', 2, 'sara.ahmed@school.test', NULL, 1, 0, '2026-01-05', 1, 1),
 (3, 7, 'S-003', 'S1003', '6f1c2a10-0001-4c7e-9a11-000000000003', 'Omar Farooq', 1, 'omar.farooq@school.test', NULL, 1, 0, '2026-01-05', 1, 1),
 (4, 8, 'S-004', 'S8001', '6f1c2a10-0001-4c7e-9a11-000000000004', 'Hina Raza', 2, 'hina.raza@school.test', NULL, 1, 0, '2026-01-05', 1, 2);
INSERT INTO Student.Parent VALUES (1, 'Kamal Khan', 1, '0300-1111111', 'kamal.khan@school.test', 1, 0, 0, 1, '2026-01-05', 1, 7), (2, 'Asma Raza', 2, '0300-2222222', 'asma.raza@school.test', 1, 0, 0, 1, '2026-01-05', 1, 8);
INSERT INTO Student.Parent_Student VALUES (1, 1, 7), (2, 4, 8);
INSERT INTO Student.StudentGroup VALUES (1, 7, NULL, 1, 0, '2026-01-05', 1, 1, 'Class 5'), (2, 8, NULL, 1, 0, '2026-01-05', 1, 1, 'Class 6');
INSERT INTO Student.StudentGroupRelation VALUES (1, 1, 1, 1, '2026-01-05', 0, 7), (2, 2, 4, 1, '2026-01-05', 0, 8);
INSERT INTO Class.ClassTime VALUES (1, 1, '07:30:00', '13:30:00', 0, 7), (2, 2, '07:45:00', '13:45:00', 0, 8);
INSERT INTO Attendance.GateBlockAttendance VALUES (1, 1, 3, 0, 7);
INSERT INTO [School.Campus].Teachers VALUES
 (1, 7, 'T-001', 'T2001', '6f1c2a10-0002-4c7e-9a11-000000000001', 'Nadia Noor', 2, 'nadia.noor@school.test', 'Nadia Noor', '0300-3333333', NULL, 0, '2026-01-05', 1),
 (2, 8, 'T-002', 'T8001', '6f1c2a10-0002-4c7e-9a11-000000000002', 'Imran Ali', 1, 'imran.ali@school.test', 'Imran Ali', '0300-4444444', NULL, 0, '2026-01-05', 1);
INSERT INTO [School.Campus].Staff VALUES
 (1, 7, 'F-001', 'F3001', '6f1c2a10-0003-4c7e-9a11-000000000001', 'Bilal Aslam', 1, 'bilal.aslam@school.test', 'Bilal Aslam', '0300-5555555', NULL, 0, '2026-01-05', 1);
