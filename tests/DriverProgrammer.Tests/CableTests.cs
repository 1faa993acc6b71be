/*
 * xUnit tests that drive FrmMain in cable mode against an in-process factory LED driver and check
 * what reaches the driver's register map. xUnit builds a new instance per test, so each test gets
 * a fresh driver, installed as the static CH9326DLL.Driver, and a newly started main form that the
 * constructor waits on until the programmer version shows. Press starts a job and waits for both
 * the expected status and an enabled Read button.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using WindowsFormsApplication_AirSet;
using Xunit;

namespace DriverProgrammer.Tests
{
    /// <summary>
    /// Jobs through the cable programmer (CH9326 stand-in) with a factory driver behind it.
    /// </summary>
    public class CableTests : IDisposable
    {
        /// <summary>
        /// Field initializers run in declaration order, so the driver is installed before the form
        /// on the next line starts and talks to it.
        /// </summary>
        readonly CH9326DLL.LedDriver driver = CH9326DLL.Driver = new CH9326DLL.LedDriver();
        readonly FrmMain main = Ui.Start("cable");
        readonly FormHome home;

        public CableTests()
        {
            home = Ui.Get<FormHome>(main, "frmHome");
            Ui.WaitStatus(main, "Cable Programmer Version 1.2.3");
        }

        public void Dispose()
        {
            Ui.Close(main);
        }

        void Press(string button, string endStatus)
        {
            Ui.Press(main, button);
            // The Read button coming back enabled marks the end of the job, so a status that
            // matches early does not end the wait.
            Ui.WaitFor(() => Ui.Status(main) == endStatus && Ui.Button(main, "tBtn_Read").Enabled, "\"" + endStatus + "\" (shows \"" + Ui.Status(main) + "\")");
        }

        [Fact]
        public void ConnectShowsTheProgrammerVersion()
        {
            Assert.Equal("Cable Programmer Version 1.2.3", Ui.Status(main));
            Assert.True(Ui.Get<PictureBox>(main, "pictureBox_frmHelp").Visible);
        }

        [Fact]
        public void ReadShowsTheDriver()
        {
            Press("tBtn_Read", "Read LED driver parameters OK");
            Assert.Equal("LED-DRV 100W CBL", Ui.Find<Label>(main, "frmHome", "drv_name").Text);
            Assert.Equal("Range: 100 - 1400 mA", Ui.Get<Label>(home, "lab_IoutRang").Text);
            Assert.Equal(700, home.GetIoutSet());
            Assert.Equal(4, home.GetDimMode());
            Assert.Equal(0.5, home.GetDimOff_L());
            Assert.Equal(0.7, home.GetDimOff_H());
            Assert.Equal(80, Ui.Num(main, "frmTmr", "TmDim_Lev2"));
            Assert.Equal(240, Ui.Num(main, "frmTmr", "TmDim_Tim3"));
            Assert.True(home.GetCLOEna());
            Assert.Equal(72.5M, Ui.Num(main, "frmCLO", "CLO_C02"));
            Assert.Equal(5, Ui.Num(main, "frmCLO", "CLO_T02"));
            Assert.True(home.GetLampOTPEna());
            Assert.Equal(900f, Ui.Find<RadTrackBar>(main, "frmOTP", "radTrackBar_Tmp_U").Value);
            Assert.Equal(850f, Ui.Find<RadTrackBar>(main, "frmOTP", "radTrackBar_Tmp_H").Value);
        }

        [Fact]
        public void WriteIsVerifiedAndKeptByTheDriver()
        {
            Press("tBtn_Read", "Read LED driver parameters OK");
            home.ResetIoutSet(1000);
            home.SetDimMode(14);
            Ui.Get<FormTmrDim>(main, "frmTmr").SetModeNFC(0x0E);
            for (int i = 1; i <= 6; i++)
                Ui.SetNum(main, "frmTmr", "TmDim_Lev" + i + "_Pcnt", 40 + i * 10);
            Ui.SetNum(main, "frmTmr", "TmDim_Tim2_Pcnt", 3600);
            Ui.SetNum(main, "frmTmr", "PwrOnTime_Pcnt", 6.5M);
            Ui.SetNum(main, "frmCLO", "CLO_C03", 66.5M);
            Ui.SetNum(main, "frmCLO", "CLO_T03", 12);
            Ui.Get<FormOTP>(main, "frmOTP").Reset_Config(1000, 950, 30);

            Press("tBtn_Write", "Parameters set up and verify OK");
            // Current 1000 is 0x03E8, stored low byte first.
            Assert.Equal(new byte[] { 0xE8, 0x03 }, driver.Values[0xED]);
            Assert.Equal(14, driver.Values[0xEA][0]);
            // The 0x0E here is the mode set above, and 60 is TmDim_Lev2_Pcnt from the loop, 40 + 2
            // × 10.
            Assert.Equal(new byte[] { 0x10, 0x0E, 60 }, driver.Values[0xEE02]);
            // 13 is the power-on time of 6.5 doubled.
            Assert.Equal(13, driver.Values[0xEEF0][1]);
            // 0x2EE0 is 12000, CLO_T03 of 12 times 1000, and 133 is CLO_C03 of 66.5 doubled.
            Assert.Equal(new byte[] { 0xE0, 0x2E, 133 }, driver.Values[0xF603]);
            // 0x2710 and 0x251C are 10000 and 9500, the first two Reset_Config values times ten,
            // low byte first, followed by its 30.
            Assert.Equal(new byte[] { 0x10, 0x27, 0x1C, 0x25, 30 }, driver.Values[0xF4]);

            home.SetLampOTPEna(false);
            Press("tBtn_Write", "Parameters set up and verify OK");
            // With lamp OTP off, the last byte of 0xF4 is written as 100 instead of the configured
            // 30.
            Assert.Equal(100, driver.Values[0xF4][4]);

            // Scrambling the form before reading back proves the values come from the driver and
            // not from the controls.
            home.ResetIoutSet(500);
            Ui.SetNum(main, "frmTmr", "TmDim_Lev3_Pcnt", 1);
            Ui.SetNum(main, "frmCLO", "CLO_C03", 1);
            Press("tBtn_Read", "Read LED driver parameters OK");
            Assert.Equal(1000, home.GetIoutSet());
            Assert.Equal(14, Ui.Get<FormTmrDim>(main, "frmTmr").GetMode());
            Assert.Equal(70, Ui.Num(main, "frmTmr", "TmDim_Lev3_Pcnt"));
            Assert.Equal(66.5M, Ui.Num(main, "frmCLO", "CLO_C03"));
            Assert.False(home.GetLampOTPEna());
        }

        [Fact]
        public void DamagedOrRefusedAnswersAreNotTaken()
        {
            // A damaged answer fails the CRC: the firmware read counts as no driver.
            CH9326DLL.DamagedAnswers = 1;
            Press("tBtn_Read", "Error, No LED driver detected");

            // A driver without NTC refuses the OTP read and setting; the rest goes on.
            driver.NtcSupported = false;
            // Status stays OK; the refusal shows only as lamp OTP off and the NTC warning on the
            // OTP form.
            Press("tBtn_Read", "Read LED driver parameters OK");
            Assert.False(home.GetLampOTPEna());
            Assert.Equal("NTC parameters read FAIL, this driver may NOT support NTC Func.", Ui.Find<Label>(main, "frmOTP", "lab_OTP_Status").Text);

            // Any other refusal ends the write.
            driver.Values.Remove(0xE5);
            // With register 0xE5 missing from the map, the driver refuses it during the write.
            Press("tBtn_Write", "Parameters set up FAIL");
            // After the failed write the USB read state is back at 0, so no job is left running.
            Assert.Equal(0, Ui.Get<byte>(main, "bStatus_USB_Read_In_Process"));
        }
    }
}
