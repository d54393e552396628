/*
 * Holds the SQL text the program uses. QueriesList describes the tables that share one "select *
 * from {0}" template and carries flags for delete handling and campus filtering. The other strings
 * are SQL batches that use an @Code parameter, or composite-format templates whose {n}
 * placeholders are filled in before they are run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IOLogger;
using SchoolAttendance.Properties;
namespace SchoolAttendance
{
    public class Queries
    {
        /// <summary>
        /// {0} takes the table name.
        /// </summary>
        static string genericQuery = "select * from {0}";
        /// <summary>
        /// This string is built once during static initialization from the value
        /// CampusInfo.CampusIdDecrypted has at that moment. A later change to that value does not
        /// update it.
        /// </summary>
        public static string GenericWhereCondition = " where CampusId=" + CampusInfo.CampusIdDecrypted;
        /// <summary>
        /// Gender is the only entry without the campus condition, because the flag defaults to
        /// false. The three gate attendance tables StaffGateAtt, StudentGateAtt and TeacherGateAtt
        /// are the only ones with isNeedtoDelete false.
        /// </summary>
        public static List<QueriesObject> QueriesList = new List<QueriesObject>()
        {
            new QueriesObject(){Query = genericQuery,TableSchema="Class", TableName="ClassBatchInfo",isNeedtoDelete=true,isCampusConditionApplied=true},
              new QueriesObject(){Query = genericQuery,TableSchema="General", TableName="Gender",isNeedtoDelete=true },
            new QueriesObject(){Query = genericQuery,TableSchema="Student", TableName="Parent",isNeedtoDelete=true,isCampusConditionApplied=true},
            new QueriesObject(){Query = genericQuery,TableSchema="Student",TableName="Parent_Student",isNeedtoDelete=true,isCampusConditionApplied=true },
            new QueriesObject(){Query = genericQuery,TableSchema="Attendance",TableName="StaffGateAtt",isNeedtoDelete=false,isCampusConditionApplied=true},
            new QueriesObject(){Query = genericQuery,TableSchema="[School.Campus]", TableName="Staff",isNeedtoDelete=true,isCampusConditionApplied=true },
            new QueriesObject(){Query = genericQuery,TableSchema="Student", TableName="Student",isNeedtoDelete=true,isCampusConditionApplied=true },
            new QueriesObject(){Query = genericQuery,TableSchema="Attendance",TableName="StudentGateAtt",isNeedtoDelete=false,isCampusConditionApplied=true},
            new QueriesObject(){Query = genericQuery,TableSchema="Student",TableName="StudentGroup",isNeedtoDelete=true,isCampusConditionApplied=true},
            new QueriesObject(){Query = genericQuery,TableSchema="Student",TableName="StudentGroupRelation",isNeedtoDelete=true,isCampusConditionApplied=true },
             new QueriesObject(){Query = genericQuery,TableSchema="Attendance", TableName="TeacherGateAtt" ,isNeedtoDelete=false ,isCampusConditionApplied =true},
                 new QueriesObject(){Query = genericQuery,TableSchema="[School.Campus]", TableName="Teachers",isNeedtoDelete=true  ,isCampusConditionApplied =true},
                 new QueriesObject(){Query = genericQuery,TableSchema="Class", TableName="ClassTime",isNeedtoDelete=true ,isCampusConditionApplied =true},
                 new QueriesObject(){Query = genericQuery,TableSchema="Attendance", TableName="GateBlockAttendance",isNeedtoDelete=true ,isCampusConditionApplied =true}
        };


        public static string getAttendanceDetail = @"IF EXISTS ( SELECT " + (int)AttendanceType.Student + @" FROM student where studentCode = @Code )
                                                        select " + (int)AttendanceType.Student + @" as Type,StudentId as Id,Picture,Name,(select name from gender where Id = GenderId) as Gender,StudentNo as No from student where studentCode = @Code
                                                     else if Exists (select " + (int)AttendanceType.Teacher + @" from teachers  where TeacherCode = @Code )
                                                        select " + (int)AttendanceType.Teacher + @" as Type,TeacherId as Id,Picture,Name,(select name from gender where Id = GenderId) as Gender,TeacherNo as No from teachers where TeacherCode = @Code 
                                                    else if Exists (select " + (int)AttendanceType.Staff + @" from staff  where StaffCode = @Code )	
                                                         select " + (int)AttendanceType.Staff + @" as Type,StaffId as Id,Picture,Name,(select name from gender where Id = GenderId) as Gender,StaffNo as No from staff where StaffCode = @Code 
                                                    else 
                                                         select 0 as Type";
        /// <summary>
        /// {0} is the type id and {1} the person id. Only blocks not marked deleted are returned.
        /// </summary>
        public static string getStudentBlock = "select * from [GateBlockAttendance] where TypeId={0} and PersonID ={1} and isdeleted = 0";
        /// <summary>
        /// Returns at most ten backup rows, oldest DateTime first.
        /// </summary>
        public static string SelectAttendanceBackup = "select top(10)* from [AttendanceBackup] order by [DateTime]";
        /// <summary>
        /// {0} is the table, {1} the id column, {2} the id value and {3} the date. It returns the
        /// number of rows for that person on that date and the latest DateTime among them.
        /// </summary>
        public static string AttendanceCount = "Select count(*)as count,(select top(1)DateTime from {0} where {1}='{2}' and convert(date,DateTime) = '{3}' order by Datetime desc) as Time from [{0}] where {1}='{2}' and convert(date,DateTime) = '{3}'";
        /// <summary>
        /// {0} is the student id. The group is taken from a non-deleted relation whose group has
        /// isclassname = 1, and its non-deleted class times are returned.
        /// </summary>
        public static string getClassTime = "select StartTime,Endtime from classtime where isdeleted = 0 and GroupId = (select top(1)sgr.studentGroupID from studentGroupRelation sgr left join StudentGroup sg on sgr.StudentGroupID = sg.StudentGroupID where sgr.studentID = {0} and sgr.isdeleted = 0 and sg.isclassname = 1)";

        // Misc.
        public static string DeleteAttendanceBackup = "delete [AttendanceBackup] where Id in ({0})";
        /// <summary>
        /// {0}, {1} and {4} go in unquoted as numbers. The other placeholders go inside quotes as
        /// strings.
        /// </summary>
        public static string insertAttendanceBackup = "insert into AttendanceBackup (PersonId,CampusId,DateTime,ComputerName,PersonType,InOut,LateFlag,Comments) values({0},{1},'{2}','{3}',{4},'{5}','{6}','{7}')";
        /// <summary>
        /// {0} is the attendance table, {1} its person id column and {2} the id value. Comments is
        /// always written as 'Software'.
        /// </summary>
        public static string localAttendance = "Insert into {0} ({1},CampusID,DateTime,LateFlag,ComputerName,InOut,Comments) values({2},'{3}','{4}','{5}','{6}','{7}','Software')";
    }
    /// <summary>
    /// Describes one table entry in QueriesList. The entries shown set Query, TableSchema,
    /// TableName and the two flags.
    /// </summary>
    public class QueriesObject
    {
        public string Query { get; set; }
        public string TableSchema { get; set; }
        public string TableName { get; set; }
        public Dictionary<string, object> defaultParameters { get; set; }
        public string[] RemoveColumns { get; set; }
        public bool isNeedtoDelete { get; set; }
        public bool isCampusConditionApplied { get; set; }


    }
}
