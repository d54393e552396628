namespace SchoolAttendance
{
    partial class frmSchoolAttendance
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.lblSchool = new System.Windows.Forms.Label();
            this.lblCampus = new System.Windows.Forms.Label();
            this.btnRelease = new System.Windows.Forms.Button();
            this.lblCode = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.picPerson = new System.Windows.Forms.PictureBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblNo = new System.Windows.Forms.Label();
            this.lblGender = new System.Windows.Forms.Label();
            this.lblInOut = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            this.lblLate = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPerson)).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.Location = new System.Drawing.Point(12, 12);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(64, 64);
            this.picLogo.TabIndex = 0;
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.TabStop = false;
            // 
            // lblSchool
            // 
            this.lblSchool.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.lblSchool.Location = new System.Drawing.Point(90, 14);
            this.lblSchool.Name = "lblSchool";
            this.lblSchool.Size = new System.Drawing.Size(380, 26);
            this.lblSchool.TabIndex = 1;
            // 
            // lblCampus
            // 
            this.lblCampus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblCampus.Location = new System.Drawing.Point(90, 46);
            this.lblCampus.Name = "lblCampus";
            this.lblCampus.Size = new System.Drawing.Size(380, 24);
            this.lblCampus.TabIndex = 2;
            // 
            // btnRelease
            // 
            this.btnRelease.Location = new System.Drawing.Point(492, 12);
            this.btnRelease.Name = "btnRelease";
            this.btnRelease.Size = new System.Drawing.Size(96, 28);
            this.btnRelease.TabIndex = 3;
            this.btnRelease.Text = "Release";
            this.btnRelease.Click += new System.EventHandler(this.btnRelease_Click);
            // 
            // lblCode
            // 
            this.lblCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblCode.Location = new System.Drawing.Point(12, 100);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(90, 24);
            this.lblCode.TabIndex = 4;
            this.lblCode.Text = "Card code";
            // 
            // txtCode
            // 
            this.txtCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtCode.Location = new System.Drawing.Point(110, 97);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(478, 26);
            this.txtCode.TabIndex = 5;
            this.txtCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCode_KeyDown);
            // 
            // picPerson
            // 
            this.picPerson.Location = new System.Drawing.Point(12, 140);
            this.picPerson.Name = "picPerson";
            this.picPerson.Size = new System.Drawing.Size(150, 180);
            this.picPerson.TabIndex = 6;
            this.picPerson.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picPerson.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picPerson.TabStop = false;
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.lblName.Location = new System.Drawing.Point(180, 140);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(408, 30);
            this.lblName.TabIndex = 7;
            // 
            // lblNo
            // 
            this.lblNo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblNo.Location = new System.Drawing.Point(180, 176);
            this.lblNo.Name = "lblNo";
            this.lblNo.Size = new System.Drawing.Size(408, 26);
            this.lblNo.TabIndex = 8;
            // 
            // lblGender
            // 
            this.lblGender.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblGender.Location = new System.Drawing.Point(180, 206);
            this.lblGender.Name = "lblGender";
            this.lblGender.Size = new System.Drawing.Size(408, 26);
            this.lblGender.TabIndex = 9;
            // 
            // lblInOut
            // 
            this.lblInOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold);
            this.lblInOut.Location = new System.Drawing.Point(180, 240);
            this.lblInOut.Name = "lblInOut";
            this.lblInOut.Size = new System.Drawing.Size(120, 34);
            this.lblInOut.TabIndex = 10;
            // 
            // lblTime
            // 
            this.lblTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblTime.Location = new System.Drawing.Point(310, 246);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(120, 26);
            this.lblTime.TabIndex = 11;
            // 
            // lblLate
            // 
            this.lblLate.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblLate.Location = new System.Drawing.Point(440, 246);
            this.lblLate.Name = "lblLate";
            this.lblLate.Size = new System.Drawing.Size(148, 26);
            this.lblLate.TabIndex = 12;
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblMessage.Location = new System.Drawing.Point(12, 334);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(576, 48);
            this.lblMessage.TabIndex = 13;
            // 
            // frmSchoolAttendance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 392);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblLate);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblInOut);
            this.Controls.Add(this.lblGender);
            this.Controls.Add(this.lblNo);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.picPerson);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.lblCode);
            this.Controls.Add(this.btnRelease);
            this.Controls.Add(this.lblCampus);
            this.Controls.Add(this.lblSchool);
            this.Controls.Add(this.picLogo);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Name = "frmSchoolAttendance";
            this.Text = "School Attendance";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSchoolAttendance_FormClosing);
            this.Load += new System.EventHandler(this.frmSchoolAttendance_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPerson)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.PictureBox picLogo;
        internal System.Windows.Forms.Label lblSchool;
        internal System.Windows.Forms.Label lblCampus;
        internal System.Windows.Forms.Button btnRelease;
        internal System.Windows.Forms.Label lblCode;
        internal System.Windows.Forms.TextBox txtCode;
        internal System.Windows.Forms.PictureBox picPerson;
        internal System.Windows.Forms.Label lblName;
        internal System.Windows.Forms.Label lblNo;
        internal System.Windows.Forms.Label lblGender;
        internal System.Windows.Forms.Label lblInOut;
        internal System.Windows.Forms.Label lblTime;
        internal System.Windows.Forms.Label lblLate;
        internal System.Windows.Forms.Label lblMessage;
    }
}
