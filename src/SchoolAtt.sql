-- The local catalog SchoolAtt: the tables that Queries and Queries.QueriesList use.
-- Columns follow SQLWork.createDatabase where it defines the table, plus the columns the queries read.
CREATE TABLE [ClassBatchInfo] (
    [Id]        BIGINT         NOT NULL,
    [Batch]     NVARCHAR (MAX) NULL,
    [CreatedBy] INT            NOT NULL,
    [CreatedOn] DATETIME       NOT NULL,
    [IsActive]  BIT            NOT NULL,
    [IsDeleted] BIT            NOT NULL,
    [CampusID]  INT            NOT NULL
);
CREATE TABLE [Gender] (
    [Id]   INT            NOT NULL,
    [Name] NVARCHAR (MAX) NULL
);
CREATE TABLE [Parent] (
    [ParentID]  INT           NOT NULL,
    [Name]      VARCHAR (100) NOT NULL,
    [GenderId]  INT           NOT NULL,
    [Phone]     VARCHAR (40)  NOT NULL,
    [Email]     VARCHAR (50)  NOT NULL,
    [SendSMS]   BIT           NOT NULL,
    [SendEmail] BIT           NOT NULL,
    [IsDeleted] BIT           NOT NULL,
    [IsActive]  BIT           NOT NULL,
    [CreatedOn] DATETIME      NULL,
    [CreatedBy] INT           NOT NULL,
    [CampusID]  INT           NULL
);
CREATE TABLE [Parent_Student] (
    [ParentID]  INT NOT NULL,
    [StudentID] INT NOT NULL,
    [CampusID]  INT NOT NULL
);
CREATE TABLE [Staff] (
    [StaffID]             INT              NOT NULL,
    [CampusID]            INT              NOT NULL,
    [StaffNo]             NVARCHAR (40)    NOT NULL,
    [StaffCode]           NVARCHAR (40)    NOT NULL,
    [StaffGUID]           UNIQUEIDENTIFIER NOT NULL,
    [Name]                NVARCHAR (50)    NOT NULL,
    [GenderId]            INT              NOT NULL,
    [Email]               NVARCHAR (50)    NOT NULL,
    [PrimaryContact]      NVARCHAR (40)    NOT NULL,
    [PrimaryContactPhone] NVARCHAR (40)    NOT NULL,
    [Picture]             VARBINARY (MAX)  NULL,
    [IsDeleted]           BIT              NOT NULL,
    [CreatedOn]           DATETIME         NULL,
    [CreatedBy]           INT              NOT NULL
);
CREATE TABLE [Teachers] (
    [TeacherID]           INT              NOT NULL,
    [CampusID]            INT              NOT NULL,
    [TeacherNo]           NVARCHAR (40)    NOT NULL,
    [TeacherCode]         NVARCHAR (40)    NOT NULL,
    [TeacherGUID]         UNIQUEIDENTIFIER NOT NULL,
    [Name]                NVARCHAR (50)    NOT NULL,
    [GenderId]            INT              NOT NULL,
    [Email]               NVARCHAR (50)    NOT NULL,
    [PrimaryContact]      NVARCHAR (40)    NOT NULL,
    [PrimaryContactPhone] NVARCHAR (40)    NOT NULL,
    [Picture]             VARBINARY (MAX)  NULL,
    [IsDeleted]           BIT              NOT NULL,
    [CreatedOn]           DATETIME         NULL,
    [CreatedBy]           INT              NOT NULL
);
CREATE TABLE [Student] (
    [StudentID]   INT              NOT NULL,
    [CampusID]    INT              NOT NULL,
    [StudentNo]   VARCHAR (40)     NOT NULL,
    [StudentCode] VARCHAR (40)     NOT NULL,
    [StudentGUID] UNIQUEIDENTIFIER NOT NULL,
    [Name]        VARCHAR (50)     NOT NULL,
    [GenderId]    INT              NOT NULL,
    [Email]       VARCHAR (50)     NOT NULL,
    [Picture]     VARBINARY (MAX)  NULL,
    [IsActive]    BIT              NOT NULL,
    [IsDeleted]   BIT              NOT NULL,
    [CreatedOn]   DATETIME         NULL,
    [CreatedBy]   INT              NULL,
    [BatchId]     BIGINT           NULL
);
CREATE TABLE [StudentGroup] (
    [StudentGroupID] INT            NOT NULL,
    [CampusID]       INT            NOT NULL,
    [Comments]       VARCHAR (100)  NULL,
    [IsActive]       BIT            NOT NULL,
    [IsDeleted]      BIT            NOT NULL,
    [CreatedOn]      DATETIME       NULL,
    [CreatedBy]      INT            NOT NULL,
    [IsClassName]    BIT            NOT NULL,
    [Name]           NVARCHAR (MAX) NOT NULL
);
CREATE TABLE [StudentGroupRelation] (
    [ID]             INT      NOT NULL,
    [StudentGroupID] INT      NOT NULL,
    [StudentID]      INT      NOT NULL,
    [createdBy]      INT      NOT NULL,
    [CreatedOn]      DATETIME NOT NULL,
    [isDeleted]      BIT      NOT NULL,
    [CampusID]       INT      NULL
);
CREATE TABLE [ClassTime] (
    [ID]        INT  NOT NULL,
    [GroupId]   INT  NOT NULL,
    [StartTime] TIME NOT NULL,
    [Endtime]   TIME NOT NULL,
    [IsDeleted] BIT  NOT NULL,
    [CampusID]  INT  NOT NULL
);
CREATE TABLE [GateBlockAttendance] (
    [ID]        INT NOT NULL,
    [TypeId]    INT NOT NULL,
    [PersonID]  INT NOT NULL,
    [IsDeleted] BIT NOT NULL,
    [CampusID]  INT NOT NULL
);
CREATE TABLE [StudentGateAtt] (
    [StudentID]    INT          NOT NULL,
    [CampusID]     INT          NOT NULL,
    [DateTime]     DATETIME     NOT NULL,
    [LateFlag]     BIT          NOT NULL,
    [ComputerName] VARCHAR (40) NOT NULL,
    [Comments]     VARCHAR (40) NOT NULL,
    [InOut]        VARCHAR (3)  NOT NULL,
    [Id]           BIGINT       IDENTITY (1, 1) NOT NULL
);
CREATE TABLE [TeacherGateAtt] (
    [TeacherID]    INT           NOT NULL,
    [CampusID]     INT           NOT NULL,
    [DateTime]     DATETIME      NOT NULL,
    [LateFlag]     BIT           NOT NULL,
    [ComputerName] NVARCHAR (40) NOT NULL,
    [Comments]     NVARCHAR (40) NOT NULL,
    [InOut]        NVARCHAR (3)  NOT NULL,
    [Id]           BIGINT        IDENTITY (1, 1) NOT NULL
);
CREATE TABLE [StaffGateAtt] (
    [StaffID]      INT           NOT NULL,
    [CampusID]     INT           NOT NULL,
    [DateTime]     DATETIME      NOT NULL,
    [LateFlag]     BIT           NOT NULL,
    [ComputerName] NVARCHAR (40) NOT NULL,
    [Comments]     NVARCHAR (40) NOT NULL,
    [InOut]        NVARCHAR (3)  NOT NULL,
    [Id]           BIGINT        IDENTITY (1, 1) NOT NULL
);
CREATE TABLE [AttendanceBackup] (
    [PersonId]     INT          NOT NULL,
    [CampusID]     INT          NOT NULL,
    [DateTime]     DATETIME     NOT NULL,
    [LateFlag]     BIT          NULL,
    [ComputerName] VARCHAR (40) NULL,
    [Comments]     VARCHAR (40) NULL,
    [InOut]        VARCHAR (3)  NULL,
    [PersonType]   INT          NOT NULL,
    [Id]           BIGINT       IDENTITY (1, 1) NOT NULL
);
