// Stand-in for the Telerik UI for WinForms controls (not served by any registry here): the two
// controls the forms use, on top of the plain WinForms ones.
namespace Telerik.WinControls.UI
{
    public class RadToggleSwitch : System.Windows.Forms.CheckBox
    {
        public bool Value
        {
            get { return Checked; }
            set { Checked = value; }
        }
    }

    public class RadTrackBar : System.Windows.Forms.TrackBar
    {
        public new float Value
        {
            get { return base.Value; }
            set { base.Value = (int)value; }
        }
    }
}
