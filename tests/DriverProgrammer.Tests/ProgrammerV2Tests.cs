/*
 * xUnit tests that run FrmMain in its default NFC Gen.V2 mode against an external programmer
 * process. Each test starts that process with a fresh temporary file, where it keeps synced
 * profiles, then starts the form and waits for the version status before pressing anything.
 * Dispose closes the form, stops the process and deletes the file. Reads poll the tag in repeated
 * passes until STOP, so writes and syncs are checked by scrambling the form and reading back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsApplication_AirSet;
using Xunit;

namespace DriverProgrammer.Tests
{
    /// <summary>
    /// Jobs through the NFC programmer Gen.V2 stand-in on /dev/ttyUSB0 (the mode at start).
    /// </summary>
    public class ProgrammerV2Tests : IDisposable
    {
        readonly string profileFile = Path.GetTempFileName();
        readonly Process programmer;
        readonly FrmMain main;

        public ProgrammerV2Tests()
        {
            programmer = Ui.StartProgrammerV2(profileFile);
            main = Ui.Start();
        }

        public void Dispose()
        {
            Ui.Close(main);
            Ui.Stop(programmer);
            File.Delete(profileFile);
        }

        [Fact]
        public void PrgTypStepsFromGenV2ToGenV1ToCable()
        {
            Ui.WaitStatus(main, "NFC Programmer Gen.V2: 2.1");
            // Each press of the type button moves one step: Gen.V2, then Gen.V1, then cable.
            Ui.Press(main, "tBtn_nfc");
            Ui.WaitStatus(main, "NFC programmer is ready for operation now");
            Ui.Press(main, "tBtn_nfc");
            Ui.WaitStatus(main, "Cable Programmer Version 1.2.3");
            Assert.True(Ui.Get<PictureBox>(main, "pictureBox_frmHelp").Visible);
        }

        [Fact]
        public void ReadShowsTheTagAndPollsUntilStop()
        {
            Ui.WaitStatus(main, "NFC Programmer Gen.V2: 2.1");
            Ui.Press(main, "tBtn_Read");
            Ui.WaitStatus(main, "Read LED driver parameters OK");
            FormHome home = Ui.Get<FormHome>(main, "frmHome");
            Assert.StartsWith("LED-DRV 100W NFC", Ui.Find<Label>(main, "frmHome", "drv_name").Text);
            Assert.Equal(700, Ui.Num(main, "frmHome", "Iout_set"));
            Assert.Equal(0.5, home.GetDimOff_L());
            Assert.Equal(11, home.GetDimModeNFC());
            Assert.Equal(80, Ui.Num(main, "frmTmr", "TmDim_Lev2"));
            Assert.Equal(240, Ui.Num(main, "frmTmr", "TmDim_Tim3"));
            Assert.Equal(72.5M, Ui.Num(main, "frmCLO", "CLO_C02"));
            Assert.Equal(5, Ui.Num(main, "frmCLO", "CLO_T02"));
            Assert.Equal(900f, Ui.Find<Telerik.WinControls.UI.RadTrackBar>(main, "frmOTP", "radTrackBar_Tmp_U").Value);
            Assert.True(home.GetLampOTPEna());

            // The next pass starts by itself. When it loses the answer for blocks 56-63, the curve
            // stays as the last whole pass read it.
            Ui.WaitFor(() => Ui.Get<byte>(main, "bStatus_NFC_Read_In_Process") == 8, "the request for block 56");
            // The pause lets the programmer's answer reach the input buffer before it is thrown
            // away.
            Thread.Sleep(100);
            Ui.Get<SerialPort>(main, "serialPort1").DiscardInBuffer();
            // Reaching state 9 shows the pass moves on past the lost answer.
            Ui.WaitFor(() => Ui.Get<byte>(main, "bStatus_NFC_Read_In_Process") == 9, "the pass past block 56");
            // These are the block 56-63 values from the first pass.
            Assert.Equal(87.5M, Ui.Num(main, "frmCLO", "CLO_C08"));
            Assert.Equal(35, Ui.Num(main, "frmCLO", "CLO_T08"));

            // STOP ends the polling.
            Ui.WaitStatus(main, "Reading LED driver parameters ...");
            Ui.Press(main, "tBtn_Stop");
            Ui.WaitFor(() => Ui.Button(main, "tBtn_Read").Enabled, "the buttons back");
            // 3.5 s of message pumping gives any further pass time to start; the state staying at
            // 0 shows that none did.
            Ui.Pump(3500);
            Assert.Equal(0, Ui.Get<byte>(main, "bStatus_NFC_Read_In_Process"));
        }

        [Fact]
        public void WriteReachesTheTag()
        {
            Ui.WaitStatus(main, "NFC Programmer Gen.V2: 2.1");
            // ReadAndStop loads the tag into the form first, so the write starts from the tag's
            // own values.
            Ui.ReadAndStop(main);
            FormHome home = Ui.Get<FormHome>(main, "frmHome");
            FormTmrDim tmr = Ui.Get<FormTmrDim>(main, "frmTmr");
            home.ResetIoutSet(900);
            tmr.SetModeNFC(14);
            tmr.SetPwrOnTime(6);
            home.SetCLOEna(false);
            Ui.Get<FormOTP>(main, "frmOTP").Reset_Config(1000, 950, 30);

            Ui.Press(main, "tBtn_Write");
            Ui.WaitStatus(main, "Parameters set up and verify OK");
            // The count label confirms that one tag was written.
            Assert.Equal("1 driver(s) are set ok", Ui.Get<Label>(main, "lab_TotalSetNum").Text);
            // STOP is needed to get the buttons back after a write.
            Ui.Press(main, "tBtn_Stop");
            Ui.WaitFor(() => Ui.Button(main, "tBtn_Write").Enabled, "the buttons back");

            // Scrambling the form before reading back proves the values come from the tag.
            home.ResetIoutSet(500);
            home.SetCLOEna(true);
            tmr.SetModeNFC(11);
            tmr.SetPwrOnTime(0);
            Ui.ReadAndStop(main);
            Assert.Equal(900, home.GetIoutSet());
            Assert.Equal(14, tmr.GetModeNFC());
            // SetPwrOnTime(6) reads back as 12 through GetPwrOnTime.
            Assert.Equal(12, tmr.GetPwrOnTime());
            // The hours run record in blocks 97-99 survives the write.
            Assert.Equal("Total: 300 Hours", Ui.Find<Label>(main, "frmCLO", "lab_TotalHours").Text);
            Assert.False(home.GetCLOEna());
            Assert.Equal(1000f, Ui.Find<Telerik.WinControls.UI.RadTrackBar>(main, "frmOTP", "radTrackBar_Tmp_U").Value);
            Assert.Equal(30f, Ui.Find<Telerik.WinControls.UI.RadTrackBar>(main, "frmOTP", "radTrackBar_Val_H").Value);
        }

        [Fact]
        public void WriteStoresTheDimOffVoltagesAsSet()
        {
            Ui.WaitStatus(main, "NFC Programmer Gen.V2: 2.1");
            Ui.ReadAndStop(main);
            FormHome home = Ui.Get<FormHome>(main, "frmHome");
            home.SetDimModeNFC(9);
            // Values that fall off any round step check that the voltages come back exactly.
            home.SetDimOff_L(0.57);
            home.SetDimOff_H(1.13);

            Ui.Press(main, "tBtn_Write");
            Ui.WaitStatus(main, "Parameters set up and verify OK");
            Ui.Press(main, "tBtn_Stop");
            Ui.WaitFor(() => Ui.Button(main, "tBtn_Write").Enabled, "the buttons back");

            Ui.ReadAndStop(main);
            Assert.Equal(0.57, home.GetDimOff_L());
            Assert.Equal(1.13, home.GetDimOff_H());
        }

        [Fact]
        public void SyncStoresTheProfileAndProgramsTheTag()
        {
            Ui.WaitStatus(main, "NFC Programmer Gen.V2: 2.1");
            FormHome home = Ui.Get<FormHome>(main, "frmHome");
            home.ResetIoutSet(1200);
            home.SetDimModeNFC(12);
            home.SetDimOff_L(1.0);
            home.SetDimOff_H(2.01);

            // Offline save opens the name dialog; the callback types the name and clicks its OK
            // button.
            Ui.WithDialog(() => Ui.Press(main, "tBn_OffLine_Save"), dialog =>
            {
                dialog.Controls.Find("tB_ProfileName", false)[0].Text = "Hall A";
                ((Button)dialog.AcceptButton).PerformClick();
            });
            Ui.WaitStatus(main, "Sync Profile OK", 30000);
            Ui.WaitFor(() => Ui.Button(main, "tBtn_Read").Enabled, "the buttons back");
            Assert.True(Ui.Find<Label>(main, "frmHome", "Flag_OK").Visible);

            // The programmer's file starts with the profile name; 04B0 is 1200, the current set
            // above, in hex.
            string[] stored = File.ReadAllLines(profileFile);
            Assert.Equal("Hall A", stored[0]);
            Assert.Contains("32 04B0", string.Join("\n", stored));

            // Clearing values before reading back shows that the sync itself programmed the tag.
            home.ResetIoutSet(500);
            home.SetDimOff_L(0);
            Ui.ReadAndStop(main);
            Assert.Equal(1200, home.GetIoutSet());
            Assert.Equal(12, home.GetDimModeNFC());
            Assert.Equal(1.0, home.GetDimOff_L());
            Assert.Equal(2.01, home.GetDimOff_H());
        }

        [Fact]
        public void AnswersWithABadSumOrTheFailurePayloadAreNotTaken()
        {
            // The private check is reached through reflection and fed raw frames.
            MethodInfo check = typeof(FrmMain).GetMethod("nfc_v2_check_feedback", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<byte[], bool> taken = frame => (bool)check.Invoke(main, new object[] { frame });
            // Taken: after the 0x3A start byte, 0x31 + 0x00 + 0x02 + 0x02 + 0x01 sums to 0x36, the
            // last byte.
            Assert.True(taken(new byte[] { 0x3A, 0x31, 0x00, 0x02, 0x02, 0x01, 0x36 }));
            // The same frame with a last byte of 0x37 fails the sum.
            Assert.False(taken(new byte[] { 0x3A, 0x31, 0x00, 0x02, 0x02, 0x01, 0x37 }));
            // 0x32 + 0x02 + 0x01 + 0xFE is 0x133, whose low byte 0x33 matches, yet this frame is
            // refused as a failure answer.
            Assert.False(taken(new byte[] { 0x3A, 0x32, 0x02, 0x01, 0xFE, 0x33 }));
            // A correct sum behind the start byte 0x3B is refused too.
            Assert.False(taken(new byte[] { 0x3B, 0x31, 0x00, 0x02, 0x02, 0x01, 0x36 }));
        }
    }
}
