/*
 * Moves a constant lumen curve between arrays and the form. SetConfig clamps each value into its
 * box, GetConfig reads the boxes back, and CmpConfig stops at the first difference. Every access
 * goes through Num, which finds a box by name, so the names built in InitializeComponent and the
 * names Num builds must match.
 */
namespace WindowsFormsApplication_AirSet
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Constant lumen output sub-form: a curve of 14 levels (CLO_C01..14, %) and the 13 times
    /// between them (CLO_T01..13), all direct children of pl_CLO_CFG, the hour-counter reset and
    /// the driver's total hours.
    /// </summary>
    public class FormCLO : Form
    {
        private Panel pl_CLO_CFG;
        private CheckBox cB_TmrReset;
        private Label lab_TotalHours;

        public FormCLO()
        {
            InitializeComponent();
        }

        /// <summary>
        /// lev needs at least 14 entries and tim at least 13; a value outside a box's range is
        /// clamped into it, not rejected.
        /// </summary>
        public void SetConfig(decimal[] lev, ushort[] tim)
        {
            for (int i = 0; i < 14; i++)
            {
                FormHome.SetValue(Num("CLO_C", i), lev[i]);
                if (i < 13)
                    FormHome.SetValue(Num("CLO_T", i), tim[i]);
            }
        }

        public void GetConfig(ref decimal[] lev, ref ushort[] tim)
        {
            for (int i = 0; i < 14; i++)
            {
                lev[i] = Num("CLO_C", i).Value;
                // Time boxes keep the default of zero decimal places, so this cast drops no
                // fraction.
                if (i < 13)
                    tim[i] = (ushort)Num("CLO_T", i).Value;
            }
        }

        /// <summary>
        /// True when the given curve differs from the one on the form.
        /// </summary>
        public bool CmpConfig(decimal[] lev, ushort[] tim)
        {
            for (int i = 0; i < 14; i++)
            {
                if (Num("CLO_C", i).Value != lev[i]) return true;
                if (i < 13 && Num("CLO_T", i).Value != tim[i]) return true;
            }
            return false;
        }

        public bool GetTmrResetSta()
        {
            return cB_TmrReset.Checked;
        }

        public void SetTotalHours(string hours)
        {
            lab_TotalHours.Text = "Total: " + hours;
        }

        // Point i of the curve (0-based), CLO_C01 or CLO_T01 for i = 0.
        private NumericUpDown Num(string prefix, int i)
        {
            // Indexing Controls by name searches only the panel's direct children; i = 12 gives
            // CLO_C13 or CLO_T13.
            return (NumericUpDown)pl_CLO_CFG.Controls[prefix + (i + 1).ToString("00")];
        }

        private void InitializeComponent()
        {
            this.pl_CLO_CFG = new Panel();
            this.pl_CLO_CFG.Location = new Point(10, 10);
            this.pl_CLO_CFG.Name = "pl_CLO_CFG";
            this.pl_CLO_CFG.Size = new Size(800, 160);
            for (int i = 1; i <= 14; i++)
            {
                NumericUpDown lev = new NumericUpDown();
                lev.DecimalPlaces = 1;
                lev.Increment = 0.5M;
                lev.Location = new Point((i - 1) * 56, 30);
                lev.Name = "CLO_C" + i.ToString("00");
                lev.Size = new Size(54, 25);
                this.pl_CLO_CFG.Controls.Add(lev);
                if (i == 14) break;
                NumericUpDown tim = new NumericUpDown();
                tim.Maximum = 50;
                tim.Location = new Point((i - 1) * 56 + 28, 90);
                tim.Name = "CLO_T" + i.ToString("00");
                tim.Size = new Size(54, 25);
                this.pl_CLO_CFG.Controls.Add(tim);
            }
            Label lab_Lev = new Label();
            lab_Lev.AutoSize = true;
            lab_Lev.Text = "Level (%)";
            Label lab_Tim = new Label();
            lab_Tim.AutoSize = true;
            lab_Tim.Location = new Point(0, 65);
            lab_Tim.Text = "Time (kh)";
            this.pl_CLO_CFG.Controls.Add(lab_Lev);
            this.pl_CLO_CFG.Controls.Add(lab_Tim);
            //
            // cB_TmrReset
            //
            this.cB_TmrReset = new CheckBox();
            this.cB_TmrReset.AutoSize = true;
            this.cB_TmrReset.Location = new Point(10, 185);
            this.cB_TmrReset.Name = "cB_TmrReset";
            this.cB_TmrReset.Text = "Reset hour counter";
            //
            // lab_TotalHours
            //
            this.lab_TotalHours = new Label();
            this.lab_TotalHours.AutoSize = true;
            this.lab_TotalHours.Location = new Point(250, 187);
            this.lab_TotalHours.Name = "lab_TotalHours";
            this.lab_TotalHours.Text = "Total: -";
            //
            // FormCLO
            //
            this.BackColor = Color.White;
            this.ClientSize = new Size(820, 240);
            this.Controls.AddRange(new Control[] { this.pl_CLO_CFG, this.cB_TmrReset, this.lab_TotalHours });
            this.Name = "FormCLO";
        }
    }
}
