using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SchoolAttendance.Tests
{
    [Collection("Campus 7")]
    public class StartTests
    {
        /// <summary>
        /// Runs the program's own Main as a new start: the settings are read again from disk, and
        /// CampusInfo loads them afresh. A timer records the screen that opens, does what the test
        /// asks on it, then closes every screen, which ends Main.
        /// </summary>
        static string Start(Action<Form> then)
        {
            string screen = null;
            Ui.Run(() =>
            {
                Properties.Settings.Default.Reload();
                typeof(CampusInfo).TypeInitializer.Invoke(null, null);
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 })
                {
                    timer.Tick += (s, e) =>
                    {
                        Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                        if (form == null)
                            return;
                        timer.Stop();
                        screen = form.GetType().Name;
                        then(form);
                        foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                            open.Close();
                    };
                    timer.Start();
                    typeof(CampusInfo).Assembly.EntryPoint.Invoke(null, null);
                }
                // Main's mutex is owned by this thread, which lives on: release it, and let the
                // collector close Main's handle, as the end of the program would.
                using (Mutex mutex = Mutex.OpenExisting("Application"))
                    mutex.ReleaseMutex();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            });
            return screen;
        }

        [Fact]
        public void TheStartOpensTheAttendanceScreenForASavedCampusAndTheLoginScreenOtherwise()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IOLogger.log");
            Start(screen => CampusInfo.ReleaseAppData());
            Assert.Equal("LoginForm", Start(login =>
            {
                Properties.Settings.Default.SchoolName = "not protected";
                Properties.Settings.Default.Save();
            }));
            File.Delete(log);
            Assert.Equal("LoginForm", Start(login => Ui.ChooseCampus7(login)));
            Assert.Contains("Program.cs", File.ReadAllText(log));
            Assert.Equal("frmSchoolAttendance", Start(screen => ((frmSchoolAttendance)screen).btnRelease.PerformClick()));
            Assert.Equal("LoginForm", Start(login => Ui.ChooseCampus7(login)));
            // The closed screens stopped the loops; the attendance loop ends after its wait.
            Thread.Sleep(6000);
        }
    }
}
