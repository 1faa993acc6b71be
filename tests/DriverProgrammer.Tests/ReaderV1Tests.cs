/*
 * Drives the main window through NFC reader jobs and checks what a read puts into the home, timer,
 * CLO and OTP forms and what a write leaves in the tag. xUnit builds a fresh instance for each
 * test, so the constructor opens a new window and switches it to NFC mode before every test, and
 * Dispose closes it afterwards. Each test waits on status texts or button states before asserting,
 * since the jobs report their end only through the status line and the buttons.
 */
using System;
using CheckSum;
using NFC_FUNC;
using Telerik.WinControls.UI;
using WindowsFormsApplication_AirSet;
using Xunit;

namespace DriverProgrammer.Tests
{
    /// <summary>
    /// Jobs through the NFC reader Gen.V1 stand-in (PRG TYP pressed once).
    /// </summary>
    public class ReaderV1Tests : IDisposable
    {
        readonly FrmMain main = Ui.Start();
        readonly FormHome home;

        public ReaderV1Tests()
        {
            home = Ui.Get<FormHome>(main, "frmHome");
            // Switches the window into NFC mode; the ready status must show before any job button
            // is pressed.
            Ui.Press(main, "tBtn_nfc");
            Ui.WaitStatus(main, "NFC programmer is ready for operation now");
        }

        public void Dispose()
        {
            Ui.Close(main);
        }

        [Fact]
        public void ReadShowsTheTag()
        {
            Ui.ReadAndStop(main);
            Assert.StartsWith("LED-DRV 100W NFC", Ui.Find<System.Windows.Forms.Label>(main, "frmHome", "drv_name").Text);
            Assert.Equal(700, home.GetIoutSet());
            Assert.Equal(11, home.GetDimModeNFC());
            Assert.Equal(11, Ui.Get<FormTmrDim>(main, "frmTmr").GetModeNFC());
            Assert.Equal(60, Ui.Num(main, "frmTmr", "TmDim_Lev3"));
            Assert.Equal(120, Ui.Num(main, "frmTmr", "TmDim_Tim2"));
            Assert.Equal(10, Ui.Num(main, "frmTmr", "Fadetime"));
            Assert.Equal(5, Ui.Num(main, "frmTmr", "PwrOnTime_Mid"));
        }

        [Fact]
        public void WriteStoresTheValuesInTheTag()
        {
            Ui.ReadAndStop(main);
            home.ResetIoutSet(900);
            home.SetDimModeNFC(10);
            home.SetDimOff_L(0.57);
            home.SetDimOff_H(1.13);
            // Fills 14 levels and 13 times. For example, i = 5 gives CLO_C05 = 60 + 10 = 70 and i
            // = 3 gives CLO_T03 = 9, the values checked after the read back.
            for (int i = 1; i <= 14; i++)
            {
                Ui.SetNum(main, "frmCLO", "CLO_C" + i.ToString("00"), 60 + i * 2);
                if (i < 14) Ui.SetNum(main, "frmCLO", "CLO_T" + i.ToString("00"), i * 3);
            }
            Ui.Get<FormOTP>(main, "frmOTP").Reset_Config(1000, 950, 30);

            Ui.Press(main, "tBtn_Write");
            Ui.WaitStatus(main, "Parameters set up and verify OK");
            Assert.Equal("1 driver(s) are set ok", Ui.Get<System.Windows.Forms.Label>(main, "lab_TotalSetNum").Text);
            // After success the write job stays active until Stop is pressed, and the Write button
            // must come back before a new read can start.
            Ui.WaitStatus(main, "No need to update again");
            Ui.Press(main, "tBtn_Stop");
            Ui.WaitFor(() => Ui.Button(main, "tBtn_Write").Enabled, "the buttons back");

            // Overwrites the form values with different ones, so the following read can only pass
            // if it loads the stored values from the tag.
            home.ResetIoutSet(500);
            home.SetDimModeNFC(12);
            Ui.SetNum(main, "frmCLO", "CLO_C05", 1);
            Ui.Get<FormOTP>(main, "frmOTP").Reset_Config(1, 1, 1);
            Ui.ReadAndStop(main);
            Assert.Equal(900, home.GetIoutSet());
            Assert.Equal(10, home.GetDimModeNFC());
            Assert.Equal(0.57, home.GetDimOff_L());
            Assert.Equal(1.13, home.GetDimOff_H());
            Assert.Equal(70, Ui.Num(main, "frmCLO", "CLO_C05"));
            Assert.Equal(9, Ui.Num(main, "frmCLO", "CLO_T03"));
            Assert.Equal(1000f, Ui.Find<RadTrackBar>(main, "frmOTP", "radTrackBar_Tmp_U").Value);
            Assert.Equal(950f, Ui.Find<RadTrackBar>(main, "frmOTP", "radTrackBar_Tmp_H").Value);
        }

        [Fact]
        public void StopEndsAReadOrAWrite()
        {
            foreach (string job in new[] { "tBtn_Read", "tBtn_Write" })
            {
                Ui.Press(main, job);
                // While either job runs, Read is disabled.
                Assert.False(Ui.Button(main, "tBtn_Read").Enabled);
                Ui.Press(main, "tBtn_Stop");
                Ui.WaitFor(() => Ui.Button(main, "tBtn_Read").Enabled && Ui.Button(main, "tBtn_Write").Enabled, "the buttons back");
                Assert.Equal("NFC programmer is ready for operation now", Ui.Status(main));
                // Lets pending events run for 300 ms so a late update could still set an
                // in-process flag. Both bytes are non-negative, so a zero sum means both flags are
                // clear.
                Ui.Pump(300);
                Assert.Equal(0, Ui.Get<byte>(main, "bStatus_NFC_Read_In_Process") + Ui.Get<byte>(main, "bStatus_NFC_Write_In_Process"));
            }
        }

        [Fact]
        public void ReadRoundsConstantLumenLevelsUpToHalfSteps()
        {
            // Raw levels on the 0-1024 scale: 29.30 % -> 29.5, 50.78 % -> 51, 50 % stays, 97.66 % -> 98.
            byte[] tag = Ui.Get<NFC>(main, "AirSet").Tag;
            // Each raw level is written as two bytes, high byte first, at a 4-byte stride starting
            // at byte 48 * 4 = 192. For example, 520 becomes 0x02 then 0x08 at bytes 196 and 197.
            ushort[] raw = { 300, 520, 512, 1000 };
            for (int i = 0; i < raw.Length; i++)
            {
                tag[48 * 4 + i * 4] = (byte)(raw[i] >> 8);
                tag[48 * 4 + i * 4 + 1] = (byte)raw[i];
            }
            // The checksum byte at 48 * 4 + 31 is recomputed over the edited span, so it matches
            // the new levels.
            tag[48 * 4 + 31] = new CRC().GetChecksum(tag, 48 * 4, 48 * 4 + 31);
            Ui.ReadAndStop(main);
            Assert.Equal(29.5M, Ui.Num(main, "frmCLO", "CLO_C01"));
            Assert.Equal(51M, Ui.Num(main, "frmCLO", "CLO_C02"));
            Assert.Equal(50M, Ui.Num(main, "frmCLO", "CLO_C03"));
            Assert.Equal(98M, Ui.Num(main, "frmCLO", "CLO_C04"));
        }
    }
}
