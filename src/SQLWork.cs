/*
 * Gives the application SQL Server access through static members only. A static constructor picks
 * the local database connection string once. getData and ExecuteCommand each open a fresh
 * connection per call, and createDatabase builds a new data and log file pair and its tables.
 * Neither data method throws to callers: each catches every exception and returns a Response with
 * StatusCode 1 and the exception text, or StatusCode 0 with the result. The static fields are
 * shared across the process, so Directory and DBName must be assigned before createDatabase, which
 * reads them to name the files.
 */
using IOLogger;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace SchoolAttendance
{
    /// <summary>
    /// All members are static, so every caller shares the same connection settings and the same
    /// default database.
    /// </summary>
    public class SQLWork
    {
        /// <summary>
        /// Loaded from the Source configuration entry; the methods here use it only when a caller
        /// passes it explicitly as ConnectionString.
        /// </summary>
        public static string Source;
        /// <summary>
        /// Default target for getData when no connection string is passed; it is read on every
        /// call, so reassigning it takes effect at once for queries.
        /// </summary>
        public static string Destination;
        /// <summary>
        /// Folder where createDatabase places the data and log files; the static constructor leaves
        /// it unset, so it must be assigned before that call.
        /// </summary>
        public static string Directory;
        /// <summary>
        /// Name of the database that createDatabase creates; the static constructor sets it to the
        /// empty string, so it must be assigned first.
        /// </summary>
        public static string DBName;
        /// <summary>
        /// Default for ExecuteCommand, copied from Destination once in the static constructor;
        /// later assignments to Destination do not reach it, unlike in getData.
        /// </summary>
        static string ConnectionString;
        /// <summary>
        /// Reports the ClickOnce deployment version when the application was network-deployed,
        /// otherwise the executing assembly's version, or an empty string if no assembly is
        /// available.
        /// </summary>
        public static string version
        {
            get
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                string versionNumber = string.Empty;
                if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
                {
                    versionNumber = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
                }
                else
                {
                    if (asm != null)
                    {
                        versionNumber = asm.GetName().Version.ToString();
                    }
                }
                return versionNumber;
            }
        }

        /// <summary>
        /// Runs once before SQLWork is first used. Each configuration lookup requires its entry to
        /// exist: a missing name makes the indexer return null, the type initializer throws, and
        /// the class stays unusable for the rest of the process.
        /// </summary>
        static SQLWork()
        {
            Source = ConfigurationManager.ConnectionStrings["Source"].ConnectionString;
            DBName = "";
            string location = "";
            ConnectionString = "";
            // Under an attached debugger the database is LocalDB with SchoolAtt.mdf attached from
            // the project folder, instead of the configured Destination.
            if (Debugger.IsAttached)
            {
                location = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                // Strips the build output segment, so C:\Proj\bin\Debug becomes C:\Proj; the
                // replace is case-sensitive, and any other output folder is left unchanged, so the
                // file is then looked for there.
                location = location.Replace("\\bin\\Debug", "");
                Destination = string.Format("Data Source=(LocalDB)\\MSSQLLocalDB;AttachDbFilename={0}\\SchoolAtt.mdf;Integrated Security=True;", location);
            }
            else
            {
                location = "|DataDirectory|";
                Destination = ConfigurationManager.ConnectionStrings["Destination"].ConnectionString;
            }
            ConnectionString = Destination;
        }
        /// <summary>
        /// Runs Query and returns every result row in a DataTable. The adapter opens and closes the
        /// connection itself, so no explicit Open is needed here. Unlike ExecuteCommand, failures
        /// are returned but not written to the log.
        /// </summary>
        public static Response<DataTable> getData(string Query, string ConnectionString = "", List<SqlParameter> Params = null)
        {
            DataTable dt = new DataTable();
            // Only the empty string selects the default; a null argument goes to SqlConnection as
            // given. The assignment changes the parameter, which hides the static field of the
            // same name.
            if (ConnectionString == "")
                ConnectionString = Destination;
            try
            {
                using (SqlConnection Connection = new SqlConnection(ConnectionString))
                {
                    using (SqlCommand Command = new SqlCommand())
                    {
                        Command.Connection = Connection;
                        Command.CommandText = Query;
                        if (Params != null)
                            Command.Parameters.AddRange(Params.ToArray());
                        SqlDataAdapter da = new SqlDataAdapter(Command);
                        // Fill opens the closed connection, reads the rows into dt and closes it
                        // again; when the query returns several result sets, only the first is
                        // loaded.
                        da.Fill(dt);
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, goes back in ErrorMessage; Object
                // is not set here, so callers must check StatusCode before reading it.
                return new Response<DataTable>()
                {
                    ErrorMessage = ex.ToString(),
                    StatusCode = 1
                };
            }
            // StatusCode 0 marks success even when dt holds zero rows.
            return new Response<DataTable>()
            {
                StatusCode = 0,
                Object = dt
            };
        }
        /// <summary>
        /// Runs a statement that returns no rows and reports how many rows it changed. Each failure
        /// is logged through LogFile before it is returned with StatusCode 1.
        /// </summary>
        public static Response<int> ExecuteCommand(string Query, string ConnectionString = "", List<SqlParameter> Params = null)
        {
            int AffectedRows = 0;
            if (ConnectionString == "")
                ConnectionString = SQLWork.ConnectionString;
            try
            {
                using (SqlConnection Connection = new SqlConnection(ConnectionString))
                {
                    using (SqlCommand Command = new SqlCommand())
                    {
                        Command.CommandText = Query;
                        if (Params != null)
                            Command.Parameters.AddRange(Params.ToArray());
                        Command.Connection = Connection;
                        // Opened explicitly because ExecuteNonQuery, unlike the adapter in
                        // getData, needs an open connection; the using blocks close it even when
                        // the command throws.
                        Connection.Open();
                        // For statements other than INSERT, UPDATE and DELETE, such as CREATE
                        // DATABASE or CREATE TABLE, this is -1, so a value below 1 can still mean
                        // success.
                        AffectedRows = Command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged here so that callers that ignore the Response, such as the table loop in
                // createDatabase, still leave a record of the failure.
                LogFile.LogGeneralException(ex.ToString());
                return new Response<int>()
                {
                    ErrorMessage = ex.ToString(),
                    StatusCode = 1
                };
            }
            return new Response<int>()
            {
                StatusCode = 0,
                Object = AffectedRows
            };
        }

        /// <summary>
        /// Creates the database once. If its data file already exists nothing happens; otherwise
        /// CREATE DATABASE runs on ExecuteCommand's default connection and, only if that succeeds,
        /// each table is created in turn.
        /// </summary>
        public static void createDatabase()
        {
            string dbname = DBName;
            // The check relies on the file name pattern built below; a database whose data file
            // has another name or location is not found, and CREATE DATABASE is attempted again.
            if (File.Exists(Directory + "\\" + dbname + "Data.mdf"))
            {
                return;
            }
            else
            {
                // With Directory D:\Data and DBName School this gives logical files School_Data
                // and School_Log, stored as D:\Data\SchoolData.mdf and D:\Data\SchoolLog.ldf.
                string createDBQuery = "CREATE DATABASE " + dbname + " ON PRIMARY (NAME = " + dbname + "_Data, FILENAME = '" + Directory + "\\" + dbname + "Data.mdf') LOG ON (NAME = " + dbname + "_Log, FILENAME = '" + Directory + "\\" + dbname + "Log.ldf')";

                // The default connection's login must be allowed to create databases; on failure
                // the error is logged and no table is created.
                Response<int> result = ExecuteCommand(createDBQuery);
                if (result.StatusCode == 0)
                {// once the database is created, create its tables
                    // Fourteen CREATE TABLE statements run in list order. None declares a primary
                    // or foreign key, and only the three gate attendance tables have an identity
                    // Id column.
                    List<string> lstCreateTableQueries = new List<string>()
                {
  #region [ Create Tables ]

            @"CREATE TABLE [dbo].[AttendanceBackup] (
                                    [PersonId]     INT          NOT NULL,
                                    [CampusID]     INT          NOT NULL,
                                    [DateTime]     DATETIME     NOT NULL,
                                    [LateFlag]     BIT          NULL,
                                    [ComputerName] VARCHAR (40) NULL,
                                    [Comments]     VARCHAR (40) NULL,
                                    [InOut]        VARCHAR (3)  NULL,
                                    [PersonType]   INT          NOT NULL
                                );",
            @"CREATE TABLE [dbo].[ClassBatchInfoes] (
                                    [Id]        BIGINT         NOT NULL,
                                    [Batch]     NVARCHAR (MAX) NULL,
                                    [CreatedBy] INT            NOT NULL,
                                    [CreatedOn] DATETIME       NOT NULL,
                                    [IsActive]  BIT            NOT NULL,
                                    [IsDeleted] BIT            NOT NULL,
                                    [CampusID]  INT            NOT NULL
                                );",
            @"CREATE TABLE [dbo].[Genders] (
                                    [Id]   INT            NOT NULL,
                                    [Name] NVARCHAR (MAX) NULL
                                );",
            @"CREATE TABLE [dbo].[Parent] (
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
                                );",
            @"CREATE TABLE [dbo].[Parent_Student] (
                                    [ParentID]  INT NOT NULL,
                                    [StudentID] INT NOT NULL,
                                    [CampusID]  INT NOT NULL
                                );",
            @"CREATE TABLE [dbo].[School] (
                                    [SchoolID]  INT             NOT NULL,
                                    [UserId]    INT             NOT NULL,
                                    [Name]      VARCHAR (50)    NOT NULL,
                                    [POC]       VARCHAR (40)    NOT NULL,
                                    [Picture]   VARBINARY (MAX) NULL,
                                    [POCPhone]  VARCHAR (40)    NOT NULL,
                                    [IsDeleted] BIT             NOT NULL,
                                    [CreatedOn] DATETIME        NULL
                                );",
            @"CREATE TABLE [dbo].[StaffGateAtts] (
                                    [StaffID]      INT           NOT NULL,
                                    [CampusID]     INT           NOT NULL,
                                    [DateTime]     DATETIME      NOT NULL,
                                    [LateFlag]     BIT           NOT NULL,
                                    [ComputerName] NVARCHAR (40) NOT NULL,
                                    [Comments]     NVARCHAR (40) NOT NULL,
                                    [InOut]        NVARCHAR (3)  NOT NULL,
                                    [Id]           BIGINT        IDENTITY (1, 1) NOT NULL
                                );",
            @"CREATE TABLE [dbo].[Staffs] (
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
                                );",
            @"CREATE TABLE [dbo].[Student] (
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
                                );",
           @" CREATE TABLE [dbo].[StudentGateAtt] (
                                    [StudentID]    INT          NOT NULL,
                                    [CampusID]     INT          NOT NULL,
                                    [DateTime]     DATETIME     NOT NULL,
                                    [LateFlag]     BIT          NOT NULL,
                                    [ComputerName] VARCHAR (40) NOT NULL,
                                    [Comments]     VARCHAR (40) NOT NULL,
                                    [InOut]        VARCHAR (3)  NOT NULL,
                                    [Id]           BIGINT       IDENTITY (1, 1) NOT NULL
                                );",
            @"CREATE TABLE [dbo].[StudentGroup] (
                                    [StudentGroupID] INT            NOT NULL,
                                    [CampusID]       INT            NOT NULL,
                                    [Comments]       VARCHAR (100)  NULL,
                                    [IsActive]       BIT            NOT NULL,
                                    [IsDeleted]      BIT            NOT NULL,
                                    [CreatedOn]      DATETIME       NULL,
                                    [CreatedBy]      INT            NOT NULL,
                                    [IsClassName]    BIT            NOT NULL,
                                    [Name]           NVARCHAR (MAX) NOT NULL
                                );",
            @"CREATE TABLE [dbo].[StudentGroupRelations] (
                                    [ID]             INT      NOT NULL,
                                    [StudentGroupID] INT      NOT NULL,
                                    [StudentID]      INT      NOT NULL,
                                    [createdBy]      INT      NOT NULL,
                                    [CreatedOn]      DATETIME NOT NULL,
                                    [isDeleted]      BIT      NOT NULL,
                                    [CampusID]       INT      NULL
                                );",
            @"CREATE TABLE [dbo].[TeacherGateAtts] (
                                    [TeacherID]    INT           NOT NULL,
                                    [CampusID]     INT           NOT NULL,
                                    [DateTime]     DATETIME      NOT NULL,
                                    [LateFlag]     BIT           NOT NULL,
                                    [ComputerName] NVARCHAR (40) NOT NULL,
                                    [Comments]     NVARCHAR (40) NOT NULL,
                                    [InOut]        NVARCHAR (3)  NOT NULL,
                                    [Id]           BIGINT        IDENTITY (1, 1) NOT NULL
                                );",
           @" CREATE TABLE [dbo].[Teachers] (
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
                                "

    #endregion
        };

                    // Each result replaces the previous one and is not checked, so a failing table
                    // does not stop the remaining ones; the failure shows only in the log.
                    foreach (string query in lstCreateTableQueries)
                    {
                        // The connection opens in the connection string's own database, so the USE
                        // prefix switches this batch to the new database before the table is
                        // created.
                        result = ExecuteCommand("USE " + dbname + "; " + query);
                    }
                }


            }


        }
    }
}
