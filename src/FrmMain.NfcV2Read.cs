/*
 * Reads a device's settings over the serial port in steps, one per tick of tmr_nfc_v2_read, with
 * bStatus_NFC_Read_In_Process as the step number. Each tick reads the reply bytes that have
 * arrived and checks them with nfc_v2_check_feedback. It then unpacks them into frmHome, frmTmr,
 * frmOTP or frmCLO, sends the next request and restarts the timer at 200 ms. Step 9 reports
 * success and step 10 waits 3000 ms before starting over at step 1, so the read repeats. Steps 7
 * and 8 share clo_blocks_ok and the CLO arrays and must run in that order, and a stop flag or
 * closed port ends the loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Each call handles one step. The timer is stopped on entry and restarted only inside a
        /// step branch, so no further tick arrives until the current step has finished. Each 200 ms
        /// wait gives the device time to answer the request sent in the previous tick.
        /// </summary>
        private void tmr_nfc_v2_read_Tick(object sender, EventArgs e)
        {
            // Both timers are stopped first; tmr_Connect is not restarted anywhere in this method.
            tmr_Connect.Stop();
            tmr_nfc_v2_read.Stop();
            update_write_Cycle(false, null);
            // A closed port is handled like a stop request: the error text is shown and the stop
            // branch below runs in this same tick.
            if (!serialPort1.IsOpen)
            {
                label_STATUS.Text = str_Err3;
                bInform_NFC_Read_Stop = true;
            }
            // Stopping resets the step counter to 0 and leaves the timer stopped, so no tick
            // follows until something else starts it. The toolbar buttons are enabled again and
            // the Read button's colour is restored.
            if (bInform_NFC_Read_Stop)
            {
                Set_Ok_Flag(false);
                bStatus_NFC_Read_In_Process = 0;
                tBtn_nfc.Enabled = true;
                tBtn_wire.Enabled = true;
                tBtn_Write.Enabled = true;
                tBtn_Read.Enabled = true;
                tBtn_Save.Enabled = true;
                tBtn_Load.Enabled = true;
                tBtn_Read.ForeColor = Color.Black;
                tBn_OffLine_Save.Enabled = true;
            }
            else
            {
                // Size is taken once, before any read. A step whose reply has not arrived yet sees
                // 0 and takes its failure branch, which still sends the next request and moves on.
                byte[] Buffer = new byte[256];
                int Size = serialPort1.BytesToRead;
                // Any step value outside 1 to 10, such as the 0 left by the stop branch, matches
                // no branch, so the timer stays stopped.
                if (1 == bStatus_NFC_Read_In_Process)
                {
                    Set_Ok_Flag(false);
                    // Stale bytes are discarded so that the reply parsed in step 2 can only come
                    // after this request.
                    serialPort1.DiscardInBuffer();
                    // NFC INFO
                    byte[] source = { 0x3A, 0x31, 0x00, 0x01, 0x02, 0xff };
                    // The last byte is a checksum: the byte-wrapping sum of bytes 1 to 4, here
                    // 0x31 + 0x00 + 0x01 + 0x02 = 0x34, which replaces the 0xff placeholder. Byte
                    // 0 is not part of the sum.
                    source[5] = source[1];
                    source[5] += (source[2]);
                    source[5] += (source[3]);
                    source[5] += (source[4]);

                    serialPort1.Write(source, 0, 6);

                    label_STATUS.Text = str_Reading;
                    ++bStatus_NFC_Read_In_Process;
                    // 200 ms is the time the reply gets before step 2 reads the input buffer.
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();
                }
                else if (2 == bStatus_NFC_Read_In_Process)
                {
                    // The reply payload starts at byte 4 of the received bytes, which is why the
                    // two version bytes are taken from there.
                    if (Size > 0)
                    {
                        serialPort1.Read(Buffer, 0, Size);
                        if (nfc_v2_check_feedback(Buffer))
                        {
                            // Example: payload bytes 2 and 15 give the text "2.15".
                            Byte PrgVerMain = Buffer[0 + 4];
                            Byte PrgVerSub = Buffer[1 + 4];
                            string strPrgVersion = PrgVerMain.ToString() + "." + PrgVerSub.ToString();
                            label_STATUS.Text = strPrgVersion;
                        }
                    }
                    //############################################################

                    /********************/
                    // The reply to this request is parsed in the next step, 200 ms later.
                    nfc_v2_read_blocks(0, 8);
                    label_STATUS.Text = str_Reading;
                    /********************/

                    ++bStatus_NFC_Read_In_Process;
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();
                }
                else if (3 == bStatus_NFC_Read_In_Process)
                {
                    // Step 3 parses the reply to the block request sent in step 2. Steps 3 to 8
                    // all parse, then request, then advance.
                    if (Size > 0)
                    {
                        serialPort1.Read(Buffer, 0, Size);
                        if (nfc_v2_check_feedback(Buffer))
                        {
                            // The four bytes ahead of the payload are dropped by shifting the 32
                            // payload bytes to the start of the buffer. Every later step does the
                            // same, so the indexes below are payload offsets.
                            for (uint i1 = 0; 32 > i1; ++i1)
                            {
                                Buffer[i1] = Buffer[i1 + 4];
                            }
                            // All 32 payload bytes become characters one by one, zero bytes
                            // included, so the model text is always 32 characters long.
                            // Concatenating onto null starts it as an empty string.
                            string str_drv_model = null;
                            for (byte i1 = 0; 32 > i1; ++i1)
                            {
                                str_drv_model += ((char)Buffer[i1]).ToString();
                            }
                            frmHome.SetDrvModel(str_drv_model);
                        }
                        else
                        {
                            // A reply that fails the check and a missing reply are handled alike:
                            // search text shown, ok flag cleared. The step still sends its next
                            // request and advances.
                            label_STATUS.Text = str_Search;
                            Set_Ok_Flag(false);
                        }
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }
                    //######################################################
                    nfc_v2_read_blocks(16, 8);
                    //######################################################
                    ++bStatus_NFC_Read_In_Process;
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();
                }
                else if (4 == bStatus_NFC_Read_In_Process)
                {
                    if (Size > 0)
                    {
                        serialPort1.Read(Buffer, 0, Size);
                        if (nfc_v2_check_feedback(Buffer))
                        {
                            for (uint i1 = 0; 32 > i1; ++i1)
                            {
                                Buffer[i1] = Buffer[i1 + 4];
                            }
                            // Every 16-bit value in these replies is big-endian, high byte first.
                            // Offsets 0-1 and 2-3 give the two current limits; for example 0x01
                            // 0x2C becomes 300.
                            UInt16 il = Buffer[0];
                            il <<= 8;
                            il += Buffer[1];
                            UInt16 ih = Buffer[2];
                            ih <<= 8;
                            ih += Buffer[3];
                            frmHome.SetIoutRang(il, ih);

                            // Offsets 8-9 and 10-11 hold the two dimming-off levels in hundredths,
                            // and offsets 4 to 7 are not read. Example: 0x01 0xF4 is 500, passed
                            // on as 5.00.
                            UInt16 dim_high = (UInt16)((Buffer[8] << 8) + Buffer[9]);

                            double dblVoffL_DimLev = (UInt16)((Buffer[10] << 8) + Buffer[11]);
                            dblVoffL_DimLev /= 100.000;
                            frmHome.SetDimOff_L(dblVoffL_DimLev);

                            // The same double is reused for the high level once the low one has
                            // been sent.
                            dblVoffL_DimLev = dim_high;
                            dblVoffL_DimLev /= 100.000;
                            frmHome.SetDimOff_H(dblVoffL_DimLev);
                        }
                        else
                        {
                            label_STATUS.Text = str_Search;
                            Set_Ok_Flag(false);
                        }
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }
                    //######################################################
                    nfc_v2_read_blocks(32, 8);
                    //######################################################
                    ++bStatus_NFC_Read_In_Process;
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();
                }
                else if (5 == bStatus_NFC_Read_In_Process)
                {
                    if (Size > 0)
                    {
                        serialPort1.Read(Buffer, 0, Size);
                        if (nfc_v2_check_feedback(Buffer))
                        {
                            for (uint i1 = 0; 32 > i1; ++i1)
                            {
                                Buffer[i1] = Buffer[i1 + 4];
                            }
                            // Offsets 0-1 give the current, sent both as the read value and as the
                            // reset set value. Offset 2 is the dimming mode, sent to both forms
                            // before any table is parsed.
                            UInt16 xIout = Buffer[0];
                            xIout <<= 8;
                            xIout += Buffer[1];
                            byte bDimMode = Buffer[2];
                            /*-----Read Current Level from EEPROM-----*/
                            frmHome.SetIoutRead(xIout);
                            frmHome.ResetIoutSet(xIout);
                            /*-----Set dimming mode-----*/
                            frmHome.SetDimModeNFC(bDimMode);
                            frmTmr.SetModeNFC(bDimMode);

                            // Only modes 0x0B, 0x0E and 0x0F carry a time table. For any other
                            // mode the level and time arrays, the slew rate and the midnight value
                            // keep what they held before.
                            switch (bDimMode)
                            {
                                case 0x0B:
                                case 0x0E:
                                case 0x0F:
                                    {

                                        UInt16 iLev = 0;
                                        UInt16 iTim = 0;
                                        // Six level and time pairs start at offset 4, four bytes
                                        // apiece: pair 0 uses offsets 4-7 and pair 5 uses 24-27.
                                        for (byte i1 = 0; 6 > i1; ++i1)
                                        {
                                            iLev = Buffer[4 + i1 * 4];
                                            iLev <<= 8;
                                            iLev += Buffer[5 + i1 * 4];
                                            iTim = Buffer[6 + i1 * 4];
                                            iTim <<= 8;
                                            iTim += Buffer[7 + i1 * 4];
                                            TsDimLev[i1] = iLev;
                                            TsDimTim[i1] = iTim;
                                        }
                                    }
                                    // The slew rate is the sixth time entry, taken before any
                                    // conversion. Only the first five times are scaled in mode
                                    // 0x0E, so it stays as read.
                                    TsSlewRate = (ushort)TsDimTim[5];
                                    // Levels are converted to percent, with 1024 as full scale,
                                    // and rounded: 512 gives 50, and 1000 gives 97.66, which
                                    // rounds to 98.
                                    for (byte i1 = 0; 6 > i1; ++i1)
                                    {
                                        double dblLev = TsDimLev[i1];
                                        dblLev *= 100.000;
                                        dblLev /= 1024.00;
                                        TsDimLev[i1] = (ushort)Math.Round(dblLev);
                                        if (dblLev - TsDimLev[i1] > 0.6)
                                        {
                                            TsDimLev[i1] += 1;
                                        }
                                    }
                                    // In mode 0x0E the first five times are multiplied by 100 and
                                    // truncated, so 5 becomes 500.
                                    if (0x0E == bDimMode)
                                    {
                                        for (byte i1 = 0; 5 > i1; ++i1)
                                        {
                                            double dblTim = TsDimTim[i1];
                                            dblTim *= 100.00;
                                            TsDimTim[i1] = (ushort)dblTim;
                                        }
                                    }
                                    frmTmr.SetConfig(bDimMode, TsDimLev, TsDimTim, TsSlewRate);
                                    // Offset 28 follows the six pairs and is passed on unchanged.
                                    frmTmr.SetMidNight(Buffer[28]);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            label_STATUS.Text = str_Search;
                            Set_Ok_Flag(false);
                        }
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }
                    //######################################################
                    nfc_v2_read_blocks(40, 8);
                    //######################################################
                    ++bStatus_NFC_Read_In_Process;
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();

                    //############################################################
                }
                else if (6 == bStatus_NFC_Read_In_Process)
                {
                    if (Size > 0)
                    {
                        serialPort1.Read(Buffer, 0, Size);
                        if (nfc_v2_check_feedback(Buffer))
                        {
                            for (uint i1 = 0; 32 > i1; ++i1)
                            {
                                Buffer[i1] = Buffer[i1 + 4];
                            }
                            // Both limits start at 0x640, the same value as their maxima, and are
                            // overwritten from the reply below.
                            UInt16 otp_high = 0x640; const UInt16 otp_high_max = 0x640;
                            UInt16 otp_low = 0x640; const UInt16 otp_low_max = 0x640;
                            byte Otp_level = 100;

                            // Temperatures are big-endian and divided by 10 with integer division:
                            // 16000 becomes 1600 (0x640), which is the upper limit.
                            otp_low = (UInt16)((Buffer[4] << 8) + Buffer[5]);
                            otp_low /= 10;
                            otp_high = (UInt16)((Buffer[6] << 8) + Buffer[7]);
                            otp_high /= 10;
                            // Offset 17 is the OTP level and offset 18 the enable marker; only the
                            // exact value 0xE0 counts as enabled.
                            Otp_level = Buffer[17];
                            byte otp_ena = Buffer[18];

                            // Both are first clamped to 1..1600. Only then is the low one capped
                            // at the high one, so that cap compares already clamped values.
                            if (otp_high > otp_high_max)
                            {
                                otp_high = otp_high_max;
                            }
                            if (otp_low > otp_low_max)
                            {
                                otp_low = otp_low_max;
                            }
                            if (otp_high < 1)
                            {
                                otp_high = 0x01;
                            }
                            if (otp_low < 1)
                            {
                                otp_low = 0x01;
                            }
                            // Example: a low of 90 and a high of 80 leave the low at 80.
                            if (otp_low > otp_high)
                            {
                                otp_low = otp_high;
                            }
                            // A level of 0, or of 100 and above, ends as 100, so the level passed
                            // on is always within 1 to 100.
                            if (Otp_level > 99)
                            {
                                Otp_level = 100;
                            }
                            if (Otp_level < 1)
                            {
                                Otp_level = 100;
                            }

                            if (otp_ena == 0xE0)
                            {
                                frmHome.SetLampOTPEna(true);
                            }
                            else
                            {
                                frmHome.SetLampOTPEna(false);
                            }
                            // The flag just set is read back, and the OTP form gets new values
                            // only when it is on; otherwise it keeps its earlier values.
                            if (frmHome.GetLampOTPEna())
                            {
                                frmOTP.Reset_Config(otp_high, otp_low, Otp_level);
                            }
                        }
                        else
                        {
                            label_STATUS.Text = str_Search;
                            Set_Ok_Flag(false);
                        }
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }
                    //######################################################
                    nfc_v2_read_blocks(48, 8);
                    //######################################################
                    ++bStatus_NFC_Read_In_Process;
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();
                }
                else if (7 == bStatus_NFC_Read_In_Process)
                {
                    // The counter is reset at the start of the CLO pair and goes up once for each
                    // of steps 7 and 8 whose reply passes the check.
                    clo_blocks_ok = 0;
                    if (Size > 0)
                    {
                        serialPort1.Read(Buffer, 0, Size);
                        if (nfc_v2_check_feedback(Buffer))
                        {
                            clo_blocks_ok++;
                            for (uint i1 = 0; 32 > i1; ++i1)
                            {
                                Buffer[i1] = Buffer[i1 + 4];
                            }
                            // Offset 30 is the CLO enable marker, with 0xE0 meaning on. It is read
                            // only in this step, and step 8 relies on the flag set here.
                            if (0xE0 == Buffer[30])
                            {
                                frmHome.SetCLOEna(true);
                            }
                            else
                            {
                                frmHome.SetCLOEna(false);
                            }
                            if (frmHome.GetCLOEna())
                            {
                                UInt16 tmpDimLev = 0;
                                UInt16 tmpDimTim = 0;
                                // Seven pairs fill offsets 0 to 27, level then time, each
                                // big-endian, into CLO entries 0 to 6.
                                for (byte i1 = 0; 7 > i1; ++i1)
                                {
                                    tmpDimLev = Buffer[i1 * 4];
                                    tmpDimLev <<= 8;
                                    tmpDimLev += Buffer[i1 * 4 + 1];
                                    tmpDimTim = Buffer[i1 * 4 + 2];
                                    tmpDimTim <<= 8;
                                    tmpDimTim += Buffer[i1 * 4 + 3];

                                    CLO_DimLev[i1] = tmpDimLev;
                                    CLO_DimTim[i1] = tmpDimTim;
                                }
                            }
                        }
                        else
                        {
                            label_STATUS.Text = str_Search;
                            Set_Ok_Flag(false);
                        }
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }
                    //######################################################
                    nfc_v2_read_blocks(56, 8);
                    //######################################################
                    ++bStatus_NFC_Read_In_Process;
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();
                }
                else if (8 == bStatus_NFC_Read_In_Process)
                {
                    if (Size > 0)
                    {
                        serialPort1.Read(Buffer, 0, Size);
                        if (nfc_v2_check_feedback(Buffer))
                        {
                            clo_blocks_ok++;
                            for (uint i1 = 0; 32 > i1; ++i1)
                            {
                                Buffer[i1] = Buffer[i1 + 4];
                            }
                            // The second block fills CLO entries 7 to 13 with the same layout, so
                            // the two blocks together make one table of 14 entries.
                            if (frmHome.GetCLOEna())
                            {
                                UInt16 tmpDimLev = 0;
                                UInt16 tmpDimTim = 0;
                                for (byte i1 = 0; 7 > i1; ++i1)
                                {
                                    tmpDimLev = Buffer[i1 * 4];
                                    tmpDimLev <<= 8;
                                    tmpDimLev += Buffer[i1 * 4 + 1];
                                    tmpDimTim = Buffer[i1 * 4 + 2];
                                    tmpDimTim <<= 8;
                                    tmpDimTim += Buffer[i1 * 4 + 3];

                                    CLO_DimLev[7 + i1] = tmpDimLev;
                                    CLO_DimTim[7 + i1] = tmpDimTim;
                                }
                            }
                            //######################################################
                        }
                        else
                        {
                            label_STATUS.Text = str_Search;
                            Set_Ok_Flag(false);
                        }
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }
                    // Transform Dimming Level for CLO
                    if ((clo_blocks_ok > 1) && frmHome.GetCLOEna())
                    {
                        // All 14 CLO levels are converted to percent, with 1024 as 100 %. This
                        // runs only when both halves were stored in this pass, so a table
                        // already converted in an earlier pass is never converted again.
                        for (byte i1 = 0; 14 > i1; ++i1)
                        {
                            double dblLev = (double)(CLO_DimLev[i1]);
                            dblLev *= 100.00;
                            dblLev /= 1024.00;

                            // Levels are rounded to half-percent steps: 300 gives 29.30, which
                            // becomes 29.5; 700 gives 68.36, which becomes 68.5; 1000 gives 97.66,
                            // which becomes 98. A fraction of exactly .5 or .0, as with 512 giving
                            // 50.0, stays.
                            double tmpV = dblLev - Math.Truncate(dblLev);
                            if (tmpV > 0.50)
                            {
                                dblLev = Math.Truncate(dblLev) + 1;
                            }
                            else if ((tmpV != 0.50) && (tmpV != 0.00))
                            {
                                dblLev = Math.Truncate(dblLev) + 0.50;
                            }
                            CLO_DimLev[i1] = (decimal)dblLev;
                        }
                        // Times from entry 1 on are divided by 1000, so 5000 becomes 5; entry 0 is
                        // passed on as read.
                        for (byte i1 = 1; 14 > i1; ++i1)
                        {
                            CLO_DimTim[i1] /= 1000;
                        }
                        frmCLO.SetConfig(CLO_DimLev, CLO_DimTim);
                    }
                    //######################################################
                    nfc_v2_read_blocks(96, 8);
                    //######################################################
                    ++bStatus_NFC_Read_In_Process;
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();
                }
                else if (9 == bStatus_NFC_Read_In_Process)
                {
                    if (Size > 0)
                    {
                        serialPort1.Read(Buffer, 0, Size);
                        if (nfc_v2_check_feedback(Buffer))
                        {
                            // Offsets 0 and 1 are the firmware version; for example 3 and 7 show
                            // as "3.7".
                            string strTotalHours = null;
                            UInt16 PwrOnNfc = 0;
                            UInt16 PwrOnAGC = 0;
                            byte SwVerMainNFC;
                            byte SwVerSubNFC;
                            string strSwVersionNFC;
                            for (uint i1 = 0; 32 > i1; ++i1)
                            {
                                Buffer[i1] = Buffer[i1 + 4];
                            }
                            SwVerMainNFC = Buffer[0];
                            SwVerSubNFC = Buffer[1];
                            strSwVersionNFC = SwVerMainNFC.ToString() + "." + SwVerSubNFC.ToString();
                            frmHome.SetFwRevision(strSwVersionNFC);
                            //############################ Pwr-On-Time ###############################
                            if (Buffer[4] == 0x00 && Buffer[5] == 0x00 && Buffer[6] == 0xFF && Buffer[7] == 0xFF)
                            {
                                strTotalHours = "0" + " " + str_Hours;
                            }
                            else
                            {
                                //pwron-nfc
                                if ((byte)(Buffer[4] + Buffer[5] + Buffer[6]) != Buffer[7])
                                {
                                    PwrOnNfc = 0;
                                }
                                else
                                {
                                    PwrOnNfc = Buffer[4];
                                    PwrOnNfc <<= 8;
                                    PwrOnNfc += Buffer[5];
                                }

                                //pwron-AGC
                                if ((byte)(Buffer[8] + Buffer[9] + Buffer[10]) != Buffer[11])
                                {
                                    PwrOnAGC = 0;
                                }
                                else
                                {
                                    PwrOnAGC = Buffer[8];
                                    PwrOnAGC <<= 8;
                                    PwrOnAGC += Buffer[9];
                                }

                                // The larger of the two hour counts is shown; when they are equal,
                                // the second record's count is used.
                                if (PwrOnNfc > PwrOnAGC)
                                {
                                    strTotalHours = PwrOnNfc.ToString();
                                }
                                else
                                {
                                    strTotalHours = PwrOnAGC.ToString();
                                }
                                strTotalHours += " " + str_Hours;
                            }
                            frmCLO.SetTotalHours(strTotalHours);
                            //############################ Pwr-On-Time ###############################

                            //############################ Pwr-On-Time-Debt ##############

                            decimal Pwr_On_Time_Debt = 0;
                            // When the second record's hour bytes are both 0xFF and its third byte
                            // equals its check byte, that third byte is used directly, without
                            // looking at the first record.
                            if (Buffer[8] == 0xFF && Buffer[9] == 0xFF && (Buffer[10] == Buffer[11]))
                            {
                                Pwr_On_Time_Debt = Buffer[10];
                            }
                            else
                            {
                                // Otherwise each record's third byte is used if its check passes,
                                // with 0xFF read as 0, and the larger of the two wins.
                                byte Pwr_On_Time_NFC;
                                if ((byte)(Buffer[4] + Buffer[5] + Buffer[6]) != Buffer[7])
                                {
                                    Pwr_On_Time_NFC = 0;
                                }
                                else
                                {
                                    Pwr_On_Time_NFC = Buffer[6];
                                    if (Pwr_On_Time_NFC == 0xFF)
                                    {
                                        Pwr_On_Time_NFC = 0;
                                    }
                                }

                                byte Pwr_On_Time_AGC;
                                if ((byte)(Buffer[8] + Buffer[9] + Buffer[10]) != Buffer[11])
                                {
                                    Pwr_On_Time_AGC = 0;
                                }
                                else
                                {
                                    Pwr_On_Time_AGC = Buffer[10];
                                    if (Pwr_On_Time_AGC == 0xFF)
                                    {
                                        Pwr_On_Time_AGC = 0;
                                    }
                                }
                                if (Pwr_On_Time_NFC > Pwr_On_Time_AGC)
                                {
                                    Pwr_On_Time_Debt = Pwr_On_Time_NFC;
                                }
                                else
                                {
                                    Pwr_On_Time_Debt = Pwr_On_Time_AGC;
                                }
                            }
                            // The result is halved as a decimal, so 7 becomes 3.5.
                            Pwr_On_Time_Debt /= 2;
                            frmTmr.SetPwrOnTime(Pwr_On_Time_Debt);
                            // This is the only place the success text is shown and the ok flag is
                            // set; step 9 sends no further request.
                            label_STATUS.Text = str_Read_End_OK;
                            Set_Ok_Flag(true);
                            //############################ Pwr-On-Time-Debt ##############
                        }
                        else
                        {
                            label_STATUS.Text = str_Search;
                            Set_Ok_Flag(false);
                        }
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }
                    // Step 9 advances even when its reply failed, so a failed pass still reaches
                    // the pause and is then tried again.
                    ++bStatus_NFC_Read_In_Process;
                    tmr_nfc_v2_read.Interval = 200;
                    tmr_nfc_v2_read.Start();
                }
                else if (10 == bStatus_NFC_Read_In_Process)
                {
                    // Step 10 only waits: after 3000 ms the next tick runs step 1, which discards
                    // the input buffer and starts a new full pass.
                    tmr_nfc_v2_read.Interval = 3000;
                    bStatus_NFC_Read_In_Process = 1;
                    tmr_nfc_v2_read.Start();
                }
            }
        }
    }
}
