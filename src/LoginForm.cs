/*
 * Lets a user sign in to the central server and then choose the school and campus this program
 * will serve. btnLogin_Click posts the user name and password to ClientService/Login and keeps the
 * answer in schoolCampus. Binding its Schools to cmbSchool raises cmbSchool_SelectedIndexChanged,
 * which fills cmbCampus with that answer's campuses for the chosen school. btnSave_Click passes
 * the chosen campus and school name to SaveAppSetting, so a login has to succeed before anything
 * can be saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SchoolAttendance
{
    public partial class LoginForm : Form
    {
        /// <summary>
        /// Answer of the latest login; null before any login and after a failed one.
        /// </summary>
        SchoolCampusViewModel schoolCampus;

        public LoginForm()
        {
            InitializeComponent();
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            if (txtUserName.Text.Trim() == "" || txtPassword.Text == "")
            {
                lblMessage.Text = "Enter the user name and the password.";
                return;
            }
            // Disabled while the request runs, so a second click cannot send a second login.
            btnLogin.Enabled = false;
            lblMessage.Text = "Logging in...";
            schoolCampus = await HTTPWork.SendObject<SchoolCampusViewModel>(CampusInfo.ServerAddress + "ClientService/Login",
                new Dictionary<string, string>() { { "UserName", txtUserName.Text.Trim() }, { "Password", txtPassword.Text } });
            btnLogin.Enabled = true;
            if (schoolCampus == null || schoolCampus.Schools == null || schoolCampus.Schools.Count == 0)
            {
                // With the school list cleared, no school is selected, so Save refuses until a
                // login succeeds.
                cmbSchool.DataSource = null;
                lblMessage.Text = "Login failed: check the user name and the password.";
                return;
            }
            cmbSchool.DisplayMember = "Name";
            cmbSchool.DataSource = schoolCampus.Schools;
            lblMessage.Text = "Choose the school and the campus, then press Save.";
        }

        private void cmbSchool_SelectedIndexChanged(object sender, EventArgs e)
        {
            School school = cmbSchool.SelectedItem as School;
            cmbCampus.DisplayMember = "Name";
            cmbCampus.DataSource = school == null ? null : schoolCampus.Campus.Where(c => c.SchoolID == school.SchoolID).ToList();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            School school = cmbSchool.SelectedItem as School;
            Campus campus = cmbCampus.SelectedItem as Campus;
            if (school == null || campus == null)
            {
                lblMessage.Text = "Choose the school and the campus.";
                return;
            }
            this.SaveAppSetting(campus, school.Name);
        }
    }
}
