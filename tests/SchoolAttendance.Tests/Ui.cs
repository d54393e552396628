using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SchoolAttendance.Tests
{
    /// <summary>
    /// The tests run against the SQL Server and ClientService stand-ins that tests/run starts.
    /// </summary>
    static class Ui
    {
        public static readonly Campus Campus7 = new Campus { SchoolID = 1, CampusID = 7, Name = "North Campus", SchoolStartTime = new TimeSpan(8, 0, 0), SchoolEndTime = new TimeSpan(14, 0, 0) };

        /// <summary>
        /// Mono's Windows Forms posts every awaited continuation to the first thread that used a
        /// synchronization context, so all the screens of the tests live on this one thread.
        /// </summary>
        static readonly BlockingCollection<Action> actions = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action action in actions.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs the action on the screens' thread.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                actions.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Handles the screens' messages until the condition holds.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 40)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(50))
            {
                Assert.True(DateTime.Now < end, "Timed out waiting.");
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Closes the attendance screen, which stops the loops, and gives the attendance loop the
        /// time to end its current wait.
        /// </summary>
        public static void Close(Form screen)
        {
            screen.Close();
            WaitFor(() => ServerSynchronization.isStopMethod);
            Thread.Sleep(6000);
        }

        /// <summary>
        /// Chooses campus 7 from this screen as the login screen's Save does, and returns the
        /// attendance screen once its first load has ended.
        /// </summary>
        public static frmSchoolAttendance ChooseCampus7(Form current)
        {
            current.SaveAppSetting(Campus7, "Green Valley School");
            return Loaded();
        }

        /// <summary>
        /// The attendance screen that is open, once its first load has ended.
        /// </summary>
        public static frmSchoolAttendance Loaded()
        {
            frmSchoolAttendance screen = Application.OpenForms.OfType<frmSchoolAttendance>().Single();
            WaitFor(() => screen.txtCode.Enabled);
            return screen;
        }

        public static List<object> Local(string sql)
        {
            return SQLWork.getData(sql).Object.Rows.Cast<DataRow>().Select(r => r[0]).ToList();
        }

        /// <summary>
        /// What the ClientService stand-in has kept of the posts to this path.
        /// </summary>
        public static List<Dictionary<string, string>> Kept(string path)
        {
            return new JavaScriptSerializer().Deserialize<List<Dictionary<string, string>>>(new WebClient().DownloadString(CampusInfo.ServerAddress + path));
        }
    }

    /// <summary>
    /// Chooses campus 7 as the login screen's Save does: the attendance screen opens and copies the
    /// campus's data, once for the whole collection.
    /// </summary>
    public class Campus7Fixture
    {
        public string Title;

        public Campus7Fixture()
        {
            Ui.Run(() =>
            {
                frmSchoolAttendance screen = Ui.ChooseCampus7(new Form());
                Assert.Equal("The campus's data is loaded.", screen.lblMessage.Text);
                Title = screen.Text;
                Ui.Close(screen);
            });
        }
    }

    [CollectionDefinition("Campus 7")]
    public class Campus7Collection : ICollectionFixture<Campus7Fixture>
    {
    }
}
