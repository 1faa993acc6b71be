/*
 * Shows a small help dialog with a picture, a link label and a hidden video button; each link
 * handler hands a fixed web address to the system shell, and the close button also serves as the
 * Escape key's cancel button.
 */
namespace WindowsFormsApplication_AirSet
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;

    public class FormHelp : Form
    {
        private System.ComponentModel.IContainer components;
        private Button bt_frmHelp_Ok;
        private PictureBox pictureBox_frmHelp;
        private LinkLabel linkLabel_UPT;
        private Button bt_YouTubeLogo;
        private ColorDialog colorDialog;

        public FormHelp()
        {
            InitializeComponent();
        }

        private void bt_frmHelp_Ok_Click(object sender, EventArgs e)
        {
            // Escape runs this too, because InitializeComponent makes this button the form's
            // CancelButton.
            this.Close();
        }

        private void linkLabel_UPT_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Set first, so the label shows its visited colour before the browser launch.
            this.linkLabel_UPT.LinkVisited = true;
            Process.Start("http://www.vendor-site.example");
        }

        private void bt_YouTubeLogo_Click(object sender, EventArgs e)
        {
            // Only reachable if the button is made visible, since InitializeComponent hides it.
            Process.Start("https://youtu.be/demo-video");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormHelp));
            this.bt_frmHelp_Ok = new Button();
            this.linkLabel_UPT = new LinkLabel();
            this.bt_YouTubeLogo = new Button();
            this.pictureBox_frmHelp = new PictureBox();
            this.colorDialog = new ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_frmHelp)).BeginInit();
            this.SuspendLayout();
            //
            // bt_frmHelp_Ok
            //
            this.bt_frmHelp_Ok.Cursor = Cursors.Hand;
            this.bt_frmHelp_Ok.DialogResult = DialogResult.Cancel;
            this.bt_frmHelp_Ok.FlatStyle = FlatStyle.Flat;
            this.bt_frmHelp_Ok.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bt_frmHelp_Ok.Location = new System.Drawing.Point(12, 205);
            this.bt_frmHelp_Ok.Name = "bt_frmHelp_Ok";
            this.bt_frmHelp_Ok.Size = new System.Drawing.Size(221, 44);
            this.bt_frmHelp_Ok.TabIndex = 0;
            this.bt_frmHelp_Ok.Text = "Cable Programming Mode";
            this.bt_frmHelp_Ok.UseVisualStyleBackColor = true;
            this.bt_frmHelp_Ok.Click += new EventHandler(this.bt_frmHelp_Ok_Click);
            //
            // linkLabel_UPT
            //
            this.linkLabel_UPT.AutoSize = true;
            this.linkLabel_UPT.Font = new System.Drawing.Font("Calibri", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel_UPT.LinkColor = Color.Black;
            this.linkLabel_UPT.Location = new System.Drawing.Point(255, 12);
            this.linkLabel_UPT.Name = "linkLabel_UPT";
            this.linkLabel_UPT.Size = new System.Drawing.Size(223, 29);
            this.linkLabel_UPT.TabIndex = 27;
            this.linkLabel_UPT.TabStop = true;
            this.linkLabel_UPT.Text = "www.vendor-site.example";
            this.linkLabel_UPT.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_UPT_LinkClicked);
            //
            // bt_YouTubeLogo
            //
            this.bt_YouTubeLogo.BackColor = Color.White;
            this.bt_YouTubeLogo.BackgroundImage = ((Image)(resources.GetObject("bt_YouTubeLogo.BackgroundImage")));
            this.bt_YouTubeLogo.BackgroundImageLayout = ImageLayout.Stretch;
            this.bt_YouTubeLogo.Cursor = Cursors.Hand;
            this.bt_YouTubeLogo.FlatAppearance.BorderSize = 0;
            this.bt_YouTubeLogo.FlatAppearance.MouseDownBackColor = Color.White;
            this.bt_YouTubeLogo.FlatAppearance.MouseOverBackColor = Color.White;
            this.bt_YouTubeLogo.FlatStyle = FlatStyle.Flat;
            this.bt_YouTubeLogo.Location = new System.Drawing.Point(12, 171);
            this.bt_YouTubeLogo.Name = "bt_YouTubeLogo";
            this.bt_YouTubeLogo.Size = new System.Drawing.Size(33, 33);
            this.bt_YouTubeLogo.TabIndex = 33;
            this.bt_YouTubeLogo.UseVisualStyleBackColor = false;
            this.bt_YouTubeLogo.Visible = false;
            this.bt_YouTubeLogo.Click += new EventHandler(this.bt_YouTubeLogo_Click);
            //
            // pictureBox_frmHelp
            //
            this.pictureBox_frmHelp.BackgroundImage = ((Image)(resources.GetObject("pictureBox_frmHelp.BackgroundImage")));
            this.pictureBox_frmHelp.BackgroundImageLayout = ImageLayout.Zoom;
            this.pictureBox_frmHelp.Location = new System.Drawing.Point(12, 12);
            this.pictureBox_frmHelp.Name = "pictureBox_frmHelp";
            this.pictureBox_frmHelp.Size = new System.Drawing.Size(221, 175);
            this.pictureBox_frmHelp.TabIndex = 21;
            this.pictureBox_frmHelp.TabStop = false;
            //
            // FormHelp
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.bt_frmHelp_Ok;
            this.ClientSize = new System.Drawing.Size(244, 261);
            this.Controls.Add(this.bt_YouTubeLogo);
            this.Controls.Add(this.linkLabel_UPT);
            this.Controls.Add(this.pictureBox_frmHelp);
            this.Controls.Add(this.bt_frmHelp_Ok);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormHelp";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_frmHelp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
