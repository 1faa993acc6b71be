/*
 * A fixed-size modal dialog that takes a profile name of at most 32 characters; OK and Cancel
 * close it through their DialogResult, after which the caller reads the name.
 */
namespace WindowsFormsApplication_AirSet
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for the name under which SYNC stores the profile in the NFC programmer Gen.V2.
    /// </summary>
    public class OfflineCfg : Form
    {
        private TextBox tB_ProfileName;
        private Button bt_OK;
        private Button bt_Cancel;

        public OfflineCfg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The profile name, or null when none was entered.
        /// </summary>
        public string GetProfileName()
        {
            return (tB_ProfileName.Text.Length > 0) ? tB_ProfileName.Text : null;
        }

        private void InitializeComponent()
        {
            Label lab_Name = new Label();
            lab_Name.AutoSize = true;
            lab_Name.Location = new Point(12, 15);
            lab_Name.Text = "Profile name";
            this.tB_ProfileName = new TextBox();
            this.tB_ProfileName.Location = new Point(110, 12);
            this.tB_ProfileName.MaxLength = 32;
            this.tB_ProfileName.Name = "tB_ProfileName";
            this.tB_ProfileName.Size = new Size(220, 25);
            this.bt_OK = new Button();
            this.bt_OK.DialogResult = DialogResult.OK;
            this.bt_OK.Location = new Point(150, 50);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Text = "OK";
            this.bt_Cancel = new Button();
            this.bt_Cancel.DialogResult = DialogResult.Cancel;
            this.bt_Cancel.Location = new Point(250, 50);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Text = "Cancel";
            //
            // OfflineCfg
            //
            this.AcceptButton = this.bt_OK;
            this.CancelButton = this.bt_Cancel;
            this.ClientSize = new Size(345, 90);
            this.Controls.AddRange(new Control[] { lab_Name, this.tB_ProfileName, this.bt_OK, this.bt_Cancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineCfg";
            this.Text = "Sync Profile";
        }
    }
}
