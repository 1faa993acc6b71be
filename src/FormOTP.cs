/*
 * Keeps six track bars in step with their value labels. The bars array and the values array share
 * indices, and one ValueChanged handler uses the sender's index to copy a bar's value into its
 * label. Reset_Config and GetConfig load and read back only the upper temperature, high
 * temperature and high value.
 */
namespace WindowsFormsApplication_AirSet
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Telerik.WinControls.UI;

    /// <summary>
    /// Thermal protection sub-form: four temperature bars (1-1600) and two value bars (1-100),
    /// each with a label showing its value, and a status line. Bars and labels are direct children,
    /// as the profile load and save look them up by Name.
    /// </summary>
    public class FormOTP : Form
    {
        private RadTrackBar radTrackBar_Tmp_U;
        private RadTrackBar radTrackBar_Tmp_H;
        private RadTrackBar radTrackBar_Tmp_M;
        private RadTrackBar radTrackBar_Tmp_L;
        private RadTrackBar radTrackBar_Val_H;
        private RadTrackBar radTrackBar_Val_L;
        private Label lab_OTP_Status;
        private RadTrackBar[] bars;
        private Label[] values;

        public FormOTP()
        {
            InitializeComponent();
        }

        public void Reset_Config(ushort tmp_u, ushort tmp_h, byte val_h)
        {
            SetBar(radTrackBar_Tmp_U, tmp_u);
            SetBar(radTrackBar_Tmp_H, tmp_h);
            // SetBar clamps into 1 - 1600 for temperatures and 1 - 100 for values; the labels
            // follow only while the handler is attached.
            SetBar(radTrackBar_Val_H, val_h);
        }

        public void GetConfig(ref ushort tmp_u, ref ushort tmp_h, ref byte val_h)
        {
            tmp_u = (ushort)radTrackBar_Tmp_U.Value;
            tmp_h = (ushort)radTrackBar_Tmp_H.Value;
            val_h = (byte)radTrackBar_Val_H.Value;
        }

        public void Disable_EventHandle()
        {
            // Each Enable call adds one more subscription, and InitializeComponent already adds
            // one, so each Disable should be matched by exactly one Enable to keep a single
            // handler per bar.
            foreach (RadTrackBar bar in bars) bar.ValueChanged -= new EventHandler(this.radTrackBar_ValueChanged);
        }

        public void Enable_EventHandle()
        {
            foreach (RadTrackBar bar in bars) bar.ValueChanged += new EventHandler(this.radTrackBar_ValueChanged);
        }

        public void ShowStatus(string status)
        {
            lab_OTP_Status.Text = status;
        }

        private static void SetBar(RadTrackBar bar, int value)
        {
            bar.Value = Math.Min(bar.Maximum, Math.Max(bar.Minimum, value));
        }

        private void radTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // The handler is attached only to members of bars, so the index is never -1.
            int i = Array.IndexOf(bars, sender);
            values[i].Text = bars[i].Value.ToString();
        }

        private void InitializeComponent()
        {
            string[] names = { "Tmp_U", "Tmp_H", "Tmp_M", "Tmp_L", "Val_H", "Val_L" };
            string[] texts = { "Temperature upper", "Temperature high", "Temperature middle", "Temperature low", "Value high", "Value low" };
            this.bars = new RadTrackBar[names.Length];
            this.values = new Label[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                Label caption = new Label();
                caption.AutoSize = true;
                caption.Location = new Point(10, 10 + i * 35);
                caption.Text = texts[i];
                this.bars[i] = new RadTrackBar();
                this.bars[i].AutoSize = false;
                this.bars[i].Location = new Point(160, 5 + i * 35);
                this.bars[i].Minimum = 1;
                this.bars[i].Maximum = (i < 4) ? 1600 : 100;
                this.bars[i].Name = "radTrackBar_" + names[i];
                this.bars[i].Size = new Size(500, 30);
                this.bars[i].TickStyle = TickStyle.None;
                this.values[i] = new Label();
                this.values[i].AutoSize = true;
                this.values[i].Location = new Point(680, 10 + i * 35);
                this.values[i].Name = "OTP_" + names[i].ToUpper();
                this.values[i].Text = "1";
                this.Controls.AddRange(new Control[] { caption, this.bars[i], this.values[i] });
            }
            this.radTrackBar_Tmp_U = this.bars[0];
            this.radTrackBar_Tmp_H = this.bars[1];
            this.radTrackBar_Tmp_M = this.bars[2];
            this.radTrackBar_Tmp_L = this.bars[3];
            this.radTrackBar_Val_H = this.bars[4];
            this.radTrackBar_Val_L = this.bars[5];
            Enable_EventHandle();
            //
            // lab_OTP_Status
            //
            this.lab_OTP_Status = new Label();
            this.lab_OTP_Status.AutoSize = true;
            this.lab_OTP_Status.Location = new Point(10, 215);
            this.lab_OTP_Status.Name = "lab_OTP_Status";
            this.Controls.Add(this.lab_OTP_Status);
            //
            // FormOTP
            //
            this.BackColor = Color.White;
            this.ClientSize = new Size(820, 240);
            this.Name = "FormOTP";
        }
    }
}
