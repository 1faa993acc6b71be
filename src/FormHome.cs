/*
 * Holds the home page state and converts between driver values and its controls. SetIoutRang
 * stores the current range that GetIoutSet checks against. The dimming radio buttons are read and
 * written through two code sets, one for the tag and one for the cable. The static SetValue clamp
 * is shared with the other sub-forms, so loaded values never throw for lying outside a box's
 * range.
 */
namespace WindowsFormsApplication_AirSet
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Telerik.WinControls.UI;

    /// <summary>
    /// Home form shown in panel_home: the driver's identity, output current, dimming mode, dim-off
    /// voltages and the switches of the sub-functions. FrmMain finds several controls by Name among
    /// the direct children, so they all sit directly on the form.
    /// </summary>
    public class FormHome : Form
    {
        private Label drv_name;
        private Label lab_FwRevision;
        private Label lab_IoutRang;
        private Label lab_IoutRead;
        private NumericUpDown Iout_set;
        private NumericUpDown dim_volt_Lo;
        private NumericUpDown dim_volt_Hi;
        private RadToggleSwitch rTS_DIM_OFF_EN;
        private RadToggleSwitch rTS_CLO;
        private RadToggleSwitch rTS_OTP;
        private RadioButton rBt_Dim_1V9;
        private RadioButton rBt_Dim_1V10;
        private RadioButton rBt_Dim_PWM;
        private RadioButton rBt_Dim_TMR;
        private Label Flag_OK;

        // The driver's current range; 0 until a driver was read.
        private ushort Iout_min;
        private ushort Iout_max;

        public FormHome()
        {
            InitializeComponent();
        }

        public void SetDrvModel(string model)
        {
            drv_name.Text = model;
        }

        public void SetFwRevision(string revision)
        {
            lab_FwRevision.Text = "Firmware: " + revision;
        }

        public void SetIoutRead(ushort current)
        {
            lab_IoutRead.Text = "Current read: " + current + " mA";
        }

        public void SetIoutRang(ushort min, ushort max)
        {
            Iout_min = min;
            Iout_max = max;
            lab_IoutRang.Text = "Range: " + min + " - " + max + " mA";
        }

        /// <summary>
        /// The current to set, or 0 when it lies outside the range read from the driver.
        /// </summary>
        public ushort GetIoutSet()
        {
            // An Iout_max of 0 skips the check. With a range of 350 - 1050, a setting of 1200
            // gives 0; since Iout_set's minimum is 1, 0 is never a real setting.
            if (Iout_max > 0 && (Iout_set.Value < Iout_min || Iout_set.Value > Iout_max))
                return 0;
            return (ushort)Iout_set.Value;
        }

        public void ResetIoutSet(ushort current)
        {
            SetValue(Iout_set, current);
        }

        public void SetDimOff_L(double volt)
        {
            // The double is converted to decimal before being clamped into 0 - 4 V; a value too
            // large for decimal throws OverflowException.
            SetValue(dim_volt_Lo, (decimal)volt);
        }

        public void SetDimOff_H(double volt)
        {
            SetValue(dim_volt_Hi, (decimal)volt);
        }

        public double GetDimOff_L()
        {
            return (double)dim_volt_Lo.Value;
        }

        public double GetDimOff_H()
        {
            return (double)dim_volt_Hi.Value;
        }

        /// <summary>
        /// Tag mode codes: 9 1-9V, 10 1-10V, 12 PWM, 11 timer (sub-mode on FormTmrDim).
        /// </summary>
        public byte GetDimModeNFC()
        {
            if (rBt_Dim_1V9.Checked) return 9;
            if (rBt_Dim_PWM.Checked) return 12;
            if (rBt_Dim_TMR.Checked) return 11;
            // 1-10V is the fallback: it is checked at start-up, and any state with none of the
            // other three checked reads as 10.
            return 10;
        }

        public void SetDimModeNFC(byte mode)
        {
            if (mode == 9) rBt_Dim_1V9.Checked = true;
            if (mode == 10) rBt_Dim_1V10.Checked = true;
            if (mode == 12) rBt_Dim_PWM.Checked = true;
            // Each code is tested on its own, so a code not listed leaves the current choice
            // unchanged. The three timer sub-mode codes all select the one timer button.
            if (mode == 11 || mode == 14 || mode == 15) rBt_Dim_TMR.Checked = true;
        }

        /// <summary>
        /// Cable mode codes: 1 1-9V, 2 1-10V, 3 PWM, 4 timer.
        /// </summary>
        public int GetDimMode()
        {
            if (rBt_Dim_1V9.Checked) return 1;
            if (rBt_Dim_PWM.Checked) return 3;
            if (rBt_Dim_TMR.Checked) return 4;
            return 2;
        }

        public void SetDimMode(byte mode)
        {
            if (mode == 1) rBt_Dim_1V9.Checked = true;
            if (mode == 2) rBt_Dim_1V10.Checked = true;
            if (mode == 3) rBt_Dim_PWM.Checked = true;
            // Timer is chosen by the codes 11, 14 and 15 here as well; any other code leaves the
            // selection unchanged.
            if (mode == 11 || mode == 14 || mode == 15) rBt_Dim_TMR.Checked = true;
        }

        public void SetLampOTPEna(bool enable)
        {
            rTS_OTP.Value = enable;
        }

        public bool GetLampOTPEna()
        {
            return rTS_OTP.Value;
        }

        public void SetCLOEna(bool enable)
        {
            rTS_CLO.Value = enable;
        }

        public bool GetCLOEna()
        {
            return rTS_CLO.Value;
        }

        /// <summary>
        /// Sets a value clamped into the control's range.
        /// </summary>
        internal static void SetValue(NumericUpDown num, decimal value)
        {
            // Clamps into [Minimum, Maximum] so the setter never throws; with Minimum 1 and
            // Maximum 65535, 0 becomes 1 and 70000 becomes 65535.
            num.Value = Math.Min(num.Maximum, Math.Max(num.Minimum, value));
        }

        private static NumericUpDown NewNumeric(string name, int x, int y, decimal max, int decimals)
        {
            NumericUpDown num = new NumericUpDown();
            num.DecimalPlaces = decimals;
            // Boxes with decimal places step by 0.01 and whole-number boxes step by 1; the minimum
            // stays at the default of 0.
            num.Increment = (decimals == 0) ? 1M : 0.01M;
            num.Maximum = max;
            num.Location = new Point(x, y);
            num.Name = name;
            num.Size = new Size(90, 25);
            return num;
        }

        private Label NewLabel(string text, int x, int y)
        {
            Label lab = new Label();
            lab.AutoSize = true;
            lab.Location = new Point(x, y);
            lab.Text = text;
            // Unlike NewNumeric, this adds the label to the form itself, so callers must not add
            // it again.
            this.Controls.Add(lab);
            return lab;
        }

        /// <summary>
        /// The radio buttons all sit directly on the form and so form one group. The numerics,
        /// buttons and switches are added in one AddRange at the end, while the labels were added
        /// as they were made.
        /// </summary>
        private void InitializeComponent()
        {
            this.drv_name = NewLabel("", 20, 15);
            this.drv_name.Name = "drv_name";
            this.drv_name.Font = new Font("Segoe UI", 14F);
            this.lab_FwRevision = NewLabel("Firmware: -", 20, 50);
            this.lab_IoutRang = NewLabel("Range: -", 200, 50);
            this.lab_IoutRead = NewLabel("Current read: -", 420, 50);
            NewLabel("Output current (mA)", 20, 90);
            this.Iout_set = NewNumeric("Iout_set", 200, 88, 65535, 0);
            this.Iout_set.Minimum = 1;
            this.Iout_set.Value = 700;
            NewLabel("Dimming", 20, 130);
            this.rBt_Dim_1V9 = new RadioButton();
            this.rBt_Dim_1V10 = new RadioButton();
            this.rBt_Dim_PWM = new RadioButton();
            this.rBt_Dim_TMR = new RadioButton();
            RadioButton[] modes = { this.rBt_Dim_1V9, this.rBt_Dim_1V10, this.rBt_Dim_PWM, this.rBt_Dim_TMR };
            string[] names = { "rBt_Dim_1V9", "rBt_Dim_1V10", "rBt_Dim_PWM", "rBt_Dim_TMR" };
            string[] texts = { "1-9V", "1-10V", "PWM", "Timer" };
            for (int i = 0; i < modes.Length; i++)
            {
                modes[i].AutoSize = true;
                modes[i].Location = new Point(200 + i * 110, 128);
                modes[i].Name = names[i];
                modes[i].Text = texts[i];
            }
            this.rBt_Dim_1V10.Checked = true;
            NewLabel("Dim-off (V)", 20, 170);
            this.rTS_DIM_OFF_EN = new RadToggleSwitch();
            this.rTS_DIM_OFF_EN.Location = new Point(200, 168);
            this.rTS_DIM_OFF_EN.Name = "rTS_DIM_OFF_EN";
            this.rTS_DIM_OFF_EN.Size = new Size(50, 24);
            this.dim_volt_Lo = NewNumeric("dim_volt_Lo", 260, 168, 4M, 2);
            this.dim_volt_Hi = NewNumeric("dim_volt_Hi", 370, 168, 4.2M, 2);
            NewLabel("Constant lumen", 20, 210);
            this.rTS_CLO = new RadToggleSwitch();
            this.rTS_CLO.Location = new Point(200, 208);
            this.rTS_CLO.Name = "rTS_CLO";
            this.rTS_CLO.Size = new Size(50, 24);
            NewLabel("Thermal protection", 20, 245);
            this.rTS_OTP = new RadToggleSwitch();
            this.rTS_OTP.Location = new Point(200, 243);
            this.rTS_OTP.Name = "rTS_OTP";
            this.rTS_OTP.Size = new Size(50, 24);
            this.Flag_OK = NewLabel("OK", 700, 15);
            this.Flag_OK.Name = "Flag_OK";
            this.Flag_OK.Font = new Font("Segoe UI", 20F, FontStyle.Bold);
            this.Flag_OK.ForeColor = Color.Green;
            this.Flag_OK.Visible = false;
            //
            // FormHome
            //
            this.BackColor = Color.White;
            this.ClientSize = new Size(820, 280);
            this.Controls.AddRange(new Control[] { this.Iout_set, this.rBt_Dim_1V9, this.rBt_Dim_1V10, this.rBt_Dim_PWM, this.rBt_Dim_TMR,
                this.rTS_DIM_OFF_EN, this.dim_volt_Lo, this.dim_volt_Hi, this.rTS_CLO, this.rTS_OTP });
            this.Name = "FormHome";
        }
    }
}
