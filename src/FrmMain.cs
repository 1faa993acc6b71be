/*
 * Main window of a tool that reads and sets LED driver parameters, either through an NFC
 * programmer driven by the NFC object or through a USB HID cable programmer reached via CH9326DLL.
 * It hosts four borderless child forms in panel_home and restores language and mode from
 * Config.xml beside the executable at load, then rewrites that file on close. The Read, Write and
 * offline-save clicks do not talk to the hardware directly: they set in-process and stop flags and
 * start a timer at a 50 ms interval, choosing the timer by mode and V2 selection. A background
 * thread opens the HID device handle m_hHID, which SendMessage and ReceiveMessage share and which
 * SendMessage resets when the device disappears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Threading;

using CheckSum;
using NFC_FUNC;

namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        #region member variables

        /// <summary>
        /// Child forms are created in FrmMain_Load and live inside panel_home rather than as
        /// separate windows; they stay null if AirSet.Init throws during load.
        /// </summary>
        FormHome frmHome;
        FormTmrDim frmTmr;
        FormOTP frmOTP;
        FormCLO frmCLO;

        /// <summary>
        /// True while InitSelDev is retrying the device open; SendMessage checks it so a failed
        /// send does not start a second opener thread alongside a running one.
        /// </summary>
        bool m_bInit;

        byte bStatus_Connect_In_Process;

        /// <summary>
        /// Set to 1 by bt_Read_Click and bt_Write_Click in cable mode when they start tmr_usb_Read
        /// or tmr_usb_Write.
        /// </summary>
        byte bStatus_USB_Read_In_Process;
        byte bStatus_USB_Write_In_Process;

        /// <summary>
        /// Nonzero means an NFC read was started; bt_Read_Click and bt_Stop_Click test it with
        /// "&gt; 0" to decide whether to request a stop.
        /// </summary>
        byte bStatus_NFC_Read_In_Process;
        /// <summary>
        /// Stop request for the running NFC read; cleared when a read starts and set by
        /// bt_Stop_Click or a repeated read request.
        /// </summary>
        bool bInform_NFC_Read_Stop;
        /// <summary>
        /// Write-side pair of the read flags above; the offline profile save also uses these two,
        /// so bt_Stop_Click's write branch sets the stop request for it as well.
        /// </summary>
        byte bStatus_NFC_Write_In_Process;
        bool bInform_NFC_Write_Stop;

        byte write_ok_times;
        bool Iset_out_of_range;
        bool write_operation;
        byte clo_blocks_ok; // Gen.V2 read: how many of blocks 48 and 56 this pass parsed
        /// <summary>
        /// True when bt_Read_Click was given a real sender, such as a toolbar click; false when it
        /// was called with a null sender, which also clears verify_fail.
        /// </summary>
        bool read_by_btn;
        bool verify_fail;

        byte usb_read_res;
        byte usb_set_res;

        string str_cfg_mode;

        ushort TsSlewRate;
        byte TmrLoop;

        const ushort usb_set_read_dly_ms = 100;  // delay 100 ms, it's good for cable mode 
        const ushort nfc_v2_set_read_dly_ms = 200;  // delay 200 ms, it's good for v2 mode

        CRC CrcCheck = new CRC();
        NFC AirSet = new NFC();

        /// <summary>
        /// A handle value of -1 marks "no device open"; every HID method compares against new
        /// IntPtr(-1) and reopening starts from this value.
        /// </summary>
        nint m_hHID = new IntPtr(-1);
        byte[] temp = new byte[32];

        byte read_retry_times = 3;

        /// <summary>
        /// Filled from the OfflineCfg dialog when an offline save is confirmed; wr_block_str and
        /// wr_block_end are not assigned in this code.
        /// </summary>
        string profile_name;
        byte wr_block_str;
        byte wr_block_end;

        #endregion

        #region designer controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label_STATUS;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Timer tmr_nfc_Write;
        private System.Windows.Forms.Timer tmr_nfc_Read;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.Timer tmr_Connect;
        private System.Windows.Forms.Label lab_status;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Panel panel_home;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tBtn_nfc;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tBtn_Load;
        private System.Windows.Forms.ToolStripButton tBtn_Save;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tBtn_Read;
        private System.Windows.Forms.ToolStripButton tBtn_Write;
        private System.Windows.Forms.ToolStripButton tBtn_Stop;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton tBtn_TMR;
        private System.Windows.Forms.ToolStripButton tBtn_CLO;
        private System.Windows.Forms.ToolStripButton tBtn_OTP;
        private System.Windows.Forms.ToolStripButton tBtn_RCD;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button bt_Lang_Swt;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.Label lab_TotalSetNum;
        private System.Windows.Forms.Timer tmr_usb_Read;
        private System.Windows.Forms.Timer tmr_usb_Write;
        private System.Windows.Forms.PictureBox pictureBox_frmHelp;
        private System.Windows.Forms.ToolStripButton tBtn_wire;
        private System.Windows.Forms.Timer tmr_nfc_v2_read;
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.Timer tmr_nfc_v2_write;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tBn_OffLine_Save;
        private System.Windows.Forms.Timer tmr_nfc_v2_offline_save;

        #endregion

        #region global const values

        string str_Connect = "Connecting NFC programmer, please wait ...";
        string str_Connect_cbl = "Connecting Cable programmer, please wait ...";

        string str_Search = "Searching LED driver ......";
        string str_WriteInProgress = "LED driver is found, please wait, do not remove programmer";

        string str_Wait = "NFC programmer is ready for operation now";
        string str_Err1 = "Error, software is closing ...";
        string str_Err2 = "Error, driver data file is lost";
        string str_Err3 = "Error, No Programmer detected";
        string str_Err4 = "Error, No LED driver detected";
        string str_Err5 = "Error, communcation fails, please try to read/set LED driver again";

        string str_IsetOutRange = "Set current value is out of range, please re-input";

        string str_Hours = "Hours";
        string str_Prg_Rev = "Cable Programmer Version ";

        string str_Reading = "Reading LED driver parameters ...";
        string str_Sync = "Sync Profile Data to LED driver ...";
        string str_Sync_End = "Sync Profile OK";

        string str_Read_End_OK = "Read LED driver parameters OK";

        string str_Writing = "Seting LED driver parameters ...";
        string str_Write_End_OK = "Parameters set up and verify OK";
        string str_Write_Fail = "Parameters set up FAIL";
        string str_Write_Abort = "No need to update again";
        string str_Write_OK_Times = " driver(s) are set ok";

        string str_Wait_Reset = "Wait for CPU reset";

        string str_NTC_read_ok = "NTC parameters read OK";
        string str_NTC_read_fail = "NTC parameters read FAIL, this driver may NOT support NTC Func.";
        string str_NTC_set_ok = "NTC parameters set OK";
        string str_NTC_set_fail = "NTC parameters set FAIL, this driver may NOT support NTC Func.";
        #endregion

        #region common view parameters

        /// <summary>
        /// True selects the NFC programmer and false the cable programmer; it is saved as "nfc" or
        /// "cable". airset_v2_selected only matters in NFC mode, where it picks the V2 timers over
        /// the older ones.
        /// </summary>
        bool airset_mode_selected = true;
        bool airset_v2_selected = true;

        ushort[] TsDimLev = new ushort[6];
        double[] TsDimTim = new double[6];

        decimal[] CLO_DimLev = new decimal[14];
        ushort[] CLO_DimTim = new ushort[14];
        #endregion


        public FrmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If AirSet.Init throws, the status shows str_Err1 and loading stops, so no child forms
        /// are created, the HID opener thread is not started and Config.xml is not read.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            try
            {
                AirSet.Init();
            }
            catch
            {
                label_STATUS.Text = str_Err1;
                return;
            }

            // TopLevel must be false before a Form can be added to another control's Controls
            // collection; WinForms rejects a top-level form there.
            frmHome = new FormHome();
            frmHome.TopLevel = false;
            frmTmr = new FormTmrDim();
            frmTmr.TopLevel = false;
            frmCLO = new FormCLO();
            frmCLO.TopLevel = false;
            frmOTP = new FormOTP();
            frmOTP.TopLevel = false;

            panel_home.Controls.Clear();
            panel_home.Controls.Add(frmHome);
            panel_home.Controls.Add(frmTmr);
            panel_home.Controls.Add(frmCLO);
            panel_home.Controls.Add(frmOTP);

            // Every hosted form loses its border and fills the panel; the three sub-function forms
            // are then re-docked to the bottom, so only frmHome fills the remaining space.
            foreach (Form frm in panel_home.Controls)
            {
                frm.FormBorderStyle = FormBorderStyle.None;
                frm.Dock = DockStyle.Fill;
            }

            frmCLO.Dock = DockStyle.Bottom;
            frmTmr.Dock = DockStyle.Bottom;
            frmOTP.Dock = DockStyle.Bottom;

            // Only the home form is shown here; the other three stay hidden until
            // bt_Sub_Func_Click makes one visible.
            frmHome.Show();

            Guid guid;
            guid = Guid.NewGuid();
            CH9326DLL.CH9326GetHidGuid(ref guid);

            // InitSelDev loops until the USB device opens, so it runs off the UI thread;
            // IsBackground keeps this thread from holding the process open when the window closes.
            Thread CHipThread = new Thread(InitSelDev);
            CHipThread.IsBackground = true;
            CHipThread.Start();

            // A missing or invalid file is swallowed by the empty catch; the finally block still
            // runs on the empty document, where the indexer on an empty node list yields null, so
            // lang and mode keep their defaults.
            XmlDocument config_xmldoc = new XmlDocument();
            config_xmldoc.XmlResolver = null;
            try
            {
                config_xmldoc.Load(AppDomain.CurrentDomain.BaseDirectory + "Config.xml");
            }
            catch
            { }
            finally
            {
                XmlNode xn = null;

                xn = config_xmldoc.GetElementsByTagName("lang")[0];
                if (xn != null)
                {
                    // Any stored value other than "ENG", including "CHS" written at close, toggles
                    // the language once through language_switch.
                    if (xn.InnerXml != "ENG")
                        language_switch(null, null);
                }

                xn = config_xmldoc.GetElementsByTagName("mode")[0];
                if (xn != null)
                {
                    // Kept for bt_Set_Mode_Changed, which is called with null arguments once the
                    // status label has been cleared.
                    str_cfg_mode = xn.InnerXml;

                }
            }

            label_STATUS.Text = "";

            bt_Set_Mode_Changed(null, null);

        }

        /// <summary>
        /// The NFC field is turned off and the NFC object exited in separate try blocks, so a
        /// failure in one does not skip the other; the HID read thread is stopped before the device
        /// handle is closed. Config.xml is then rebuilt from scratch as config/cfg/lang and
        /// config/cfg/mode, replacing any other content the file had.
        /// </summary>
        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                AirSet.FieldOff();
            }
            catch
            { }

            try
            {
                AirSet.Exit();
            }
            catch
            { }

            CH9326DLL.CH9326StopThread(m_hHID);
            CH9326DLL.CH9326CloseDevice(m_hHID);

            XmlDocument config_xmldoc = new XmlDocument();
            XmlElement config_root = config_xmldoc.CreateElement("config");
            config_xmldoc.AppendChild(config_root);

            XmlElement config_cfg = config_xmldoc.CreateElement("cfg");
            config_root.AppendChild(config_cfg);

            XmlElement config_lang = config_xmldoc.CreateElement("lang");
            XmlElement config_mode = config_xmldoc.CreateElement("mode");
            config_cfg.AppendChild(config_lang);
            config_cfg.AppendChild(config_mode);

            // Button text "EN" is stored as "CHS" and any other text as "ENG"; at the next load
            // any value other than "ENG" triggers one language switch.
            if (bt_Lang_Swt.Text == "EN")
                config_lang.InnerText = "CHS";
            else
                config_lang.InnerText = "ENG";

            if (airset_mode_selected == true)
                config_mode.InnerText = "nfc";
            else
                config_mode.InnerText = "cable";

            try
            {
                config_xmldoc.Save(AppDomain.CurrentDomain.BaseDirectory + "Config.xml");
            }
            catch
            { }
        }


        #region offline save profile event procedure

        /// <summary>
        /// Validates the set current the same way bt_Write_Click does; if GetIoutSet throws, Iset
        /// becomes 0 and the out-of-range message appears. After the dialog returns OK, only NFC V2
        /// mode starts tmr_nfc_v2_offline_save; in any other mode nothing runs after the profile
        /// name is stored.
        /// </summary>
        private void tBn_OffLine_Save_Click(object sender, EventArgs e)
        {
            ushort Iset = 0;
            try
            {
                Iset = frmHome.GetIoutSet();
            }
            catch
            {
                Iset = 0;
            }
            finally
            {
                // Iset is a ushort, so this check rejects only 0; it is 0 both when GetIoutSet
                // returns 0 and when it throws.
                if (Iset > 0)
                {
                    Set_Ok_Flag(false);

                    OfflineCfg OfflineCfgFrm = new OfflineCfg();
                    OfflineCfgFrm.StartPosition = FormStartPosition.CenterParent;
                    if (OfflineCfgFrm.ShowDialog() == DialogResult.OK)
                    {
                        profile_name = OfflineCfgFrm.GetProfileName();

                        if ((airset_mode_selected == true) && (airset_v2_selected == true))
                        {
                            bStatus_NFC_Write_In_Process = 1;
                            bInform_NFC_Write_Stop = false;

                            tmr_nfc_v2_offline_save.Interval = 50;
                            tmr_nfc_v2_offline_save.Start();

                            tBtn_nfc.Enabled = false;
                            tBtn_wire.Enabled = false;
                            tBtn_Save.Enabled = false;
                            tBtn_Load.Enabled = false;

                            tBtn_Write.Enabled = false;
                            tBtn_Read.Enabled = false;
                        }
                    }

                }
                else
                {
                    label_STATUS.Text = str_IsetOutRange;
                }



            }
        }

        #endregion

        #region Nfc search event procedure



        /// <summary>
        /// In NFC mode a call made while a read is running becomes a stop request: it sets the stop
        /// flag and shortens both read timers to 50 ms so the next tick comes soon. Otherwise it
        /// starts the V2 or the older read timer. Cable mode has no in-progress check and always
        /// starts tmr_usb_Read.
        /// </summary>
        private void bt_Read_Click(object sender, EventArgs e)
        {
            if (airset_mode_selected == true)
            {
                if (bStatus_NFC_Read_In_Process > 0)
                {
                    bInform_NFC_Read_Stop = true;
                    tmr_nfc_v2_read.Interval = 50;
                    tmr_nfc_Read.Interval = 50;
                    return;
                }
                else
                {

                    bInform_NFC_Read_Stop = false;
                    bStatus_NFC_Read_In_Process = 1;
                    if (airset_v2_selected == true)
                    {
                        tmr_nfc_v2_read.Interval = 50;
                        tmr_nfc_v2_read.Start();
                    }
                    else
                    {
                        tmr_nfc_Read.Interval = 50;
                        tmr_nfc_Read.Start();
                    }

                    tBtn_nfc.Enabled = false;
                    tBtn_wire.Enabled = false;
                    tBtn_Save.Enabled = false;
                    tBtn_Load.Enabled = false;
                    tBtn_Write.Enabled = false;
                }

                // Reached on both the start and the stop path of the NFC branch, which returns
                // right after, so the flags set at the end of this method apply to cable mode
                // only.
                tBtn_Read.ForeColor = Color.Red;
                tBtn_Read.Enabled = false;
                tBn_OffLine_Save.Enabled = false;
                return;
            }
            else
            {
                bStatus_USB_Read_In_Process = 1;
                tmr_usb_Read.Interval = 50;
                tmr_usb_Read.Start();

                tBtn_nfc.Enabled = false;
                tBtn_wire.Enabled = false;
                tBtn_Save.Enabled = false;
                tBtn_Load.Enabled = false;
                tBtn_Write.Enabled = false;

                tBtn_Read.ForeColor = Color.Red;
                tBtn_Read.Enabled = false;
                tBn_OffLine_Save.Enabled = false;
            }

            // Only cable-mode reads get here because the NFC branch returns earlier.
            Set_Ok_Flag(false);

            // A null sender marks a call made from code rather than from the toolbar; verify_fail
            // is cleared only in that case.
            if (sender == null)
            {
                read_by_btn = false;
                verify_fail = false;
            }
            else
            {
                read_by_btn = true;
            }

        }

        /// <summary>
        /// Write disables Read, Load, Save and the mode buttons but leaves Stop enabled, so an NFC
        /// write can be asked to stop while it runs.
        /// </summary>
        private void bt_Write_Click(object sender, EventArgs e)
        {
            ushort Iset = 0;
            try
            {
                Iset = frmHome.GetIoutSet();
            }
            catch
            {
                Iset = 0;
            }
            finally
            {
                if (Iset > 0)
                {
                    Set_Ok_Flag(false);
                    if (airset_mode_selected == true)
                    {
                        bStatus_NFC_Write_In_Process = 1;
                        bInform_NFC_Write_Stop = false;

                        if (airset_v2_selected == true)
                        {
                            tmr_nfc_v2_write.Interval = 50;
                            tmr_nfc_v2_write.Start();
                        }
                        else
                        {
                            tmr_nfc_Write.Interval = 50;
                            tmr_nfc_Write.Start();
                        }

                        tBtn_nfc.Enabled = false;
                        tBtn_wire.Enabled = false;
                        tBtn_Save.Enabled = false;
                        tBtn_Load.Enabled = false;
                        tBtn_Read.Enabled = false;

                        tBtn_Write.ForeColor = Color.Red;
                        tBtn_Write.Enabled = false;
                        tBn_OffLine_Save.Enabled = false;

                    }
                    else
                    {
                        bStatus_USB_Write_In_Process = 1;
                        tmr_usb_Write.Interval = 50;
                        tmr_usb_Write.Start();

                        tBtn_nfc.Enabled = false;
                        tBtn_wire.Enabled = false;
                        tBtn_Save.Enabled = false;
                        tBtn_Load.Enabled = false;
                        tBtn_Read.Enabled = false;

                        tBtn_Write.ForeColor = Color.Red;
                        tBtn_Write.Enabled = false;
                        tBn_OffLine_Save.Enabled = false;
                    }

                }
                else
                {
                    label_STATUS.Text = str_IsetOutRange;
                }
            }
        }

        /// <summary>
        /// Only NFC operations can be stopped here; cable reads and writes have no stop path. Both
        /// the older and the V2 timer intervals are shortened because the V2 selection is not
        /// checked.
        /// </summary>
        private void bt_Stop_Click(object sender, EventArgs e)
        {
            if (airset_mode_selected == true)
            {
                if (bStatus_NFC_Write_In_Process > 0)
                {
                    bInform_NFC_Write_Stop = true;
                    tmr_nfc_Write.Interval = 50;
                    tmr_nfc_v2_write.Interval = 50;
                }

                if (bStatus_NFC_Read_In_Process > 0)
                {
                    bInform_NFC_Read_Stop = true;
                    tmr_nfc_Read.Interval = 50;
                    tmr_nfc_v2_read.Interval = 50;
                }
            }
        }
        #endregion

        #region Sub-function procedure
        /// <summary>
        /// Each of TMR, CLO and OTP toggles its own panel: clicking the visible one hides it and
        /// restores the button colour. Showing one hides the other two and resets all four button
        /// colours, including RCD, before marking the clicked button gray. An RCD click matches no
        /// branch and changes nothing. The cast throws if the sender is not a ToolStripButton.
        /// </summary>
        private void bt_Sub_Func_Click(object sender, EventArgs e)
        {
            ToolStripButton tb = (ToolStripButton)sender;
            if (tb.Name == "tBtn_TMR")
            {
                if (frmTmr.Visible == true)
                {
                    tb.BackColor = this.BackColor;
                    frmTmr.Visible = false;
                }
                else
                {
                    frmCLO.Visible = false;
                    frmOTP.Visible = false;

                    tBtn_TMR.BackColor = this.BackColor;
                    tBtn_OTP.BackColor = this.BackColor;
                    tBtn_CLO.BackColor = this.BackColor;
                    tBtn_RCD.BackColor = this.BackColor;

                    tb.BackColor = Color.Gray;

                    frmTmr.Visible = true;
                }
            }

            if (tb.Name == "tBtn_CLO")
            {
                if (frmCLO.Visible == true)
                {
                    tb.BackColor = this.BackColor;
                    frmCLO.Visible = false;

                }
                else
                {
                    frmTmr.Visible = false;
                    frmOTP.Visible = false;

                    tBtn_TMR.BackColor = this.BackColor;
                    tBtn_OTP.BackColor = this.BackColor;
                    tBtn_CLO.BackColor = this.BackColor;
                    tBtn_RCD.BackColor = this.BackColor;

                    tb.BackColor = Color.Gray;

                    frmCLO.Visible = true;

                }

            }

            if (tb.Name == "tBtn_OTP")
            {
                if (frmOTP.Visible == true)
                {
                    tb.BackColor = this.BackColor;
                    frmOTP.Visible = false;
                }
                else
                {
                    frmTmr.Visible = false;
                    frmCLO.Visible = false;

                    tBtn_TMR.BackColor = this.BackColor;
                    tBtn_OTP.BackColor = this.BackColor;
                    tBtn_CLO.BackColor = this.BackColor;
                    tBtn_RCD.BackColor = this.BackColor;

                    tb.BackColor = Color.Gray;

                    frmOTP.Visible = true;
                }
            }




        }
        #endregion

        #region USB HID functions

        /// <summary>
        /// Retries CH9326OpenDevice with vendor ID 0x1A86 and product ID 0xE010 until the returned
        /// handle is not -1, with m_bInit true during the retries. It then reads the buffer length,
        /// sets both timeouts to 3000, and starts the driver's thread-buffered reading that
        /// ReceiveMessage takes its data from.
        /// </summary>
        public void InitSelDev()
        {
            ushort length = 0;
            ushort type = 0;

            m_bInit = true;

            while (m_hHID == new IntPtr(-1))
            {
                m_hHID = CH9326DLL.CH9326OpenDevice(0x1A86, 0xE010);
            }

            m_bInit = false;

            if (m_hHID != new IntPtr(-1))
            {
                CH9326DLL.CH9326GetBufferLen(m_hHID, ref length, ref type);
                CH9326DLL.CH9326SetTimeOut(m_hHID, 3000, 3000);
                CH9326DLL.CH9326InitThreadData(m_hHID);

            }
        }

        /// <summary>
        /// Returns 0 with str_Err3 shown when no device is open, starting a new opener thread
        /// unless one is already retrying. If CH9326GetAttributes returns 0, the device is treated
        /// as gone: its handle is closed and reset to -1, so the next call starts reopening.
        /// Otherwise it creates a manual-reset event in the signalled state, issues the write,
        /// closes the event and returns 1. It sets label_STATUS, so it must run on the UI thread.
        /// </summary>
        public uint SendMessage(byte[] SendBuffer, uint SentLen)
        {
            nint Pevent;
            if (m_hHID == new IntPtr(-1))
            {
                label_STATUS.Text = str_Err3;

                if (m_bInit == false)
                {
                    Thread CHipThread = new Thread(InitSelDev);
                    CHipThread.IsBackground = true;
                    CHipThread.Start();
                }

                return 0;
            }
            ushort minBuffer = 0;
            ushort maxBuffer = 0;
            ushort VID = 0;
            if (CH9326DLL.CH9326GetAttributes(m_hHID, ref VID, ref minBuffer, ref maxBuffer) == 0)
            {
                label_STATUS.Text = str_Err3;
                CH9326DLL.CH9326CloseDevice(m_hHID);
                m_hHID = new IntPtr(-1);
                return 0;
            }
            Pevent = winapi.CreateEvent(IntPtr.Zero, true, true, "");
            CH9326DLL.CH9326WriteData(m_hHID, SendBuffer, SentLen, Pevent);
            winapi.CloseHandle(Pevent);
            return 1;
        }

        /// <summary>
        /// With no device open it returns at once and pReadLen keeps the caller's value. Otherwise
        /// pReadLen is set to the buffer's full capacity (32 for the temp buffer) and passed by
        /// reference to CH9326ReadThreadData; the caller reads the length back from pReadLen
        /// afterwards.
        /// </summary>
        public void ReceiveMessage(byte[] ReadBuffer, ref uint pReadLen)
        {
            if (m_hHID == new IntPtr(-1))
            {
                return;
            }

            pReadLen = Convert.ToUInt32(ReadBuffer.Length);
            CH9326DLL.CH9326ReadThreadData(m_hHID, ReadBuffer, ref pReadLen);
        }

        #endregion
    }
}
