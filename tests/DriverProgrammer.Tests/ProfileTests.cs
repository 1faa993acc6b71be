/*
 * xUnit tests for switching between the sub-function forms, saving and loading profiles as XML
 * files, and the output current range check. Each test starts its own FrmMain in the default mode
 * and closes it in Dispose, which also deletes the fixed-name temporary profile file. SetProfile
 * fills the forms with distinct values so that a saved or loaded profile can be traced field by
 * field, and file dialogs are answered with that path through Ui.FileDialog.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Telerik.WinControls.UI;
using WindowsFormsApplication_AirSet;
using Xunit;

namespace DriverProgrammer.Tests
{
    /// <summary>
    /// The sub-function forms, saving and loading profiles, and the current range check.
    /// </summary>
    public class ProfileTests : IDisposable
    {
        readonly string file = Path.Combine(Path.GetTempPath(), "profile-test.xml");
        /// <summary>
        /// Not readonly because tests close this form and start a new one in its place, and Dispose
        /// must close the latest.
        /// </summary>
        FrmMain main = Ui.Start();

        public void Dispose()
        {
            Ui.Close(main);
            File.Delete(file);
        }

        // Midnight timer mode with a schedule, constant lumen on with a curve, OTP on.
        void SetProfile()
        {
            FormHome home = Ui.Get<FormHome>(main, "frmHome");
            home.ResetIoutSet(850);
            home.SetDimModeNFC(15);
            home.SetDimOff_L(0.3);
            home.SetDimOff_H(1.2);
            Ui.Get<FormTmrDim>(main, "frmTmr").SetModeNFC(0x0F);
            Ui.SetNum(main, "frmTmr", "TmDim_Lev2_Mid", 65);
            Ui.SetNum(main, "frmTmr", "TmDim_Tim2_Mid", 240);
            Ui.SetNum(main, "frmTmr", "Fadetime_Mid", 7);
            Ui.SetNum(main, "frmTmr", "PwrOnTime_Mid", 4.5M);
            Ui.Get<FormTmrDim>(main, "frmTmr").SetMidNight(3);
            home.SetCLOEna(true);
            Ui.SetNum(main, "frmCLO", "CLO_C04", 77.5M);
            Ui.SetNum(main, "frmCLO", "CLO_T04", 20);
            home.SetLampOTPEna(true);
            Ui.Get<FormOTP>(main, "frmOTP").Reset_Config(1100, 1050, 40);
        }

        [Fact]
        public void SubFunctionButtonsShowOneFormAtATime()
        {
            string[] buttons = { "tBtn_TMR", "tBtn_CLO", "tBtn_OTP" };
            string[] forms = { "frmTmr", "frmCLO", "frmOTP" };
            for (int i = 0; i < 3; i++)
            {
                Ui.Press(main, buttons[i]);
                // Only the form of the button just pressed is visible; the other two are hidden.
                for (int j = 0; j < 3; j++)
                    Assert.Equal(i == j, Ui.Get<Form>(main, forms[j]).Visible);
            }
            // Pressing the OTP button while its form is shown hides it again.
            Ui.Press(main, "tBtn_OTP");
            Assert.False(Ui.Get<Form>(main, "frmOTP").Visible);
        }

        [Fact]
        public void SaveWritesTheProfile()
        {
            SetProfile();
            Ui.FileDialog(() => Ui.Press(main, "tBtn_Save"), file);

            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // Returns the text of the i-th element with the given tag, so the index picks one of
            // several same-named entries.
            Func<string, int, string> text = (tag, i) => doc.GetElementsByTagName(tag)[i].InnerText;
            Assert.Equal("850", text("ioset", 0));
            Assert.Equal("0.3", text("dimOff", 0));
            Assert.Equal("15", text("dimMod", 0));
            // Index 1 holds level 2, the 65 set as TmDim_Lev2_Mid.
            Assert.Equal("65", text("tmrDimLev", 1));
            Assert.Equal("240", text("tmrDimHrs", 1));
            // Index 5 of tmrDimHrs carries Fadetime_Mid, 7.
            Assert.Equal("7", text("tmrDimHrs", 5));
            Assert.Equal("4.5", text("tmrDimPwr", 0));
            Assert.Equal("3", text("tmrDimMid", 0));
            Assert.Equal("1", text("cloMod", 0));
            Assert.Equal("77.5", text("cloLev", 3));
            Assert.Equal("20", text("cloHrs", 3));
            Assert.Equal("1", text("otpMod", 0));
            // The OTP settings are stored ten times larger: 1100 becomes 11000 and 1050 becomes
            // 10500, while 40 stays as is.
            Assert.Equal("11000", text("otpResU", 0));
            Assert.Equal("10500", text("otpResH", 0));
            Assert.Equal("40", text("otpValH", 0));
        }

        [Fact]
        public void LoadRestoresASavedProfileAndRejectsAnythingElse()
        {
            SetProfile();
            Ui.FileDialog(() => Ui.Press(main, "tBtn_Save"), file);
            // Restarting the form leaves no set values behind, so everything checked next comes
            // from the file.
            Ui.Close(main);
            main = Ui.Start();
            FormHome home = Ui.Get<FormHome>(main, "frmHome");

            Ui.FileDialog(() => Ui.Press(main, "tBtn_Load"), file);
            Assert.Equal(850, home.GetIoutSet());
            Assert.Equal(0.3, home.GetDimOff_L());
            Assert.Equal(1.2, home.GetDimOff_H());
            // After loading, the home form's NFC dim mode reads 11, while the 15 saved as dimMod
            // shows up as the timer form's NFC mode.
            Assert.Equal(11, home.GetDimModeNFC());
            Assert.Equal(15, Ui.Get<FormTmrDim>(main, "frmTmr").GetModeNFC());
            Assert.Equal(65, Ui.Num(main, "frmTmr", "TmDim_Lev2_Mid"));
            Assert.Equal(240, Ui.Num(main, "frmTmr", "TmDim_Tim2_Mid"));
            Assert.Equal(7, Ui.Num(main, "frmTmr", "Fadetime_Mid"));
            Assert.Equal(4.5M, Ui.Num(main, "frmTmr", "PwrOnTime_Mid"));
            Assert.Equal(3, Ui.Get<FormTmrDim>(main, "frmTmr").GetMidNight());
            Assert.True(home.GetCLOEna());
            Assert.Equal(77.5M, Ui.Num(main, "frmCLO", "CLO_C04"));
            Assert.Equal(20, Ui.Num(main, "frmCLO", "CLO_T04"));
            Assert.True(home.GetLampOTPEna());
            Assert.Equal(1100f, Ui.Find<RadTrackBar>(main, "frmOTP", "radTrackBar_Tmp_U").Value);
            Assert.Equal(1050f, Ui.Find<RadTrackBar>(main, "frmOTP", "radTrackBar_Tmp_H").Value);
            Assert.Equal(40f, Ui.Find<RadTrackBar>(main, "frmOTP", "radTrackBar_Val_H").Value);

            File.WriteAllText(file, "not a profile");
            // A file that does not parse as a profile gives the lost-file status and leaves the
            // loaded values in place.
            Ui.FileDialog(() => Ui.Press(main, "tBtn_Load"), file);
            Assert.Equal("Error, driver data file is lost", Ui.Status(main));
            Assert.Equal(850, home.GetIoutSet());
            Assert.Equal(77.5M, Ui.Num(main, "frmCLO", "CLO_C04"));
        }

        [Fact]
        public void CurrentOutsideTheDriversRangeStartsNothing()
        {
            // This test needs a driver behind a cable programmer, so it drops the default-mode
            // form and restarts with a fresh factory driver.
            Ui.Close(main);
            CH9326DLL.Driver = new CH9326DLL.LedDriver();
            main = Ui.Start("cable");
            Ui.WaitStatus(main, "Cable Programmer Version 1.2.3");
            Ui.Press(main, "tBtn_Read");
            Ui.WaitStatus(main, "Read LED driver parameters OK");
            // 5000 mA is above the 100 to 1400 mA range this driver reports.
            Ui.SetNum(main, "frmHome", "Iout_set", 5000);

            foreach (string button in new[] { "tBtn_Write", "tBn_OffLine_Save" })
            {
                Ui.Press(main, button);
                Assert.Equal("Set current value is out of range, please re-input", Ui.Status(main));
                // Both flags are bytes, so a zero sum means neither write state left 0.
                Assert.Equal(0, Ui.Get<byte>(main, "bStatus_USB_Write_In_Process") + Ui.Get<byte>(main, "bStatus_NFC_Write_In_Process"));
                Assert.True(Ui.Button(main, "tBtn_Write").Enabled);
            }
        }
    }
}
