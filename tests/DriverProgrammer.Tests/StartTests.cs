using System.Windows.Forms;
using WindowsFormsApplication_AirSet;
using Xunit;

namespace DriverProgrammer.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithHomeForm()
        {
            FrmMain main = Ui.Start();
            try
            {
                Assert.Equal("", Ui.Status(main));
                Panel home = Ui.Get<Panel>(main, "panel_home");
                Assert.IsType<FormHome>(home.Controls[0]);
                Assert.True(home.Controls[0].Visible);
                Assert.False(Ui.Get<Form>(main, "frmTmr").Visible);
            }
            finally
            {
                Ui.Close(main);
            }
        }

        [Fact]
        public void HelpOpensInCableModeAndOkClosesIt()
        {
            FrmMain main = Ui.Start("cable");
            try
            {
                PictureBox help = Ui.Get<PictureBox>(main, "pictureBox_frmHelp");
                Assert.True(help.Visible);
                Form shown = null;
                Ui.WithDialog(() => typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(help, new object[] { System.EventArgs.Empty }),
                    dialog => { shown = dialog; ((Button)dialog.CancelButton).PerformClick(); });
                Assert.IsType<FormHelp>(shown);
                Assert.False(shown.Visible);
            }
            finally
            {
                Ui.Close(main);
            }
        }
    }
}
