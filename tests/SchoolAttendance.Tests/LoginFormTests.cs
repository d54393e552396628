/*
 * Drives the login form on the shared screens' thread through Ui.Run by typing into its boxes and
 * clicking its buttons, then checks the message label, the school and campus lists, and the saved
 * settings. The first test shows that a missing password is reported at once, while a wrong one is
 * reported only after the login attempt ends. The second test logs in, switches schools to see the
 * campus list refill, then saves and reads the stored settings back through CampusInfo.Unprotect.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SchoolAttendance.Tests
{
    [Collection("Campus 7")]
    public class LoginFormTests
    {
        [Fact]
        public void AnEmptyFieldAndAWrongPasswordAreReportedOnTheForm()
        {
            Ui.Run(() =>
            {
                LoginForm login = new LoginForm();
                login.Show();
                login.txtUserName.Text = "gate7";
                // Only the user name is filled in, so this message is checked right after the
                // click with no wait.
                login.btnLogin.PerformClick();
                Assert.Equal("Enter the user name and the password.", login.lblMessage.Text);
                login.txtPassword.Text = "wrong";
                login.btnLogin.PerformClick();
                // The wrong password is reported later. WaitFor pumps messages until the button is
                // enabled again, which the test takes as the end of the attempt.
                Ui.WaitFor(() => login.btnLogin.Enabled);
                Assert.StartsWith("Login failed", login.lblMessage.Text);
                Assert.Empty(login.cmbSchool.Items);
                login.Close();
            });
        }

        [Fact]
        public void TheRightPasswordListsTheSchoolsWithTheirCampusesAndSaveStoresTheChosenOne()
        {
            Ui.Run(() =>
            {
                LoginForm login = new LoginForm();
                login.Show();
                login.txtUserName.Text = "admin";
                login.txtPassword.Text = "admin123";
                login.btnLogin.PerformClick();
                // The school list fills in later, so the test waits until it has items before
                // reading it.
                Ui.WaitFor(() => login.cmbSchool.Items.Count > 0);
                Assert.Equal(new[] { "Green Valley School", "Riverside School" }, login.cmbSchool.Items.Cast<School>().Select(s => s.Name));
                // Index 1 is Riverside School, and selecting it replaces the campus list.
                login.cmbSchool.SelectedIndex = 1;
                Assert.Equal(new[] { "Main Campus" }, login.cmbCampus.Items.Cast<Campus>().Select(c => c.Name));
                login.cmbSchool.SelectedIndex = 0;
                Assert.Equal(new[] { "North Campus" }, login.cmbCampus.Items.Cast<Campus>().Select(c => c.Name));
                // Save opens the attendance screen, and Ui.Loaded waits until txtCode is enabled.
                login.btnSave.PerformClick();

                frmSchoolAttendance screen = Ui.Loaded();
                Assert.Equal("Gr$%$7$%$No", CampusInfo.Unprotect(Properties.Settings.Default.CampusId));
                Assert.Equal("08:00:00", CampusInfo.Unprotect(Properties.Settings.Default.StartTime));
                // Ui.Close stops the loops and waits for the attendance loop, so the next test
                // starts with no loop running.
                Ui.Close(screen);
            });
        }
    }
}
