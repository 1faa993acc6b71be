/*
 * Starts the main window in default and cable mode and checks its initial layout and the help
 * dialog. It also checks that a language switch is written to the config file together with the
 * current mode and restored by the next window. Every test closes its window in a finally block,
 * so a failed assertion does not leave it open for the next test.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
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
                // A fresh window shows an empty status line, the home form as the first control of
                // the home panel, and the timer form hidden.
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
                // Control.OnClick is protected, so reflection raises the click on the picture box.
                // WithDialog receives the modal help dialog, which is closed through its
                // CancelButton.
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
    
        [Fact]
        public void LanguageSwitchIsKeptWithTheModeForTheNextStart()
        {
            CH9326DLL.Driver = new CH9326DLL.LedDriver();
            FrmMain main = Ui.Start();
            try
            {
                Ui.Get<Button>(main, "bt_Lang_Swt").PerformClick();
                // After the switch, the button shows the other language's label while the rest of
                // the controls turn Chinese.
                Assert.Equal("EN", Ui.Get<Button>(main, "bt_Lang_Swt").Text);
                Assert.Equal("读取", Ui.Button(main, "tBtn_Read").Text);
                Assert.Equal("状态:", Ui.Get<Label>(main, "lab_status").Text);
                Ui.Press(main, "tBtn_nfc");
                Ui.WaitStatus(main, "NFC编程器已就绪，可以操作");
                Ui.Press(main, "tBtn_nfc");
                Ui.WaitStatus(main, "线缆编程器版本 1.2.3");
                // Closing the window writes the config file checked below. The mode saved is the
                // one active at close, which is cable after the second mode press.
                main.Close();
                XmlDocument config = new XmlDocument();
                config.Load(Ui.ConfigFile);
                Assert.Equal("CHS", config.GetElementsByTagName("lang")[0].InnerText);
                Assert.Equal("cable", config.GetElementsByTagName("mode")[0].InnerText);
                main.Dispose();

                // A new window is created directly so it starts from the saved config. The Chinese
                // texts and the cable status must come back without pressing anything.
                main = new FrmMain();
                main.Show();
                Assert.Equal("EN", Ui.Get<Button>(main, "bt_Lang_Swt").Text);
                Ui.WaitStatus(main, "线缆编程器版本 1.2.3");
                Ui.Get<Button>(main, "bt_Lang_Swt").PerformClick();
                // Switching back also resets message strings held in fields, not only control
                // texts.
                Assert.Equal("READ", Ui.Button(main, "tBtn_Read").Text);
                Assert.Equal("Read LED driver parameters OK", Ui.Get<string>(main, "str_Read_End_OK"));
            }
            finally
            {
                Ui.Close(main);
            }
        }
    }
}
