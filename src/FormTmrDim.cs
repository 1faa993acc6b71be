/*
 * Edits the three time-dimming schedules, each on its own panel, and reports which one is active.
 * Radio buttons pick the sub-mode, and their CheckedChanged handler shows only that sub-mode's
 * panel. ModePanel maps a mode code to a panel, and Num adds the panel's Tag suffix to a base
 * name, so the same base names reach the matching controls in every panel. The Get and Set methods
 * copy arrays to and from those controls, clamping values on the way in.
 */
namespace WindowsFormsApplication_AirSet
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Time dimming sub-form. Sub-modes use the tag codes 11 (F), 14 (P) and 15 (M); each has its
    /// own panel of six levels (%), five times, a fade time and, for P and M, a power-on time in
    /// hours. The panels and sub-mode buttons are direct children, the values direct children of
    /// their panel, as the profile load and save look them up.
    /// </summary>
    public class FormTmrDim : Form
    {
        private RadioButton rBt_M_F;
        private RadioButton rBt_M_P;
        private RadioButton rBt_M_M;
        private Panel pl_Tmr_F;
        private Panel pl_Tmr_P;
        private Panel pl_Tmr_M;
        private ComboBox MidNight_Set;

        public FormTmrDim()
        {
            InitializeComponent();
        }

        public byte GetModeNFC()
        {
            if (rBt_M_P.Checked) return 14;
            if (rBt_M_M.Checked) return 15;
            return 11;
        }

        /// <summary>
        /// Cable and tag use the same sub-mode codes here, so the getters and setters share one
        /// path.
        /// </summary>
        public byte GetMode()
        {
            return GetModeNFC();
        }

        public void SetModeNFC(byte mode)
        {
            if (mode == 0x0B) rBt_M_F.Checked = true;
            if (mode == 0x0E) rBt_M_P.Checked = true;
            if (mode == 0x0F) rBt_M_M.Checked = true;
        }

        public void SetMode(byte mode)
        {
            SetModeNFC(mode);
        }

        public void SetConfig(byte mode, ushort[] lev, double[] tim, ushort slew)
        {
            Panel pl = ModePanel(mode);
            // An unknown code finds no panel, and the method returns with nothing written; lev
            // needs 6 entries and tim needs 5.
            if (pl == null) return;
            for (int i = 0; i < 6; i++)
            {
                FormHome.SetValue(Num(pl, "TmDim_Lev" + (i + 1)), lev[i]);
            }
            for (int i = 0; i < 5; i++)
            {
                FormHome.SetValue(Num(pl, "TmDim_Tim" + (i + 1)), (decimal)tim[i]);
            }
            FormHome.SetValue(Num(pl, "Fadetime"), slew);
        }

        public void GetConfig(byte mode, ref ushort[] lev, ref double[] tim, ref ushort slew)
        {
            Panel pl = ModePanel(mode);
            // On an unknown code the ref arguments keep whatever they held.
            if (pl == null) return;
            for (int i = 0; i < 6; i++)
            {
                lev[i] = (ushort)Num(pl, "TmDim_Lev" + (i + 1)).Value;
            }
            for (int i = 0; i < 5; i++)
            {
                tim[i] = (double)Num(pl, "TmDim_Tim" + (i + 1)).Value;
            }
            slew = (ushort)Num(pl, "Fadetime").Value;
        }

        /// <summary>
        /// True when the given schedule differs from the one on the mode's panel.
        /// </summary>
        public bool CmpConfig(byte mode, ushort[] lev, double[] tim, ushort slew)
        {
            ushort[] my_lev = new ushort[6];
            double[] my_tim = new double[6];
            ushort my_slew = 0;
            // Reads the panel through GetConfig, then compares six levels, five times and the fade
            // time, returning at the first difference.
            GetConfig(mode, ref my_lev, ref my_tim, ref my_slew);
            for (int i = 0; i < 6; i++)
            {
                if (my_lev[i] != lev[i]) return true;
            }
            for (int i = 0; i < 5; i++)
            {
                if (my_tim[i] != tim[i]) return true;
            }
            return my_slew != slew;
        }

        public void SetMidNight(byte index)
        {
            // Clamps the index to the last item, so with eight tables an index of 12 selects index
            // 7.
            MidNight_Set.SelectedIndex = Math.Min((int)index, MidNight_Set.Items.Count - 1);
        }

        public byte GetMidNight()
        {
            return (byte)MidNight_Set.SelectedIndex;
        }

        public void SetPwrOnTime(decimal hours)
        {
            FormHome.SetValue(Num(pl_Tmr_P, "PwrOnTime"), hours);
            // The one value goes to both the P and M panels; panel F has no such box.
            FormHome.SetValue(Num(pl_Tmr_M, "PwrOnTime"), hours);
        }

        /// <summary>
        /// The checked sub-mode's power-on time in half hours; 255 (none) in sub-mode F.
        /// </summary>
        public byte GetPwrOnTime()
        {
            if (rBt_M_F.Checked) return 255;
            // Hours become half hours: 7.5 h gives 15. The panel comes from the checked sub-mode,
            // which here is P or M, and both of those panels have the box.
            return (byte)(Num(ModePanel(GetModeNFC()), "PwrOnTime").Value * 2);
        }

        private Panel ModePanel(byte mode)
        {
            if (mode == 11) return pl_Tmr_F;
            if (mode == 14) return pl_Tmr_P;
            if (mode == 15) return pl_Tmr_M;
            return null;
        }

        private static NumericUpDown Num(Panel pl, string name)
        {
            // The Tag is the suffix set by NewPanel: no suffix for F, "_Pcnt" for P and "_Mid" for
            // M, so Fadetime on panel P is found as Fadetime_Pcnt.
            return (NumericUpDown)pl.Controls[name + pl.Tag];
        }

        private void rBt_M_CheckedChanged(object sender, EventArgs e)
        {
            // The panels overlap at one location, so only the checked sub-mode's panel is left
            // visible.
            pl_Tmr_F.Visible = rBt_M_F.Checked;
            pl_Tmr_P.Visible = rBt_M_P.Checked;
            pl_Tmr_M.Visible = rBt_M_M.Checked;
        }

        private static Panel NewPanel(string name, string suffix, bool power_on)
        {
            Panel pl = new Panel();
            pl.Location = new Point(10, 40);
            pl.Name = name;
            pl.Size = new Size(800, 190);
            pl.Tag = suffix;
            for (int i = 1; i <= 6; i++)
            {
                NewNumeric(pl, "Level " + i + " (%)", "TmDim_Lev" + i + suffix, (i - 1) * 130, 0, 100, 1);
                if (i < 6)
                    NewNumeric(pl, "Time " + i, "TmDim_Tim" + i + suffix, (i - 1) * 130, 60, 65535, 1);
            }
            NewNumeric(pl, "Fade time", "Fadetime" + suffix, 650, 60, 65535, 1);
            // Power-on time uses a 0.5 step, which NewNumeric turns into one decimal place, up to
            // a maximum of 127.5 h.
            if (power_on)
                NewNumeric(pl, "Power-on time (h)", "PwrOnTime" + suffix, 0, 120, 127.5M, 0.5M);
            return pl;
        }

        private static void NewNumeric(Panel pl, string caption, string name, int x, int y, decimal max, decimal step)
        {
            Label lab = new Label();
            lab.AutoSize = true;
            lab.Location = new Point(x, y);
            lab.Text = caption;
            NumericUpDown num = new NumericUpDown();
            // A step below 1 gets one decimal place so that 0.5 can be shown; whole-number steps
            // get none.
            num.DecimalPlaces = (step < 1) ? 1 : 0;
            num.Increment = step;
            num.Maximum = max;
            num.Location = new Point(x, y + 22);
            num.Name = name;
            num.Size = new Size(100, 25);
            pl.Controls.Add(lab);
            pl.Controls.Add(num);
        }

        /// <summary>
        /// The Fixed button is checked only after all three panels exist, because its
        /// CheckedChanged handler sets Visible on every panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.rBt_M_F = new RadioButton();
            this.rBt_M_P = new RadioButton();
            this.rBt_M_M = new RadioButton();
            RadioButton[] modes = { this.rBt_M_F, this.rBt_M_P, this.rBt_M_M };
            string[] names = { "rBt_M_F", "rBt_M_P", "rBt_M_M" };
            string[] texts = { "Fixed", "Power-on", "Midnight" };
            for (int i = 0; i < modes.Length; i++)
            {
                modes[i].AutoSize = true;
                modes[i].Location = new Point(10 + i * 120, 10);
                modes[i].Name = names[i];
                modes[i].Text = texts[i];
                modes[i].CheckedChanged += new EventHandler(this.rBt_M_CheckedChanged);
            }
            this.pl_Tmr_F = NewPanel("pl_Tmr_F", "", false);
            this.pl_Tmr_P = NewPanel("pl_Tmr_P", "_Pcnt", true);
            this.pl_Tmr_M = NewPanel("pl_Tmr_M", "_Mid", true);
            //
            // MidNight_Set
            //
            this.MidNight_Set = new ComboBox();
            this.MidNight_Set.DropDownStyle = ComboBoxStyle.DropDownList;
            for (int i = 1; i <= 8; i++)
            {
                this.MidNight_Set.Items.Add("Table " + i);
            }
            this.MidNight_Set.Location = new Point(130, 142);
            this.MidNight_Set.Name = "MidNight_Set";
            this.MidNight_Set.SelectedIndex = 0;
            this.pl_Tmr_M.Controls.Add(this.MidNight_Set);
            this.rBt_M_F.Checked = true;
            //
            // FormTmrDim
            //
            this.BackColor = Color.White;
            this.ClientSize = new Size(820, 240);
            this.Controls.AddRange(new Control[] { this.rBt_M_F, this.rBt_M_P, this.rBt_M_M, this.pl_Tmr_F, this.pl_Tmr_P, this.pl_Tmr_M });
            this.Name = "FormTmrDim";
        }
    }
}
