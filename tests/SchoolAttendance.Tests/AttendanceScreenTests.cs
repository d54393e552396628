/*
 * xUnit tests that drive frmSchoolAttendance.MarkAttendance inside Ui.Run and then read the local
 * tables through Ui.Local. Every test in the class shares one Campus7Fixture and the same
 * database. Each test therefore first deletes the gate rows it will check, so earlier tests or
 * runs cannot change the In or Out it expects.
 */
using System;
using System.Linq;
using Xunit;

namespace SchoolAttendance.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the fixture and never run in parallel with each other,
    /// which these need because they change shared tables and the static CampusInfo fields.
    /// </summary>
    [Collection("Campus 7")]
    public class AttendanceScreenTests
    {
        readonly Campus7Fixture campus;

        public AttendanceScreenTests(Campus7Fixture campus)
        {
            this.campus = campus;
        }

        [Fact]
        public void TheFirstLoadCopiesCampus7sRowsAndNotTheOtherCampuss()
        {
            Assert.Contains(SQLWork.version, campus.Title);
            // Ui.Local hands back boxed values, so this comparison only passes if StudentID comes
            // back as int rather than long.
            Assert.Equal(new object[] { 1, 2, 3 }, Ui.Local("select StudentID from Student where StudentID < 5 order by StudentID"));
            Assert.Equal(new object[] { 1 }, Ui.Local("select TeacherID from Teachers"));
            Assert.Equal(new object[] { 1 }, Ui.Local("select StaffID from Staff"));
            Assert.Equal(new object[] { 1 }, Ui.Local("select ID from ClassTime"));
            Assert.Equal(new object[] { "Male", "Female" }, Ui.Local("select Name from Gender order by Id"));
        }

        [Fact]
        public void ScansOfAStudentAlternateInAndOutWithAGateRowAndABackupRowEach()
        {
            Ui.Run(() =>
            {
                // Both deletes make the first scan of student 2 an In, whatever was scanned
                // before.
                SQLWork.ExecuteCommand("delete from StudentGateAtt where StudentID = 2");
                SQLWork.ExecuteCommand("delete from AttendanceBackup where PersonId = 2");
                frmSchoolAttendance screen = new frmSchoolAttendance(false);
                screen.MarkAttendance("S1002");
                Assert.Equal("Sara Ahmed", screen.lblName.Text);
                Assert.Equal("In", screen.lblInOut.Text);
                screen.MarkAttendance("S1002");
                Assert.Equal("Out", screen.lblInOut.Text);
                Assert.Equal(new object[] { "In", "Out" }, Ui.Local("select InOut from StudentGateAtt where StudentID = 2 order by Id"));
                Assert.Equal(new object[] { "In", "Out" }, Ui.Local("select InOut from AttendanceBackup where PersonId = 2 and PersonType = 1 order by Id"));
            });
        }

        [Fact]
        public void TheLateFlagFollowsTheClassTimeUnlessTheWholeCampusTimeIsSet()
        {
            // Student 1's class starts at the day's last second and the campus at midnight, so an
            // In is late by the campus time only.
            SQLWork.ExecuteCommand("update ClassTime set StartTime = '23:59:59' where GroupId = 1");
            CampusInfo.CampusStartTimeDecrypted = TimeSpan.Zero;
            try
            {
                Ui.Run(() =>
                {
                    foreach (bool wholeCampus in new[] { false, true })
                    {
                        CampusInfo.isWholecampusTimeDecrypted = wholeCampus;
                        SQLWork.ExecuteCommand("delete from StudentGateAtt where StudentID = 1");
                        new frmSchoolAttendance(false).MarkAttendance("S1001");
                        // The trace: with the flag false, the scan is compared with 23:59:59 and
                        // is not late; with it true, it is compared with midnight and is late, so
                        // LateFlag equals wholeCampus.
                        Assert.Equal(new object[] { wholeCampus }, Ui.Local("select LateFlag from StudentGateAtt where StudentID = 1"));
                    }
                });
            }
            finally
            {
                // Restoring both static fields keeps later tests on the fixture's own campus times
                // even when an assertion fails.
                CampusInfo.isWholecampusTimeDecrypted = false;
                CampusInfo.CampusStartTimeDecrypted = Ui.Campus7.SchoolStartTime;
            }
        }

        [Fact]
        public void AnUnknownCodeAndABlockedPersonWriteNothing()
        {
            Ui.Run(() =>
            {
                int before = Ui.Local("select count(*) from AttendanceBackup").Cast<int>().Single();
                frmSchoolAttendance screen = new frmSchoolAttendance(false);
                screen.MarkAttendance("NO-SUCH-CODE");
                Assert.Equal("Not found: NO-SUCH-CODE", screen.lblMessage.Text);
                // A code with a single quote must also come back as not found, so the lookup has
                // to cope with the quote rather than fail.
                screen.MarkAttendance("O'NEIL-7");
                Assert.Equal("Not found: O'NEIL-7", screen.lblMessage.Text);
                screen.MarkAttendance("S1003");
                Assert.Equal("Blocked: Omar Farooq", screen.lblMessage.Text);
                // The unchanged backup count covers all three scans: neither unknown codes nor the
                // blocked student add a row.
                Assert.Equal(before, Ui.Local("select count(*) from AttendanceBackup").Cast<int>().Single());
                Assert.Empty(Ui.Local("select Id from StudentGateAtt where StudentID = 3"));
            });
        }

        [Fact]
        public void TeachersAndStaffAreWrittenToTheirOwnGateTables()
        {
            Ui.Run(() =>
            {
                SQLWork.ExecuteCommand("delete from TeacherGateAtt");
                SQLWork.ExecuteCommand("delete from StaffGateAtt");
                frmSchoolAttendance screen = new frmSchoolAttendance(false);
                screen.MarkAttendance("T2001");
                Assert.Equal("Nadia Noor", screen.lblName.Text);
                screen.MarkAttendance("F3001");
                Assert.Equal("Bilal Aslam", screen.lblName.Text);
                Assert.Equal(new object[] { "In" }, Ui.Local("select InOut from TeacherGateAtt where TeacherID = 1"));
                Assert.Equal(new object[] { "In" }, Ui.Local("select InOut from StaffGateAtt where StaffID = 1"));
                // Ordered by Id descending, the staff scan comes first and the teacher scan
                // second, so staff rows carry PersonType 2 and teacher rows 3, beside students' 1
                // in the earlier test.
                Assert.Equal(new object[] { 2, 3 }, Ui.Local("select top(2) PersonType from AttendanceBackup order by Id desc"));
            });
        }
    }
}
