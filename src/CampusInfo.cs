/*
 * Keeps the current campus's identity and school hours in static fields, and stores them in user
 * settings as Base64 strings protected with DPAPI. On first use, the static constructor loads the
 * protected setting strings and the server address. SaveAppSetting takes a Campus, fills the plain
 * fields, protects each value with Protect, saves the settings, sets the shared query filter and
 * then opens the attendance form. Unprotect reverses Protect when given the same entropy and
 * scope. The server helpers build their URLs from ServerAddress.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SchoolAttendance
{
    public static class CampusInfo
    {
        public static string SchoolNameEncrypted = "";
        public static string CampusNameEncrypted = "";
        public static string CampusIdEncrypted = "";
        public static string CampusNameDecrypted = "";
        public static string isWholecampusTimeEncrypted = "";
        public static bool isWholecampusTimeDecrypted = false;
        public static string CampusStartTimeEncrypted;
        public static string CampusEndTimeEncrypted;
        public static TimeSpan CampusStartTimeDecrypted;
        public static TimeSpan CampusEndTimeDecrypted;
        public static string SchoolNameDecrypted = "";
        public static int CampusIdDecrypted = 0;
        public static DateTime ServerDateTime;
        public static DateTime conditionalDateTime = new DateTime();
        public static string ServerAddress="";
        /// <summary>
        /// Runs once, before any member is first used, and only copies the protected strings; the
        /// plain fields keep their defaults until SaveAppSetting or other code fills them.
        /// </summary>
        static CampusInfo()
        {
            SchoolNameEncrypted = Properties.Settings.Default.SchoolName;
            CampusNameEncrypted = Properties.Settings.Default.CampusName;
            CampusIdEncrypted = Properties.Settings.Default.CampusId;
            CampusStartTimeEncrypted = Properties.Settings.Default.StartTime;
            CampusEndTimeEncrypted = Properties.Settings.Default.EndTime;
            isWholecampusTimeEncrypted = Properties.Settings.Default.isWholeCampusTime;
            ServerAddress = ConfigurationManager.AppSettings.Get("ServerAddress");

        }
        /// <summary>
        /// Encodes the text as UTF-8, protects it with DPAPI and returns Base64 so the result fits
        /// a string setting; with CurrentUser scope, only the same Windows user can unprotect it.
        /// </summary>
        public static string Protect(
            string stringToEncrypt, 
            string optionalEntropy = null, 
            DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            return Convert.ToBase64String(
                ProtectedData.Protect(
                    Encoding.UTF8.GetBytes(stringToEncrypt),
                    optionalEntropy != null
                        ? Encoding.UTF8.GetBytes(optionalEntropy)
                        : null,
                    scope));
        }

        /// <summary>
        /// Entropy and scope must match those given to Protect; input that is not Base64, or was
        /// protected differently, throws instead of returning text.
        /// </summary>
        public static string Unprotect(
            string encryptedString,
            string optionalEntropy = null,
            DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            return Encoding.UTF8.GetString(
                ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedString),
                    optionalEntropy != null
                        ? Encoding.UTF8.GetBytes(optionalEntropy)
                        : null,
                    scope));
        }

        /// <summary>
        /// Clears only the name and id settings; the stored times and the whole-campus flag stay as
        /// they were.
        /// </summary>
        public static void ReleaseAppData() 
        {
            Properties.Settings.Default.SchoolName = "";
            Properties.Settings.Default.CampusName = "";
            Properties.Settings.Default.CampusId = "";
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Closing the new form closes the hidden one, so one visible form drives the application's
        /// lifetime; the handler is attached before Show.
        /// </summary>
        public static void ShowForm(this Form currentForm, Form SwitchForm)
        {
            currentForm.Hide();
            SwitchForm.Closed += (s, args) => currentForm.Close();
            SwitchForm.Show();
        }

        /// <summary>
        /// This method is responsible to fetch server datetime.
        /// </summary>
        public static async Task<bool> GetServerDateTime()
        {
            DateTime dateTime = await HTTPWork.SendObject<DateTime>(ServerAddress + "ClientService/GetServerDate", null);
            // Accepts the server time only if it falls on the local calendar date; otherwise
            // ServerDateTime is unchanged and false is returned, e.g. server 23:59 while the local
            // clock has passed midnight.
            if (dateTime.Date == DateTime.Now.Date)
            {
                ServerDateTime = dateTime;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Callers cannot await this method; a returned id of zero leaves the stored
        /// LastModificationId untouched.
        /// </summary>
        public static async void GetLastSynchronizeId()
        {
            long ID = await HTTPWork.SendObject<long>(ServerAddress+"ClientService/GetLastSynchronizationID",null);
            if(ID != 0)
            {
                Properties.Settings.Default.LastModificationId = ID;
                Properties.Settings.Default.Save();
            }
        }
        public static void SaveAppSetting(this Form Current, Campus campus, String SchoolName)
        {
            CampusNameDecrypted = campus.Name;
            SchoolNameDecrypted =  SchoolName;
            CampusIdDecrypted = campus.CampusID;
            CampusStartTimeDecrypted = campus.SchoolStartTime;
            CampusEndTimeDecrypted = campus.SchoolEndTime;
            isWholecampusTimeDecrypted = campus.isWholeCampusTime;

            Properties.Settings.Default.isWholeCampusTime = Protect(
                                                         isWholecampusTimeDecrypted.ToString(),
                                                          null, DataProtectionScope.CurrentUser);
            Properties.Settings.Default.SchoolName = Protect(
                                                         SchoolNameDecrypted, 
                                                          null, DataProtectionScope.CurrentUser);
            Properties.Settings.Default.CampusName = Protect(
                                                         CampusNameDecrypted,
                                                          null, DataProtectionScope.CurrentUser);
            // Both names need at least two characters or Substring throws; e.g. school
            // "Greenfield", id 7, campus "North" gives "Gr$%$7$%$No".
            string campusId = SchoolNameDecrypted.Substring(0, 2) + "$%$" + CampusIdDecrypted + "$%$" + CampusNameDecrypted.Substring(0, 2);
            Properties.Settings.Default.CampusId = Protect(campusId, null, DataProtectionScope.CurrentUser);
            // TimeSpan.ToString stores the time in constant format, e.g. "08:30:00".
            Properties.Settings.Default.StartTime = Protect(
                                                         CampusStartTimeDecrypted.ToString(), 
                                                        null, DataProtectionScope.CurrentUser);
            Properties.Settings.Default.EndTime = Protect(
                                                         CampusEndTimeDecrypted.ToString(),
                                                        null, DataProtectionScope.CurrentUser);
            Properties.Settings.Default.Save();
            // Every query that uses GenericWhereCondition is then limited to this campus, e.g. "
            // where CampusId=7".
            Queries.GenericWhereCondition = " where CampusId=" + CampusIdDecrypted;
            // The next form opens only after the settings are saved, so the stored values are
            // already in place when it starts.
            Current.ShowForm(new frmSchoolAttendance(true));
        }
    }
}
