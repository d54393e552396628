using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace SchoolAttendance
{
    public class ServerSynchronization
    {
        /// <summary>
        /// Set once synchronization has been started, enables sending the attendance data
        /// </summary>
        private static bool isNeedSync = false;
        /// <summary>
        /// Used to stop the attendance and device status loops
        /// </summary>
        public static volatile bool isStopMethod = false;
        /// <summary>
        /// Stops the loop that brings the latest changes from the server
        /// </summary>
        public static bool isRefreshedbyAnyone = false;

        //Starts the background synchronization methods
        public ServerSynchronization()
        {
            // Starting again clears the stop flags that a release or a closed screen has set.
            isStopMethod = false;
            isRefreshedbyAnyone = false;
            // Must be set before the loops start, otherwise SendAttendanceData only sleeps in five
            // second steps until something else sets it.
            isNeedSync = true;
            //Send device info to server
            Task.Run(() => SendDeviceStatus());
            //Send Attendance data to server
            Task.Run(() => SendAttendanceData());
            //Get server changes from server
            Task.Run(() => ReceiveServerChanges());
        }

        /// <summary>
        /// sendAttendanceData to server 
        /// </summary>
        public static async void SendAttendanceData()
        {
            // The select text is read once, so every pass uploads whatever rows the backup table
            // holds at that moment.
            string Query = Queries.SelectAttendanceBackup;

            // The loop checks isStopMethod only between passes, so a stop request waits for the
            // current batch of uploads and the sleep that follows.
            while (!isStopMethod)
            {
                if (isNeedSync)
                {
                    try
                    {
                        //Using  for record ID that need to delete its data
                        List<long> IdsNeedtoDelete = new List<long>();
                        //gettig the attendance data that is stored in local
                        var res = SQLWork.getData(Query);

                        // A status other than 0 means the local read failed; the loop waits five
                        // seconds and tries again instead of treating it as an empty table.
                        if (res.StatusCode == 0)
                        {
                            var dt = res.Object;
                            if (dt.Rows.Count > 0)
                            {
                                long Id = 0;
                                foreach (System.Data.DataRow row in dt.Rows)
                                {  // send request to server
                                    // A failure on one row is logged and the loop moves on, so a
                                    // single bad record does not hold back the rest of the batch.
                                    try
                                    {
                                        //calling server to insert the attendacne data into server database
                                        var result = await HTTPWork.SendObject<bool>(CampusInfo.ServerAddress + "ClientService/StudentAttendanceService",
                                            new Dictionary<string, string>()
                                {
                                    {"attendance.Id",row["PersonId"].ToString()},
                                    {"attendance.CampusID",CampusInfo.CampusIdDecrypted.ToString()},
                                    {"attendance.DateTime",row["DateTime"].ToString()},
                                    {"attendance.ComputerName",row["Computername"].ToString()},
                                    {"attendance.LateFlag",row["LateFlag"].ToString()},
                                    {"attendance.InOut",row["InOut"].ToString()},
                                    {"attendance.Comments",row["Comments"].ToString()},
                                    {"Type",row["PersonType"].ToString()},
                                    {"IsSmsType","True"}
                                });

                                        // The Id is parsed only after the server call returns, so
                                        // a row whose call throws is never queued for deletion and
                                        // stays for the next pass.
                                        Id = long.Parse(row["Id"].ToString());

                                        //Ids are added if the server accepted the record
                                        if (result)
                                            IdsNeedtoDelete.Add(Id);
                                    }
                                    catch (Exception ex)
                                    {
                                        IOLogger.LogFile.LogGeneralException(Convert.ToString(ex));
                                    }
                                    // Id is reset after every row so that a value from an earlier
                                    // row is never carried over.
                                    Id = 0;
                                }
                            }

                            // Only rows the server accepted are deleted; rejected rows stay in the
                            // backup table and are sent again on a later pass.
                            if (IdsNeedtoDelete.Count > 0)
                            {
                                // comma separated list of the ids to delete
                                string Ids = String.Join(",", IdsNeedtoDelete.Select(n => n.ToString()).ToArray());
                                // The ids come from long values joined by commas, for example 3, 7
                                // and 12 become "3,7,12", which is put into the delete query as
                                // text.
                                SQLWork.ExecuteCommand(string.Format(Queries.DeleteAttendanceBackup, Ids));
                                //after sucessfull trasaction make the IDs emty
                                IdsNeedtoDelete = new List<long>();
                            }
                            //to make sleep of specific time avoind the ovrloading of the server 
                            Thread.Sleep(2000);
                        }
                        else
                            Thread.Sleep(5000);
                    }
                    catch (Exception ex)
                    {// log the exception and wait before the next try
                        // Any error in reading or deleting ends the pass; the rows that were not
                        // deleted are sent again after the five second wait.
                        IOLogger.LogFile.LogGeneralException(Convert.ToString(ex));
                        Thread.Sleep(5000);
                    }
                }
                else
                    Thread.Sleep(5000);
            }
        }


        /// <summary>
        /// Method that using for sending device infomation like ourmacadrddress and campusid to server
        /// </summary>
        public static async void SendDeviceStatus()
        {
            // Campus id and MAC address are read once, so a network change while the loop is
            // running is not reported until the next start.
            int campusId = CampusInfo.CampusIdDecrypted;
            // Takes the first interface that is up and is not loopback; when there is none, the
            // device id is null.
            string firstMacAddress = NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select(nic => nic.GetPhysicalAddress().ToString()).FirstOrDefault();
            // This loop runs until isStopMethod is set and does not depend on isNeedSync.
            while (!isStopMethod)
            {
                try
                {
                    bool result = await HTTPWork.SendObject<bool>(CampusInfo.ServerAddress + "School/DeviceRegistration",
                        new Dictionary<string, string>()
                    {
                        {"campusDeviceInfo.CampusId",campusId.ToString()},
                        {"campusDeviceInfo.DeviceId",firstMacAddress},
                    });
                    // After an accepted report the next one follows in 19 seconds; after a
                    // rejected one it follows in 1.3 seconds.
                    if (result)
                        Thread.Sleep(19 * 1000);
                    else
                        Thread.Sleep(1 * 1300);

                }
                catch (Exception ex)
                {
                    // There is no sleep after an exception, so a failure that repeats at once
                    // makes the loop retry without pause.
                    IOLogger.LogFile.LogGeneralException(Convert.ToString(ex));
                }
            }
        }
        
        
        /// <summary>
        /// Method that receives the server changes made after the last applied modification
        /// and applies them to the local database
        /// </summary>
        public static async void ReceiveServerChanges()
        {
            // This loop is stopped by isRefreshedbyAnyone, not by isStopMethod, so setting
            // isStopMethod leaves it running.
            while (!isRefreshedbyAnyone)
            {
                try
                {
                    long Id = 0;
                    // The server is asked only for changes after the stored LastModificationId, so
                    // that id marks how far the local database has caught up.
                    List<EntityChanges> res = await HTTPWork.SendObject<List<EntityChanges>>(CampusInfo.ServerAddress + "ClientService/getServerChanges",
                   new Dictionary<string, string>() { 
                        {"CampusId",CampusInfo.CampusIdDecrypted.ToString()},
                        {"LastModificationId",Properties.Settings.Default.LastModificationId.ToString()}});
                    
                    // applying change to local database
                    if (res != null)
                    {
                        // Changes are applied in the order the server sends them, and each
                        // successful one moves LastModificationId forward, up to the first that
                        // is not applied.
                        foreach (EntityChanges changes in res)
                        {
                            Response<int> result = null;
                            Dictionary<string, object> WhereCondition = null;
                            Dictionary<string, object> InsertChanges = null;

                            // Changes holds column values and Condition holds the where columns,
                            // both as JSON objects that map column name to value.
                            if (!string.IsNullOrEmpty(changes.Changes))
                                InsertChanges = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(changes.Changes);

                            if (!string.IsNullOrEmpty(changes.Condition))
                                WhereCondition = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(changes.Condition);

                            System.Configuration.CommaDelimitedStringCollection ColumnName = null;
                            System.Configuration.CommaDelimitedStringCollection Values = null;
                            string Query = "";

                            //without columns the query stays empty
                            if (changes.State == EntityState.Added)
                            {
                                // When the change has no column values, nothing is run and Id
                                // stays unchanged for this change.
                                List<System.Data.SqlClient.SqlParameter> parameters = new List<System.Data.SqlClient.SqlParameter>();
                                if (InsertChanges != null)
                                {
                                    ColumnName = new System.Configuration.CommaDelimitedStringCollection();
                                    Values = new System.Configuration.CommaDelimitedStringCollection();

                                    foreach (var kvp in InsertChanges)
                                    {
                                        // Null values and names that fail IsValidIdentifier are
                                        // left out, so that column is not written at all.
                                        if (kvp.Value != null && IsValidIdentifier(kvp.Key))
                                        {
                                            string CurrentColumnName = kvp.Key;
                                            ColumnName.Add(CurrentColumnName);
                                            // Every value goes in as a parameter named after its
                                            // column; only table and column names become part of
                                            // the query text.
                                            Values.Add(string.Format("@{0}", CurrentColumnName));
                                            parameters.Add(new System.Data.SqlClient.SqlParameter(string.Format("@{0}", CurrentColumnName), kvp.Value));
                                        }
                                    }
                                    if (ColumnName.Count > 0 && IsValidIdentifier(changes.TableName))
                                        Query = string.Format("insert into {0} ({1}) Values({2})", changes.TableName, ColumnName.ToString(), Values.ToString());
                                    // When no column or the table name passed the check, Query is
                                    // still empty here, the command fails, and LastModificationId
                                    // does not move.
                                    result = SQLWork.ExecuteCommand(Query, "", parameters);
                                    Id = changes.Id;
                                }
                            }
                            else if (changes.State == EntityState.Modified)
                            {
                                List<System.Data.SqlClient.SqlParameter> parameters = new List<System.Data.SqlClient.SqlParameter>();
                                if (InsertChanges != null)
                                {
                                    ColumnName = new System.Configuration.CommaDelimitedStringCollection();
                                    Values = new System.Configuration.CommaDelimitedStringCollection();

                                    foreach (var kvp in InsertChanges)
                                    {
                                        if (kvp.Value != null && IsValidIdentifier(kvp.Key))
                                        {
                                            string CurrentColumnName = kvp.Key;
                                            // Each pair becomes "Name=@Name", and
                                            // CommaDelimitedStringCollection joins them with
                                            // commas to form the set list.
                                            ColumnName.Add(string.Format("{0}=@{1}", CurrentColumnName, CurrentColumnName));
                                            parameters.Add(new System.Data.SqlClient.SqlParameter(string.Format("@{0}", CurrentColumnName), kvp.Value));
                                        }
                                    }
                                    // Where columns take "@Where" parameter names, apart from the
                                    // set columns, so a column may be in both lists.
                                    if (WhereCondition != null)
                                    {
                                        foreach (var kvp in WhereCondition)
                                        {
                                            if (kvp.Value != null && IsValidIdentifier(kvp.Key))
                                            {
                                                string CurrentColumnName = kvp.Key;
                                                // The where terms are joined with " and " below.
                                                Values.Add(string.Format("{0}=@Where{1}", CurrentColumnName, CurrentColumnName));
                                                parameters.Add(new System.Data.SqlClient.SqlParameter(string.Format("@Where{0}", CurrentColumnName), kvp.Value));
                                            }
                                        }
                                    }
                                    if (ColumnName.Count > 0 && IsValidIdentifier(changes.TableName))
                                        Query = string.Format("update {0} set {1} where {2}", changes.TableName, ColumnName.ToString(), string.Join(" and ", Values.Cast<string>()));
                                    result = SQLWork.ExecuteCommand(Query, "", parameters);
                                    Id = changes.Id;
                                }
                            }
                            else if (changes.State == EntityState.Deleted)
                            {
                                List<System.Data.SqlClient.SqlParameter> parameters = new List<System.Data.SqlClient.SqlParameter>();
                                if (WhereCondition != null)
                                {
                                    Values = new System.Configuration.CommaDelimitedStringCollection();
                                    foreach (var kvp in WhereCondition)
                                    {
                                        if (kvp.Value != null && IsValidIdentifier(kvp.Key))
                                        {
                                            string CurrentColumnName = kvp.Key;
                                            Values.Add(string.Format("{0}=@{1}", CurrentColumnName, CurrentColumnName));
                                            parameters.Add(new System.Data.SqlClient.SqlParameter(string.Format("@{0}", CurrentColumnName), kvp.Value));
                                        }
                                    }
                                    // A delete runs only when at least one where column is valid,
                                    // so a change without a condition never becomes a delete of
                                    // the whole table.
                                    if (Values.Count > 0 && IsValidIdentifier(changes.TableName))
                                        Query = string.Format("delete {0} where {1}", changes.TableName, string.Join(" and ", Values.Cast<string>()));
                                    result = SQLWork.ExecuteCommand(Query, "", parameters);
                                    Id = changes.Id;
                                }
                            }

                            // LastModificationId moves forward only when the command ran and
                            // changed at least one row; a change that fails or affects no rows
                            // ends the batch, so it and the changes after it are fetched again on
                            // the next pass.
                            if (result?.StatusCode == 0 && result.Object > 0)
                            {
                                Properties.Settings.Default.LastModificationId = Id;
                                // The setting is saved after every applied change, so a
                                // restart resumes after the last one that succeeded.
                                Properties.Settings.Default.Save();
                            }
                            else
                                break;

                            result = null;
                            WhereCondition = null;
                            InsertChanges = null;
                            ColumnName = null;
                            Values = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    IOLogger.LogFile.LogGeneralException(Convert.ToString(ex));
                }
                // Waits 100 seconds between pulls, including after an error.
                Thread.Sleep(100000);
            }
        }

        /// <summary>
        /// Table and column names are written into the query text, so only plain identifiers are accepted
        /// </summary>
        private static bool IsValidIdentifier(string name)
        {
            // Only letters, digits, underscore, dot and square brackets are allowed, so names such
            // as "dbo.[Student]" pass, while spaces, quotes and semicolons are rejected.
            return !string.IsNullOrEmpty(name) && System.Text.RegularExpressions.Regex.IsMatch(name, @"^[A-Za-z0-9_\.\[\]]+$");
        }
    }
}
