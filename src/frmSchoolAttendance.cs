/*
 * Records In and Out gate attendance in the local database for scanned card codes. On a campus's
 * first run, Load copies the campus's tables from the central database on a worker thread before
 * it enables the code box. Every Load then creates a ServerSynchronization and checks the server's
 * date. Pressing Enter sends the trimmed code to MarkAttendance, which looks the person up, checks
 * for a block, picks In or Out and lateness, writes the attendance and a backup row, and shows the
 * result through ShowPerson. Release and closing both raise ServerSynchronization's stop flags;
 * Release also clears the app data and returns to LoginForm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using IOLogger;

namespace SchoolAttendance
{
    public partial class frmSchoolAttendance : Form
    {
        /// <summary>
        /// Set when the campus was just chosen, so the campus's data is copied from the central
        /// database before anything else.
        /// </summary>
        bool isFirstLoad;

        public frmSchoolAttendance(bool isFirstLoad)
        {
            this.isFirstLoad = isFirstLoad;
            InitializeComponent();
            this.Text = "School Attendance " + SQLWork.version;
            lblSchool.Text = CampusInfo.SchoolNameDecrypted;
            lblCampus.Text = CampusInfo.CampusNameDecrypted;
            picLogo.Image = Properties.Resources.ixberioLogo;
        }

        private async void frmSchoolAttendance_Load(object sender, EventArgs e)
        {
            if (isFirstLoad)
            {
                // No scan can be marked while the campus's tables are still being copied.
                txtCode.Enabled = false;
                lblMessage.Text = "Loading the campus's data...";
                CampusInfo.GetLastSynchronizeId();
                // LoadCampusData touches no control, so it can run on a pool thread; the await
                // resumes on the UI thread before its message is shown.
                lblMessage.Text = await Task.Run(() => LoadCampusData());
                txtCode.Enabled = true;
            }
            new ServerSynchronization();
            if (!await CampusInfo.GetServerDateTime())
                lblMessage.Text = "Warning: the server's date is not this computer's date.";
            txtCode.Focus();
        }

        /// <summary>
        /// Copies every table of Queries.QueriesList from the central database into the local one.
        /// </summary>
        static string LoadCampusData()
        {
            // Counts both tables that could not be read and single rows that could not be
            // inserted; one unread table and two failed rows give "3 parts".
            int failed = 0;
            foreach (QueriesObject item in Queries.QueriesList)
            {
                string query = string.Format(item.Query, item.TableSchema + "." + item.TableName);
                if (item.isCampusConditionApplied)
                    query += Queries.GenericWhereCondition;
                Response<DataTable> data = SQLWork.getData(query, SQLWork.Source);
                if (data.StatusCode != 0)
                {
                    LogFile.LogGeneralException(data.ErrorMessage);
                    failed++;
                    continue;
                }
                // Old rows are removed only after a successful read, so a table that could not be
                // read keeps its previous contents.
                if (item.isNeedtoDelete)
                    SQLWork.ExecuteCommand("delete from " + item.TableName);
                foreach (DataRow row in data.Object.Rows)
                {
                    // One parameter per column, named "@" plus the column name, except the item's
                    // RemoveColumns; defaultParameters add the same extra values to every row.
                    List<SqlParameter> parameters = data.Object.Columns.Cast<DataColumn>()
                        .Where(c => item.RemoveColumns == null || !item.RemoveColumns.Contains(c.ColumnName))
                        .Select(c => new SqlParameter("@" + c.ColumnName, row[c])).ToList();
                    if (item.defaultParameters != null)
                        parameters.AddRange(item.defaultParameters.Select(p => new SqlParameter("@" + p.Key, p.Value)));
                    // Column and value lists come from the same parameters in the same order, so
                    // columns Id and Name give "insert into T (Id,Name) values (@Id,@Name)".
                    string columns = string.Join(",", parameters.Select(p => p.ParameterName.Substring(1)));
                    string values = string.Join(",", parameters.Select(p => p.ParameterName));
                    if (SQLWork.ExecuteCommand(string.Format("insert into {0} ({1}) values ({2})", item.TableName, columns, values), "", parameters).StatusCode != 0)
                        failed++;
                }
            }
            return failed == 0 ? "The campus's data is loaded." : failed + " parts of the campus's data could not be loaded.";
        }

        private void txtCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;
            MarkAttendance(txtCode.Text.Trim());
            // Cleared after every Enter, whether or not the code was found, so the next scan
            // starts in an empty box.
            txtCode.Clear();
        }

        /// <summary>
        /// Finds the person of a scanned code and records an In or Out for them.
        /// </summary>
        internal void MarkAttendance(string code)
        {
            if (code == "")
                return;
            Response<DataTable> detail = SQLWork.getData(Queries.getAttendanceDetail, "", new List<SqlParameter>() { new SqlParameter("@Code", code) });
            if (detail.StatusCode != 0)
            {
                lblMessage.Text = "The local database could not be read.";
                return;
            }
            // An unknown code must still return one row, with Type 0, because the first row is
            // read without a check.
            DataRow person = detail.Object.Rows[0];
            AttendanceType type = (AttendanceType)Convert.ToInt32(person["Type"]);
            if ((int)type == 0)
            {
                ShowPerson(null, "Not found: " + code);
                return;
            }
            if (SQLWork.getData(string.Format(Queries.getStudentBlock, (int)type, person["Id"])).Object.Rows.Count > 0)
            {
                ShowPerson(person, "Blocked: " + person["Name"]);
                return;
            }
            // Table and column names come from the type's name: Student gives StudentGateAtt and
            // StudentID.
            string table = type + "GateAtt", idColumn = type + "ID";
            DateTime now = DateTime.Now;
            DataTable count = SQLWork.getData(string.Format(Queries.AttendanceCount, table, idColumn, person["Id"], now.ToString("yyyy-MM-dd"))).Object;
            // Today's rows for the person alternate: 0 rows makes this scan an In, 1 an Out, 2 an
            // In again.
            string inOut = Convert.ToInt32(count.Rows[0]["count"]) % 2 == 0 ? "In" : "Out";

            TimeSpan start = CampusInfo.CampusStartTimeDecrypted, end = CampusInfo.CampusEndTimeDecrypted;
            // For students, unless the whole campus shares one time, the first class-time row
            // replaces the campus times; with no row, the campus times stay.
            if (type == AttendanceType.Student && !CampusInfo.isWholecampusTimeDecrypted)
            {
                Response<DataTable> classTime = SQLWork.getData(string.Format(Queries.getClassTime, person["Id"]));
                if (classTime.StatusCode == 0 && classTime.Object.Rows.Count > 0)
                {
                    start = TimeSpan.Parse(classTime.Object.Rows[0]["StartTime"].ToString());
                    end = TimeSpan.Parse(classTime.Object.Rows[0]["Endtime"].ToString());
                }
            }
            // An In after the start, or an Out before the end, counts as late: with 08:00 to
            // 14:00, an In at 08:05 and an Out at 13:30 are both late.
            bool late = inOut == "In" ? now.TimeOfDay > start : now.TimeOfDay < end;
            string time = now.ToString("yyyy-MM-dd HH:mm:ss");
            Response<int> saved = SQLWork.ExecuteCommand(string.Format(Queries.localAttendance, table, idColumn, person["Id"], CampusInfo.CampusIdDecrypted, time, late, Environment.MachineName, inOut));
            // The backup row is written only after the local one succeeds; saved holds the status
            // of the last step tried, so a failure in either step shows the save error.
            if (saved.StatusCode == 0)
                saved = SQLWork.ExecuteCommand(string.Format(Queries.insertAttendanceBackup, person["Id"], CampusInfo.CampusIdDecrypted, time, Environment.MachineName, (int)type, inOut, late, "Software"));
            ShowPerson(person, saved.StatusCode != 0 ? "The attendance could not be saved." : type + " " + inOut + " at " + now.ToString("HH:mm:ss") + (late ? ", late" : ", on time"));
            // Set after ShowPerson, which blanks these three labels.
            lblInOut.Text = inOut;
            lblTime.Text = now.ToString("HH:mm:ss");
            lblLate.Text = late ? "Late" : "On time";
        }

        private void ShowPerson(DataRow person, string message)
        {
            lblMessage.Text = message;
            lblName.Text = person == null ? "" : person["Name"].ToString();
            lblNo.Text = person == null ? "" : person["No"].ToString();
            lblGender.Text = person == null ? "" : person["Gender"].ToString();
            lblInOut.Text = lblTime.Text = lblLate.Text = "";
            // A Picture that is null, not a byte array (such as a database null) or empty leaves
            // the picture box empty.
            byte[] picture = person == null ? null : person["Picture"] as byte[];
            picPerson.Image = picture == null || picture.Length == 0 ? null : Image.FromStream(new MemoryStream(picture));
        }

        private void btnRelease_Click(object sender, EventArgs e)
        {
            ServerSynchronization.isStopMethod = true;
            ServerSynchronization.isRefreshedbyAnyone = true;
            CampusInfo.ReleaseAppData();
            this.ShowForm(new LoginForm());
        }

        private void frmSchoolAttendance_FormClosing(object sender, FormClosingEventArgs e)
        {
            ServerSynchronization.isStopMethod = true;
            ServerSynchronization.isRefreshedbyAnyone = true;
        }
    }
}
