/*
 * Exercises ServerSynchronization's background loops and CampusInfo's server date check against
 * the server at CampusInfo.ServerAddress and the local database. Each loop is started with
 * Task.Run after its flag is cleared, and the flag is set again in a finally block. That way a
 * failed assertion cannot leave a loop running into the next test. Pointing ServerAddress at a
 * port with no listener makes sends fail, and restoring it lets the pending work go through.
 * Results are read back through Ui.Local for local tables and Ui.Kept for what the server recorded
 * of posts to a path.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace SchoolAttendance.Tests
{
    [Collection("Campus 7")]
    public class ServerSynchronizationTests
    {
        /// <summary>
        /// Taking the fixture makes xUnit choose campus 7 and load its data before any test here
        /// runs. The fixture itself is not used further.
        /// </summary>
        public ServerSynchronizationTests(Campus7Fixture campus)
        {
        }

        [Fact]
        public void AcceptedBackupRowsAreSentAndDeletedWhileRefusedOnesStay()
        {
            string address = CampusInfo.ServerAddress;
            // The values 2, 7, "gate" and 1 reappear in the final assertion as the Id, campus,
            // computer name and type the server kept.
            SQLWork.ExecuteCommand(string.Format(Queries.insertAttendanceBackup, 2, 7, "2026-03-02 07:55:00", "gate", 1, "In", false, "Software"));
            try
            {
                // Nothing answers on this port, so every row is refused.
                CampusInfo.ServerAddress = "http://localhost:5081/";
                ServerSynchronization.isStopMethod = false;
                Task.Run(() => ServerSynchronization.SendAttendanceData());
                Thread.Sleep(3000);
                // After three seconds of refused sends, the row must still be in the backup table.
                Assert.NotEmpty(Ui.Local("select Id from AttendanceBackup"));
                CampusInfo.ServerAddress = address;
                // Once the real address is back, the row is sent and deleted.
                Ui.WaitFor(() => Ui.Local("select Id from AttendanceBackup").Count == 0);
            }
            finally
            {
                CampusInfo.ServerAddress = address;
                ServerSynchronization.isStopMethod = true;
                // This gives the attendance loop time to end its current wait after the flag is
                // set.
                Thread.Sleep(6000);
            }
            Assert.Contains(Ui.Kept("ClientService/StudentAttendanceService"), a => a["attendance.Id"] == "2" && a["attendance.CampusID"] == "7" && a["attendance.ComputerName"] == "gate" && a["Type"] == "1");
        }

        [Fact]
        public void TheDeviceIsReportedWithTheCampusId()
        {
            // Kept returns every post recorded for this path across all tests. Only a count above
            // this one proves this call sent something.
            int before = Ui.Kept("School/DeviceRegistration").Count;
            ServerSynchronization.isStopMethod = false;
            Task.Run(() => ServerSynchronization.SendDeviceStatus());
            try
            {
                Ui.WaitFor(() => Ui.Kept("School/DeviceRegistration").Count > before);
            }
            finally
            {
                ServerSynchronization.isStopMethod = true;
            }
            // The last entry kept is expected to be the one this call added.
            Assert.Equal("7", Ui.Kept("School/DeviceRegistration").Last()["campusDeviceInfo.CampusId"]);
        }

        [Fact]
        public void ServerChangesReachTheLocalCatalogAndMoveTheLastModificationId()
        {
            // The stand-in's changes for campus 7: 1 adds student 5, 2 renames it where StudentID
            // and CampusID match, 3 deletes parent 1 where ParentID and CampusID match, 5 finds no
            // student 6, so 6 waits behind it.
            Properties.Settings.Default.LastModificationId = 0;
            ServerSynchronization.isRefreshedbyAnyone = false;
            Task.Run(() => ServerSynchronization.ReceiveServerChanges());
            try
            {
                // The two-second pause and the repeat check show that the id stays at 3. It does
                // not move past the change that found no student.
                Ui.WaitFor(() => Properties.Settings.Default.LastModificationId == 3);
                Thread.Sleep(2000);
                Assert.Equal(3, Properties.Settings.Default.LastModificationId);
            }
            finally
            {
                ServerSynchronization.isRefreshedbyAnyone = true;
            }
            // The added student carries the name from the later rename.
            Assert.Equal(new object[] { "Zara Malik Khan" }, Ui.Local("select Name from Student where StudentID = 5"));
            Assert.Empty(Ui.Local("select ParentID from Parent where ParentID = 1"));
            Assert.Empty(Ui.Local("select Name from Student where StudentID = 4"));
        }

        [Fact]
        public async Task TheServerDateCheckPassesForTodayAndFailsWithoutAnAnswer()
        {
            string address = CampusInfo.ServerAddress;
            // A reachable server gives true, and ServerDateTime then holds the server's time,
            // which falls on the local date here.
            Assert.True(await CampusInfo.GetServerDateTime());
            Assert.Equal(DateTime.Now.Date, CampusInfo.ServerDateTime.Date);
            CampusInfo.ServerAddress = "http://localhost:5081/";
            try
            {
                // With no listener, the check reports false instead of throwing.
                Assert.False(await CampusInfo.GetServerDateTime());
            }
            finally
            {
                CampusInfo.ServerAddress = address;
            }
        }
    }
}
