namespace WindowsFormsApplication_AirSet
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class FrmMain : Form
    {
        /// <summary>
        /// NFC and cable buttons share one click handler; only the NFC button carries a Tag.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.label_STATUS = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.bt_Lang_Swt = new Button();
            this.tmr_nfc_Write = new Timer(this.components);
            this.tmr_nfc_Read = new Timer(this.components);
            this.colorDialog = new ColorDialog();
            this.tmr_Connect = new Timer(this.components);
            this.lab_status = new Label();
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.panel_home = new Panel();
            this.toolStrip1 = new ToolStrip();
            this.tBtn_nfc = new ToolStripButton();
            this.tBtn_wire = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tBtn_Load = new ToolStripButton();
            this.tBtn_Save = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.tBn_OffLine_Save = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.tBtn_Read = new ToolStripButton();
            this.tBtn_Write = new ToolStripButton();
            this.tBtn_Stop = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStrip2 = new ToolStrip();
            this.tBtn_OTP = new ToolStripButton();
            this.tBtn_CLO = new ToolStripButton();
            this.tBtn_TMR = new ToolStripButton();
            this.tBtn_RCD = new ToolStripButton();
            this.panel1 = new Panel();
            this.pictureBox1 = new PictureBox();
            this.pictureBox_frmHelp = new PictureBox();
            this.lab_TotalSetNum = new Label();
            this.tmr_usb_Read = new Timer(this.components);
            this.tmr_usb_Write = new Timer(this.components);
            this.tmr_nfc_v2_read = new Timer(this.components);
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.tmr_nfc_v2_write = new Timer(this.components);
            this.tmr_nfc_v2_offline_save = new Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_frmHelp)).BeginInit();
            this.SuspendLayout();
            //
            // label_STATUS
            //
            this.label_STATUS.AutoSize = true;
            this.label_STATUS.Font = new Font("Segoe UI Light", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label_STATUS.ForeColor = Color.Black;
            this.label_STATUS.Location = new Point(60, 615);
            this.label_STATUS.Name = "label_STATUS";
            this.label_STATUS.Size = new Size(169, 21);
            this.label_STATUS.TabIndex = 15;
            this.label_STATUS.Text = "show status or Log data";
            //
            // toolTip1
            //
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ToolTipTitle = "NFC LED Driver";
            //
            // bt_Lang_Swt
            //
            this.bt_Lang_Swt.BackColor = Color.White;
            this.bt_Lang_Swt.Cursor = Cursors.Hand;
            this.bt_Lang_Swt.FlatStyle = FlatStyle.Flat;
            this.bt_Lang_Swt.Font = new Font("Segoe UI Light", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.bt_Lang_Swt.Location = new Point(880, 23);
            this.bt_Lang_Swt.Name = "bt_Lang_Swt";
            this.bt_Lang_Swt.Size = new Size(69, 40);
            this.bt_Lang_Swt.TabIndex = 70;
            this.bt_Lang_Swt.Text = "CHS";
            this.toolTip1.SetToolTip(this.bt_Lang_Swt, "Select Language");
            this.bt_Lang_Swt.UseVisualStyleBackColor = false;
            this.bt_Lang_Swt.Click += new EventHandler(this.language_switch);
            //
            // tmr_nfc_Write
            //
            this.tmr_nfc_Write.Tick += new EventHandler(this.timer_nfc_Write_Tick);
            //
            // tmr_nfc_Read
            //
            this.tmr_nfc_Read.Tick += new EventHandler(this.timer_nfc_Read_Tick);
            //
            // tmr_Connect
            //
            this.tmr_Connect.Tick += new EventHandler(this.tmr_Connect_Tick);
            //
            // lab_status
            //
            this.lab_status.AutoSize = true;
            this.lab_status.Font = new Font("Segoe UI Light", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lab_status.Location = new Point(10, 615);
            this.lab_status.Name = "lab_status";
            this.lab_status.Size = new Size(55, 21);
            this.lab_status.TabIndex = 43;
            this.lab_status.Text = "Status:";
            //
            // panel_home
            //
            this.panel_home.Location = new Point(130, 85);
            this.panel_home.Name = "panel_home";
            this.panel_home.Size = new Size(820, 520);
            this.panel_home.TabIndex = 66;
            //
            // toolStrip1
            //
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.BackColor = Color.White;
            this.toolStrip1.Dock = DockStyle.None;
            this.toolStrip1.ImageScalingSize = new Size(60, 60);
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.tBtn_nfc, this.tBtn_wire, this.toolStripSeparator1, this.tBtn_Load, this.tBtn_Save, this.toolStripSeparator4, this.tBn_OffLine_Save, this.toolStripSeparator2, this.tBtn_Read, this.tBtn_Write, this.tBtn_Stop, this.toolStripSeparator3 });
            this.toolStrip1.Location = new Point(-8, 5);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(980, 80);
            this.toolStrip1.TabIndex = 67;
            this.toolStrip1.Text = "toolStrip1";
            //
            // tBtn_nfc
            //
            this.tBtn_nfc.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_nfc.Image = Properties.Resources.led_driver;
            this.tBtn_nfc.ImageTransparentColor = Color.Magenta;
            this.tBtn_nfc.Margin = new Padding(15, 1, 10, 2);
            this.tBtn_nfc.Name = "tBtn_nfc";
            this.tBtn_nfc.Size = new Size(64, 77);
            this.tBtn_nfc.Tag = "1";
            this.tBtn_nfc.Text = "PRG TYP";
            this.tBtn_nfc.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_nfc.ToolTipText = "NFC Programming";
            this.tBtn_nfc.Click += new EventHandler(this.bt_Set_Mode_Changed);
            //
            // tBtn_wire
            //
            this.tBtn_wire.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_wire.Image = Properties.Resources.led_driver;
            this.tBtn_wire.ImageTransparentColor = Color.Magenta;
            this.tBtn_wire.Margin = new Padding(0, 1, 5, 2);
            this.tBtn_wire.Name = "tBtn_wire";
            this.tBtn_wire.Size = new Size(64, 77);
            this.tBtn_wire.Text = "Cable";
            this.tBtn_wire.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_wire.ToolTipText = "Cable Programming";
            this.tBtn_wire.Visible = false;
            this.tBtn_wire.Click += new EventHandler(this.bt_Set_Mode_Changed);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 80);
            //
            // tBtn_Load
            //
            this.tBtn_Load.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_Load.Image = ((Image)(resources.GetObject("tBtn_Load.Image")));
            this.tBtn_Load.Margin = new Padding(5, 1, 0, 2);
            this.tBtn_Load.Name = "tBtn_Load";
            this.tBtn_Load.Size = new Size(64, 77);
            this.tBtn_Load.Text = "LOAD";
            this.tBtn_Load.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_Load.ToolTipText = "Load Profile From Disk";
            this.tBtn_Load.Click += new EventHandler(this.bt_Import_Click);
            //
            // tBtn_Save
            //
            this.tBtn_Save.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_Save.Image = ((Image)(resources.GetObject("tBtn_Save.Image")));
            this.tBtn_Save.Margin = new Padding(0, 1, 5, 2);
            this.tBtn_Save.Name = "tBtn_Save";
            this.tBtn_Save.Size = new Size(64, 77);
            this.tBtn_Save.Text = "SAVE";
            this.tBtn_Save.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_Save.ToolTipText = "Save Profile To Disk";
            this.tBtn_Save.Click += new EventHandler(this.bt_Export_Click);
            //
            // toolStripSeparator4
            //
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 80);
            //
            // tBn_OffLine_Save
            //
            this.tBn_OffLine_Save.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBn_OffLine_Save.Image = ((Image)(resources.GetObject("tBn_OffLine_Save.Image")));
            this.tBn_OffLine_Save.Margin = new Padding(5, 1, 5, 2);
            this.tBn_OffLine_Save.Name = "tBn_OffLine_Save";
            this.tBn_OffLine_Save.Size = new Size(64, 77);
            this.tBn_OffLine_Save.Text = "SYNC";
            this.tBn_OffLine_Save.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBn_OffLine_Save.ToolTipText = "Save Profile To NFC Programmer Gen.V2";
            this.tBn_OffLine_Save.Click += new EventHandler(this.tBn_OffLine_Save_Click);
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 80);
            //
            // tBtn_Read
            //
            this.tBtn_Read.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_Read.Image = ((Image)(resources.GetObject("tBtn_Read.Image")));
            this.tBtn_Read.Margin = new Padding(5, 1, 0, 2);
            this.tBtn_Read.Name = "tBtn_Read";
            this.tBtn_Read.Size = new Size(64, 77);
            this.tBtn_Read.Text = "READ";
            this.tBtn_Read.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_Read.ToolTipText = "Read Parameters From Driver";
            this.tBtn_Read.Click += new EventHandler(this.bt_Read_Click);
            //
            // tBtn_Write
            //
            this.tBtn_Write.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_Write.Image = ((Image)(resources.GetObject("tBtn_Write.Image")));
            this.tBtn_Write.Name = "tBtn_Write";
            this.tBtn_Write.Size = new Size(64, 77);
            this.tBtn_Write.Text = "WRITE";
            this.tBtn_Write.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_Write.ToolTipText = "Write Parameters To Driver";
            this.tBtn_Write.Click += new EventHandler(this.bt_Write_Click);
            //
            // tBtn_Stop
            //
            this.tBtn_Stop.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_Stop.Image = ((Image)(resources.GetObject("tBtn_Stop.Image")));
            this.tBtn_Stop.Margin = new Padding(0, 1, 5, 2);
            this.tBtn_Stop.Name = "tBtn_Stop";
            this.tBtn_Stop.Size = new Size(64, 77);
            this.tBtn_Stop.Text = "STOP";
            this.tBtn_Stop.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_Stop.Click += new EventHandler(this.bt_Stop_Click);
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 80);
            //
            // toolStrip2
            //
            this.toolStrip2.AutoSize = false;
            this.toolStrip2.BackColor = Color.White;
            this.toolStrip2.Dock = DockStyle.None;
            this.toolStrip2.ImageScalingSize = new Size(80, 80);
            this.toolStrip2.Items.AddRange(new ToolStripItem[] { this.tBtn_OTP, this.tBtn_CLO, this.tBtn_TMR, this.tBtn_RCD });
            this.toolStrip2.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStrip2.Location = new Point(0, 80);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Padding = new Padding(5, 0, 1, 0);
            this.toolStrip2.Size = new Size(128, 467);
            this.toolStrip2.TabIndex = 68;
            this.toolStrip2.Text = "toolStrip2";
            //
            // tBtn_OTP
            //
            this.tBtn_OTP.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_OTP.Image = ((Image)(resources.GetObject("tBtn_OTP.Image")));
            this.tBtn_OTP.ImageTransparentColor = Color.Magenta;
            this.tBtn_OTP.Name = "tBtn_OTP";
            this.tBtn_OTP.Size = new Size(121, 101);
            this.tBtn_OTP.Text = "Thermal Protection";
            this.tBtn_OTP.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_OTP.Click += new EventHandler(this.bt_Sub_Func_Click);
            //
            // tBtn_CLO
            //
            this.tBtn_CLO.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_CLO.Image = ((Image)(resources.GetObject("tBtn_CLO.Image")));
            this.tBtn_CLO.ImageTransparentColor = Color.Magenta;
            this.tBtn_CLO.Name = "tBtn_CLO";
            this.tBtn_CLO.Size = new Size(121, 101);
            this.tBtn_CLO.Text = "Constant Lumen";
            this.tBtn_CLO.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_CLO.Click += new EventHandler(this.bt_Sub_Func_Click);
            //
            // tBtn_TMR
            //
            this.tBtn_TMR.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_TMR.Image = ((Image)(resources.GetObject("tBtn_TMR.Image")));
            this.tBtn_TMR.ImageTransparentColor = Color.Magenta;
            this.tBtn_TMR.Name = "tBtn_TMR";
            this.tBtn_TMR.Size = new Size(121, 101);
            this.tBtn_TMR.Text = "Time Dimming";
            this.tBtn_TMR.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_TMR.Click += new EventHandler(this.bt_Sub_Func_Click);
            //
            // tBtn_RCD
            //
            this.tBtn_RCD.Enabled = false;
            this.tBtn_RCD.Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tBtn_RCD.Image = ((Image)(resources.GetObject("tBtn_RCD.Image")));
            this.tBtn_RCD.ImageTransparentColor = Color.Magenta;
            this.tBtn_RCD.Name = "tBtn_RCD";
            this.tBtn_RCD.Size = new Size(121, 101);
            this.tBtn_RCD.Text = "Historical Records";
            this.tBtn_RCD.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tBtn_RCD.ToolTipText = "Historical Records 77";
            this.tBtn_RCD.Visible = false;
            this.tBtn_RCD.Click += new EventHandler(this.bt_Sub_Func_Click);
            //
            // panel1
            //
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.pictureBox_frmHelp);
            this.panel1.Controls.Add(this.lab_TotalSetNum);
            this.panel1.Controls.Add(this.lab_status);
            this.panel1.Controls.Add(this.label_STATUS);
            this.panel1.Controls.Add(this.bt_Lang_Swt);
            this.panel1.Controls.Add(this.panel_home);
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Controls.Add(this.toolStrip2);
            this.panel1.Location = new Point(16, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(973, 645);
            this.panel1.TabIndex = 72;
            //
            // pictureBox1
            //
            this.pictureBox1.Anchor = AnchorStyles.Right;
            this.pictureBox1.BackColor = Color.White;
            this.pictureBox1.BackgroundImage = ((Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Cursor = Cursors.Hand;
            this.pictureBox1.Location = new Point(608, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(199, 63);
            this.pictureBox1.TabIndex = 69;
            this.pictureBox1.TabStop = false;
            //
            // pictureBox_frmHelp
            //
            this.pictureBox_frmHelp.BackgroundImage = ((Image)(resources.GetObject("pictureBox_frmHelp.BackgroundImage")));
            this.pictureBox_frmHelp.BackgroundImageLayout = ImageLayout.Zoom;
            this.pictureBox_frmHelp.Location = new Point(813, 16);
            this.pictureBox_frmHelp.Name = "pictureBox_frmHelp";
            this.pictureBox_frmHelp.Size = new Size(61, 63);
            this.pictureBox_frmHelp.TabIndex = 78;
            this.pictureBox_frmHelp.TabStop = false;
            this.pictureBox_frmHelp.Visible = false;
            this.pictureBox_frmHelp.Click += new EventHandler(this.bt_Help_Click);
            //
            // lab_TotalSetNum
            //
            this.lab_TotalSetNum.AutoSize = true;
            this.lab_TotalSetNum.Font = new Font("Segoe UI Light", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lab_TotalSetNum.ForeColor = Color.Black;
            this.lab_TotalSetNum.Location = new Point(782, 615);
            this.lab_TotalSetNum.Name = "lab_TotalSetNum";
            this.lab_TotalSetNum.Size = new Size(143, 21);
            this.lab_TotalSetNum.TabIndex = 77;
            this.lab_TotalSetNum.Text = "0 driver(s) are set ok";
            //
            // tmr_usb_Read
            //
            this.tmr_usb_Read.Tick += new EventHandler(this.timer_usb_Read_Tick);
            //
            // tmr_usb_Write
            //
            this.tmr_usb_Write.Tick += new EventHandler(this.timer_usb_Write_Tick);
            //
            // tmr_nfc_v2_read
            //
            this.tmr_nfc_v2_read.Tick += new EventHandler(this.tmr_nfc_v2_read_Tick);
            //
            // tmr_nfc_v2_write
            //
            this.tmr_nfc_v2_write.Tick += new EventHandler(this.tmr_nfc_v2_write_Tick);
            //
            // tmr_nfc_v2_offline_save
            //
            this.tmr_nfc_v2_offline_save.Tick += new EventHandler(this.tmr_nfc_v2_offline_save_Tick);
            //
            // FrmMain
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = Color.White;
            this.ClientSize = new Size(1008, 661);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(1200, 800);
            this.MinimumSize = new Size(1024, 700);
            this.Name = "FrmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Lormeza Programming Utility -V4.1";
            this.FormClosing += new FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Load += new EventHandler(this.FrmMain_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_frmHelp)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
