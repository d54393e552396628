/*
 * Starts the desktop attendance program. A named mutex stops a second copy from running. It then
 * tries to restore a saved campus from values protected for the current user. If the saved campus
 * checks out, the attendance form opens; otherwise the login form opens.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;
using IOLogger;

namespace SchoolAttendance
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool isCampusVerified = false;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool createdNew;
            // The mutex is requested already owned. createdNew is false when another process
            // already holds the name "Application", and then the program shows a message and
            // exits.
            Mutex mutex = new Mutex(true, "Application", out createdNew);

            if (!createdNew)
            {
                MessageBox.Show("Another instance is already running.", SQLWork.version);
                return;
            }
            try
            {
                string decryptedCampusId = "";
                // Restoring is tried only when at least one of the three encrypted values is
                // non-empty. If all three are empty, isCampusVerified stays false and login runs.
                if (CampusInfo.SchoolNameEncrypted != string.Empty || CampusInfo.CampusNameEncrypted != string.Empty || CampusInfo.CampusIdEncrypted != string.Empty)
                {
                    int attendanceCampusId = 0;

                    //Fetching Campus Setting and storing it in variable
                    CampusInfo.isWholecampusTimeDecrypted = Boolean.Parse(CampusInfo.Unprotect(CampusInfo.isWholecampusTimeEncrypted, null, DataProtectionScope.CurrentUser));
                    CampusInfo.CampusNameDecrypted = CampusInfo.Unprotect(CampusInfo.CampusNameEncrypted, null, DataProtectionScope.CurrentUser);
                    CampusInfo.SchoolNameDecrypted = CampusInfo.Unprotect(CampusInfo.SchoolNameEncrypted, null, DataProtectionScope.CurrentUser);
                    CampusInfo.CampusEndTimeDecrypted = TimeSpan.Parse(CampusInfo.Unprotect(CampusInfo.CampusEndTimeEncrypted, null, DataProtectionScope.CurrentUser));
                    CampusInfo.CampusStartTimeDecrypted = TimeSpan.Parse(CampusInfo.Unprotect(CampusInfo.CampusStartTimeEncrypted, null, DataProtectionScope.CurrentUser));
                    decryptedCampusId = CampusInfo.Unprotect(CampusInfo.CampusIdEncrypted, null, DataProtectionScope.CurrentUser);

                    //Splitting Campus Id to get schoolId and campusId and storing it in variable
                    string[] splittedCampus = decryptedCampusId.Split(new string[] { "$%$" }, StringSplitOptions.None);
                    if (splittedCampus.Length == 3)
                    {

                        // If either name is shorter than two characters, Substring throws. The
                        // catch below handles that, and the login form opens.
                        if (CampusInfo.SchoolNameDecrypted.Substring(0, 2) == splittedCampus[0] && int.TryParse(splittedCampus[1], out attendanceCampusId) && CampusInfo.CampusNameDecrypted.Substring(0, 2) == splittedCampus[2])
                        {
                            CampusInfo.CampusIdDecrypted = attendanceCampusId;
                            isCampusVerified = true;
                        }
                    }




                }
            }
            catch (Exception ex)
            {
                // Any failure in decryption or parsing is logged, the stored CampusId setting is
                // emptied and verification stays false.
                LogFile.LogGeneralException(ex.ToString(), "", "E:\\Pro\\NewSchoolwareClone\\SchoolWare_Software\\SchoolAttendance\\Program.cs", 63, "Main");
                Properties.Settings.Default.CampusId = "";
            }
            // Only a campus that passed every check skips the login form.
            if (isCampusVerified)
                Application.Run(new frmSchoolAttendance(false));
            else
            {
                Application.Run(new LoginForm());
            }
            // Keeps the mutex alive until the program ends, so no second instance starts.
            GC.KeepAlive(mutex);
        }
    }
}
