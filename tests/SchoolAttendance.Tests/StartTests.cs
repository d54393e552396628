using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SchoolAttendance.Tests
{
    /// <summary>
    /// Each start runs the program's own Main in an application domain of its own, so that the
    /// settings are read afresh, as when the program is started again.
    /// </summary>
    [Collection("Campus 7")]
    public class StartTests
    {
        static string Start(CrossAppDomainDelegate then)
        {
            string exe = new Uri(typeof(frmSchoolAttendance).Assembly.CodeBase).LocalPath;
            AppDomain domain = AppDomain.CreateDomain("SchoolAttendance", null, new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(exe),
                ConfigurationFile = exe.Replace("SchoolAttendance.exe", "SchoolAttendance.Tests.dll.config")
            });
            Thread program = new Thread(() =>
            {
                try
                {
                    domain.ExecuteAssembly(exe);
                }
                catch (Exception)
                {
                }
            });
            program.SetApartmentState(ApartmentState.STA);
            program.Start();
            for (int i = 0; i < 300 && domain.GetData("screen") == null; i++)
            {
                Thread.Sleep(100);
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("screen", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name).FirstOrDefault()));
            }
            domain.DoCallBack(then);
            domain.DoCallBack(() => OnScreen(f => { foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Close(); }));
            program.Join(20000);
            string screen = (string)domain.GetData("screen");
            // The domain is left, not unloaded: Mono's unload waits for the loops that it still holds.
            // Collecting frees the mutex of the Main that has ended.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return screen;
        }

        static void OnScreen(Action<Form> action)
        {
            Form form = Application.OpenForms[0];
            form.Invoke(action, form);
        }

        static void Release()
        {
            OnScreen(f => CampusInfo.ReleaseAppData());
        }

        [Fact]
        public void TheStartOpensTheAttendanceScreenForASavedCampusAndTheLoginScreenOtherwise()
        {
            Start(Release);
            Assert.Equal("LoginForm", Start(() => OnScreen(login =>
            {
                login.SaveAppSetting(Ui.Campus7, "Green Valley School");
                frmSchoolAttendance screen = Application.OpenForms.OfType<frmSchoolAttendance>().Single();
                Ui.WaitFor(() => screen.txtCode.Enabled);
            })));
            Assert.Equal("frmSchoolAttendance", Start(() => OnScreen(screen => ((frmSchoolAttendance)screen).btnRelease.PerformClick())));
            Assert.Equal("LoginForm", Start(() => OnScreen(login =>
            {
                Properties.Settings.Default.SchoolName = "not protected";
                Properties.Settings.Default.Save();
            })));
            string log = Path.Combine(Path.GetDirectoryName(new Uri(typeof(frmSchoolAttendance).Assembly.CodeBase).LocalPath), "IOLogger.log");
            File.Delete(log);
            Assert.Equal("LoginForm", Start(Release));
            Assert.Contains("Program.cs", File.ReadAllText(log));
        }
    }
}
