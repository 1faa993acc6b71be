/*
 * Runs a multi-step read of device settings over USB as a state machine driven by tmr_usb_Read. On
 * each tick, the step in bStatus_USB_Read_In_Process either sends a request frame or reads and
 * checks the reply, then moves the step on and restarts the timer. When read_by_btn is set,
 * replies are loaded into the home, timer, OTP and CLO forms; otherwise they are compared with
 * those forms and any mismatch sets verify_fail. A failed step records an error code in
 * usb_read_res but does not halt the sequence, and step 22 reports the outcome and re-enables the
 * toolbar buttons. Step 1 is the entry point; at 0 or any value above 22, a tick only stops the
 * timers.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Handles exactly one step per tick and returns, so the steps are spread across timer
        /// ticks. After a send, the timer is restarted at 100 ms so the reply is read on the next
        /// tick; after a receive, it is restarted at 5 ms so the next request follows quickly.
        /// </summary>
        private void timer_usb_Read_Tick(object sender, EventArgs e)
        {
            // Both timers are stopped on every tick, and only tmr_usb_Read is restarted by the
            // steps below, so tmr_Connect stays stopped while the sequence runs.
            tmr_Connect.Stop();
            tmr_usb_Read.Stop();
            update_write_Cycle(false, null);

            // FW Revision Read
            if (1 == bStatus_USB_Read_In_Process)
            {
                // Clears the error code at the start of the run. Later steps only ever set it, so
                // whatever value it holds when step 22 runs decides the reported error.
                usb_read_res = 0x00;
                // Frame layout shared by every request: the byte at index 6 is the only one that
                // differs between the single-byte requests in this method, and the last byte is
                // overwritten with a checksum over indexes 1 to 6.
                byte[] b = { 0x55, 0x06, 0x05, 0xFF, 0xFF, 0xFF, 0xE3, 0xFF };
                b[7] = CrcCheck.GetChecksum(b, 1, 7);
                // Only this first send checks its result. If it fails, the sequence is abandoned
                // at once and the controls are re-enabled, rather than running the remaining
                // steps.
                if (SendMessage(b, 8) > 0)
                {
                    label_STATUS.Text = str_Reading;
                    bStatus_USB_Read_In_Process++;
                    tmr_usb_Read.Interval = 100;
                    tmr_usb_Read.Start();
                }
                else
                {
                    // Returning to step 0 makes any further tick do nothing, which ends the
                    // sequence.
                    bStatus_USB_Read_In_Process = 0x00;
                    Set_Ok_Flag(false);
                    tBtn_nfc.Enabled = true;
                    tBtn_wire.Enabled = true;
                    tBtn_Write.Enabled = true;
                    tBtn_Read.Enabled = true;
                    tBtn_Save.Enabled = true;
                    tBtn_Load.Enabled = true;
                    tBtn_Read.ForeColor = System.Drawing.Color.Black;
                    tBn_OffLine_Save.Enabled = true;
                }
                return;
            }
            // 
            if (2 == bStatus_USB_Read_In_Process)
            {
                // The reply is accepted only if something was received, the checksum over indexes
                // 1 through rLen gives 0, and index 2 is not 0x15. Each failure path sets the same
                // error code and still advances to the next step.
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        if (0x15 != rBuf[2])
                        {
                            // Bytes 7 and 8 become a dotted revision string; for example, 2 and 14
                            // give "2.14".
                            byte v1 = rBuf[7];
                            byte v2 = rBuf[8];
                            string fw_str = v1.ToString() + "." + v2.ToString();

                            frmHome.SetFwRevision(fw_str);
                        }
                        else
                        {
                            // Code 0x02 is used only by this firmware step. Any later failure
                            // overwrites it with 0x03, so the final status shows the last failing
                            // group.
                            usb_read_res = 0x02;
                        }
                    }
                    else
                    {
                        usb_read_res = 0x02;
                    }
                }
                else
                {
                    usb_read_res = 0x02;
                }

                // Advancing even after an error lets the remaining reads still run.
                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }

            // Driver Model Read
            if (3 == bStatus_USB_Read_In_Process)
            {
                // Same frame as step 1 except for the byte at index 6. Its send result is ignored,
                // and a failed send shows up instead as an empty or invalid reply in step 4.
                byte[] b = { 0x55, 0x06, 0x05, 0xFF, 0xFF, 0xFF, 0xE9, 0xFF };
                b[7] = CrcCheck.GetChecksum(b, 1, 7);
                SendMessage(b, 8);
                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
            }
            if (4 == bStatus_USB_Read_In_Process)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        if (0x15 != rBuf[2])
                        {
                            // Starts as null and grows one character per byte. Bytes equal to 0xFF
                            // are skipped, so a reply filled entirely with 0xFF passes null to
                            // SetDrvModel.
                            string drv_str = null;
                            // Replies shorter than 29 bytes are read as 20 characters (indexes 7
                            // to 26), and longer ones as 23 characters (indexes 7 to 29). Both
                            // stay within the 32-byte buffer.
                            if (rLen < 29)
                            {
                                for (byte i = 0; i < 20; i++)
                                {
                                    if (rBuf[i + 7] != 0xFF)
                                        drv_str += ((char)rBuf[i + 7]).ToString();
                                }
                            }
                            else
                            {
                                for (byte i = 0; i < 23; i++)
                                {
                                    if (rBuf[i + 7] != 0xFF)
                                        drv_str += ((char)rBuf[i + 7]).ToString();
                                }
                            }

                            frmHome.SetDrvModel(drv_str);
                        }
                        else
                        {
                            usb_read_res = 0x03;
                        }
                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }

            // Current Read
            if (5 == bStatus_USB_Read_In_Process)
            {
                // Requests the current range. The reply is parsed in step 6.
                byte[] b = { 0x55, 0x06, 0x05, 0xFF, 0xFF, 0xFF, 0xEC, 0xFF };
                b[7] = CrcCheck.GetChecksum(b, 1, 7);
                SendMessage(b, 8);
                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
            }
            if (6 == bStatus_USB_Read_In_Process)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        if (0x15 != rBuf[2])
                        {
                            // Two little-endian 16-bit values: low from bytes 7 and 8, high from
                            // bytes 9 and 10. For example, 0x2C then 0x01 gives 300.
                            ushort c_low = rBuf[8]; c_low <<= 8; c_low += rBuf[7];
                            ushort c_high = rBuf[10]; c_high <<= 8; c_high += rBuf[9];
                            frmHome.SetIoutRang(c_low, c_high);
                        }
                        else
                        {
                            usb_read_res = 0x03;
                        }
                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }
            if (7 == bStatus_USB_Read_In_Process)
            {
                // Requests the current output value. The reply is parsed in step 8.
                byte[] b = { 0x55, 0x06, 0x05, 0xFF, 0xFF, 0xFF, 0xED, 0xFF };
                b[7] = CrcCheck.GetChecksum(b, 1, 7);
                SendMessage(b, 8);
                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
            }
            if (8 == bStatus_USB_Read_In_Process)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        if (0x15 != rBuf[2])
                        {
                            // Little-endian value from bytes 7 and 8, shown as the read value in
                            // every case.
                            ushort curr = rBuf[8]; curr <<= 8; curr += rBuf[7];
                            frmHome.SetIoutRead(curr);
                            // When the read was started by the button, the device value replaces
                            // the setpoint. Otherwise the setpoint already on the form must equal
                            // it exactly, or the verification fails.
                            if (read_by_btn)
                            {
                                frmHome.ResetIoutSet(curr);
                            }
                            else
                            {
                                if (frmHome.GetIoutSet() != curr)
                                {
                                    verify_fail = true;
                                }
                            }
                        }
                        else
                        {
                            usb_read_res = 0x03;
                        }
                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }

            // Brightness Mode Read
            if (9 == bStatus_USB_Read_In_Process)
            {
                // Requests the brightness mode. The reply is parsed in step 10.
                byte[] b = { 0x55, 0x06, 0x05, 0xFF, 0xFF, 0xFF, 0xEA, 0xFF };
                b[7] = CrcCheck.GetChecksum(b, 1, 7);
                SendMessage(b, 8);
                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
            }
            if (10 == bStatus_USB_Read_In_Process)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        if (0x15 != rBuf[2])
                        {
                            // The mode is a single byte at index 7.
                            byte dim_mode = rBuf[7];
                            if (read_by_btn)
                            {
                                // A button read copies the mode into both the home form and the
                                // timer form.
                                frmHome.SetDimMode(dim_mode);
                                frmTmr.SetMode(dim_mode);
                            }
                            else
                            {
                                // When the home form reports mode 4, the value compared is taken
                                // from the timer form instead, so the device mode is checked
                                // against the timer form's selection.
                                byte rd_mode = (byte)frmHome.GetDimMode();
                                if (rd_mode == 4)
                                    rd_mode = frmTmr.GetMode();
                                if (rd_mode != dim_mode)
                                {
                                    verify_fail = true;
                                }
                            }
                        }
                        else
                        {
                            usb_read_res = 0x03;
                        }
                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }

            // RF Distance Read
            if (11 == bStatus_USB_Read_In_Process)
            {
                // Same frame layout as the other requests; 85 is the same value as 0x55.
                byte[] b = { 85, 0x06, 0x5, 0xFF, 0xFF, 0xFF, 0xE5, 255 };
                b[7] = CrcCheck.GetChecksum(b, 1, 7);
                SendMessage(b, 8);
                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
            }
            if (12 == bStatus_USB_Read_In_Process)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        if (0x15 != rBuf[2])
                        {
                            // Both distances are little-endian values in hundredths: near from
                            // bytes 7 and 8, far from bytes 9 and 10. Each is divided by 100 and
                            // capped, near at 4.0 and far at 4.2. For example, a raw 350 gives
                            // 3.5, and a raw 500 for near gives 5.0, which is capped to 4.0.
                            ushort near = rBuf[8]; near <<= 8; near += rBuf[7];
                            ushort far = (ushort)((rBuf[10] << 8) + rBuf[9]);

                            double near_dis = near;
                            near_dis /= 100;
                            if (near_dis > 4.0f)
                                near_dis = 4.0f;

                            double far_dis = far;
                            far_dis /= 100;
                            if (far_dis > 4.2)
                                far_dis = 4.2;

                            if (read_by_btn)
                            {
                                frmHome.SetDimOff_L(near_dis);
                                frmHome.SetDimOff_H(far_dis);
                            }
                            else
                            {
                                // The comparison uses exact double equality against the form
                                // values after the same capping, so any difference, however small,
                                // sets verify_fail.
                                if (frmHome.GetDimOff_L() != near_dis)
                                {
                                    verify_fail = true;
                                }
                                if (frmHome.GetDimOff_H() != far_dis)
                                {
                                    verify_fail = true;
                                }
                            }
                        }
                        else
                        {
                            usb_read_res = 0x03;
                        }
                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }

            // OTP Setting Read
            if (13 == bStatus_USB_Read_In_Process)
            {
                // Requests the OTP settings. The reply is parsed in step 14.
                byte[] b = { 85, 0x06, 0x5, 0xFF, 0xFF, 0xFF, 0xF4, 0xFF };
                b[7] = CrcCheck.GetChecksum(b, 1, 7);
                SendMessage(b, 8);
                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
            }
            if (14 == bStatus_USB_Read_In_Process)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);

                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        // Defaults are used when the device answers 0x15 at index 2. In that case
                        // no error code is set and otp_ena stays 0, which marks the settings as
                        // unavailable instead of failing the step.
                        ushort otp_high = 1600;
                        ushort otp_low = 1600;
                        byte otp_ntc = 100;
                        byte otp_ena = 0x00;
                        if (0x15 != rBuf[2])
                        {
                            otp_ena = 0xE0;

                            // Both limits are little-endian raw values divided by 10 with integer
                            // division: high from bytes 7 and 8, low from bytes 9 and 10. For
                            // example, a raw 12000 gives 1200.
                            otp_high = rBuf[8];
                            otp_high <<= 8;
                            otp_high += rBuf[7];
                            otp_high /= 10;

                            otp_low = rBuf[10];
                            otp_low <<= 8;
                            otp_low += rBuf[9];
                            otp_low /= 10;

                            otp_ntc = rBuf[11];

                            // Both limits are clamped to the range 1 to 1600, and low is then
                            // lowered to high if it exceeds it. For example, a high of 1200 and a
                            // low of 1500 leave low at 1200.
                            if (otp_high > 1600)
                                otp_high = 1600;
                            if (otp_low > 1600)
                                otp_low = 1600;

                            if (otp_high < 1)
                                otp_high = 1;
                            if (otp_low < 1)
                                otp_low = 1;

                            if (otp_low > otp_high)
                                otp_low = otp_high;

                            // Any NTC byte outside 1 to 99 is forced to 100.
                            if (otp_ntc > 99)
                                otp_ntc = 100;
                            if (otp_ntc < 1)
                                otp_ntc = 100;
                        }
                        else
                        {
                            otp_high = 1600;
                            otp_low = 1600;
                            otp_ntc = 100;
                        }

                        // The value 100 doubles as the off state: only an NTC value from 1 to 99
                        // enables lamp OTP on the home form.
                        if (otp_ntc > 99)
                        {
                            frmHome.SetLampOTPEna(false);
                        }
                        else
                        {
                            frmHome.SetLampOTPEna(true);
                        }

                        if (otp_ena > 0)
                        {
                            frmOTP.ShowStatus(str_NTC_read_ok);
                        }
                        else
                        {
                            frmOTP.ShowStatus(str_NTC_read_fail);
                        }

                        // A button read loads the values, including the defaults when the device
                        // answered 0x15. A verification compares only when real values were
                        // received.
                        if (read_by_btn)
                        {
                            frmOTP.Reset_Config(otp_high, otp_low, otp_ntc);
                        }
                        else
                        {
                            if (otp_ena > 0)
                            {
                                ushort set_high = 1600;
                                ushort set_low = 1600;
                                byte set_ntc = 100;
                                frmOTP.GetConfig(ref set_high, ref set_low, ref set_ntc);

                                if (set_high != otp_high || set_low != otp_low || set_ntc != otp_ntc)
                                {
                                    verify_fail = true;
                                }
                            }

                        }


                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }

            // Timer Setting Flow ----------------------------------------------
            if (15 == bStatus_USB_Read_In_Process)
            {
                // TmrLoop serves as the entry index for the timer loop in steps 16 and 17.
                TmrLoop = 0x00;
                // The timer entries are read only when the home form is in mode 4. Otherwise the
                // counter jumps from 15 straight to 18, skipping the timer steps.
                if (frmHome.GetDimMode() == 4)
                {
                    bStatus_USB_Read_In_Process++;
                }
                else
                {
                    bStatus_USB_Read_In_Process += 3;
                }
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();
                return;
            }

            // Steps 16 and 17 form a loop. Step 16 sends a request for entry TmrLoop and moves to
            // 17; step 17 reads the reply and moves back to 16. This happens for entries 0 to 6
            // and then for 0xF0, making eight request-and-reply pairs, before the collected values
            // are applied or compared.
            if (16 == bStatus_USB_Read_In_Process)
            {
                if (TmrLoop <= 6)
                {
                    byte[] b = { 85, 0x07, 0x5, 0xFF, 0xFF, 0xFF, 0xEE, 0, 0xFF };
                    b[7] = TmrLoop;
                    b[8] = CrcCheck.GetChecksum(b, 1, 8);
                    SendMessage(b, 9);
                    bStatus_USB_Read_In_Process++;
                }
                else if (TmrLoop == 7)
                {
                    // The eighth request uses 0xF0 in place of an entry number.
                    byte[] b = { 85, 0x07, 0x5, 0xFF, 0xFF, 0xFF, 0xEE, 0, 0xFF };
                    b[7] = 0xF0;
                    b[8] = CrcCheck.GetChecksum(b, 1, 8);
                    SendMessage(b, 9);
                    bStatus_USB_Read_In_Process++;
                }
                else
                {
                    // TmrLoop is 8 here, so every entry has been requested. A true result from
                    // CmpConfig is treated as a mismatch.
                    if( read_by_btn )
                    {
                        frmTmr.SetConfig(frmTmr.GetMode(), TsDimLev, TsDimTim, TsSlewRate);
                    }
                    else
                    {
                        if( frmTmr.CmpConfig(frmTmr.GetMode(), TsDimLev, TsDimTim, TsSlewRate) )
                        {
                            verify_fail = true;
                        }
                    }
                    // Skips step 17, since nothing was sent on this pass.
                    bStatus_USB_Read_In_Process+=2;
                }
                // Incremented on every pass, including the final one, which then continues to step
                // 18.
                TmrLoop++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
           }
            if( 17 == bStatus_USB_Read_In_Process )
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        if (0x15 != rBuf[2])
                        {
                            // The reply carries its own entry index, and that index, not TmrLoop,
                            // decides where the data is stored. The time is little-endian in bytes
                            // 8 and 9, and the level is in byte 10.
                            byte index = rBuf[7];
                            ushort time = rBuf[9]; time <<= 8; time += rBuf[8];
                            byte dim = rBuf[10];
                            if (index == 0x00)
                            {
                                TsSlewRate = time;
                            }
                            else if (index <= 6)
                            {
                                TsDimTim[index - 1] = time;
                                TsDimLev[index - 1] = dim;
                            }
                            else if (index == 0xF0)
                            {
                                // For entry 0xF0, bytes 8 and 9 are read separately. The power-on
                                // time is byte 9 divided by 2 as a decimal, so 13 gives 6.5.
                                frmTmr.SetMidNight(rBuf[8]);
                                decimal pw_show = rBuf[9];
                                pw_show /= 2;
                                frmTmr.SetPwrOnTime(pw_show);
                            }
                        }
                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                // Returns to step 16 to send the next request. A 0x15 answer here is skipped
                // without setting an error.
                bStatus_USB_Read_In_Process--;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;

            }
            // Timer Setting Flow ----------------------------------------------
            // CLO Setting Flow ----------------------------------------------

            if (18 == bStatus_USB_Read_In_Process)
            {
                // Entry 0 of the CLO request group. The reply, handled in step 19, carries the CLO
                // flag and the total hours.
                byte[] b = { 85, 0x07, 0x5, 0xFF, 0xFF, 0xFF, 0xF6, 0, 0xFF };
                b[7] = 0x00;
                b[8] = CrcCheck.GetChecksum(b, 1, 8);
                SendMessage(b, 9);
                bStatus_USB_Read_In_Process++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
            }

            if (19 == bStatus_USB_Read_In_Process)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);

                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        // The flag stays 0 on a 0x15 answer, which turns CLO off on the form. If
                        // the checksum fails or nothing is received, SetCLOEna is not called at
                        // all.
                        byte isCLO = 0x00;
                        if (0x15 != rBuf[2])
                        {
                            isCLO = rBuf[8];
                            // Hours are little-endian in bytes 9 and 10, shown with the hours
                            // label.
                            ushort hours = rBuf[10]; hours <<= 8; hours += rBuf[9];

                            frmCLO.SetTotalHours(hours.ToString() + " " + str_Hours);
                        }

                        if (isCLO == (byte)0xE0)
                        {
                            frmHome.SetCLOEna(true);
                        }
                        else
                        {
                            frmHome.SetCLOEna(false);
                        }
                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                // The branch reads the form state, so after a failed reply the decision rests on
                // whatever CLO state the form already had.
                if (frmHome.GetCLOEna())
                {
                    // CLO entries are numbered from 1, unlike the timer loop, which starts at 0.
                    TmrLoop = 1;
                    bStatus_USB_Read_In_Process++;
                }
                else
                {
                    // With CLO off, the counter jumps from 19 to 22, skipping the CLO loop.
                    bStatus_USB_Read_In_Process += 3;
                }
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }


            // CLO Wait
            if (20 == bStatus_USB_Read_In_Process)
            {
                // Steps 20 and 21 loop over CLO entries 1 to 14, giving fourteen request-and-reply
                // pairs, in the same way steps 16 and 17 loop over the timer entries.
                if (TmrLoop <= 14)
                {
                    byte[] b = { 85, 0x07, 0x5, 0xFF, 0xFF, 0xFF, 0xF6, 0, 0xFF };
                    b[7] = TmrLoop;
                    b[8] = CrcCheck.GetChecksum(b, 1, 8);
                    SendMessage(b, 9);
                    bStatus_USB_Read_In_Process++;
                }
                else
                {
                    // The scaling is done in place before the values are used: all 14 levels are
                    // halved, and times are divided by 1000 for slots 1 to 13 only, leaving slot 0
                    // unscaled. For example, a level of 200 becomes 100, and a time of 5000
                    // becomes 5.
                    for (byte i = 0; i < 14; i++ )
                    {
                        CLO_DimLev[i] /= 2;
                    }
                    for (byte i = 1; i < 14; i++)
                    {
                        CLO_DimTim[i] /= 1000;
                    }

                    if (read_by_btn)
                    {
                        frmCLO.SetConfig(CLO_DimLev, CLO_DimTim);
                    }
                    else
                    {

                        if( frmCLO.CmpConfig(CLO_DimLev, CLO_DimTim) )
                        {
                            verify_fail = true;
                        }
                    }

                    // Skips step 21 and goes straight to the final step, 22.
                    bStatus_USB_Read_In_Process+=2;
                }
                TmrLoop++;
                tmr_usb_Read.Interval = 100;
                tmr_usb_Read.Start();

                return;
            }
            if (21 == bStatus_USB_Read_In_Process)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                if (rLen > 0)
                {
                    if (0 == CrcCheck.GetChecksum(rBuf, 1, rLen))
                    {
                        if (0x15 != rBuf[2])
                        {
                            byte index = rBuf[7];
                            ushort time = rBuf[9]; time <<= 8; time += rBuf[8];
                            byte dim = rBuf[10];

                            // Only reply indexes 1 to 14 are stored, in slots 0 to 13. Any other
                            // index is ignored.
                            if (index >= 0x01 && index <= 14)
                            {
                                CLO_DimTim[index-1] = time;
                                CLO_DimLev[index-1] = dim;
                            }
                        }
                    }
                    else
                    {
                        usb_read_res = 0x03;
                    }
                }
                else
                {
                    usb_read_res = 0x03;
                }

                // Returns to step 20 for the next entry.
                bStatus_USB_Read_In_Process--;
                tmr_usb_Read.Interval = 5;
                tmr_usb_Read.Start();

                return;
            }
            // CLO Setting Flow ----------------------------------------------

            if (22 == bStatus_USB_Read_In_Process)
            {
                // Returning to 0 ends the sequence, so later ticks do nothing.
                bStatus_USB_Read_In_Process = 0x00;
                // Error codes take precedence over every success or verification message. Code
                // 0x01 is not set anywhere in this method.
                if (0x01 == usb_read_res)
                {
                    label_STATUS.Text = str_Err3;
                }
                else if (0x02 == usb_read_res)
                {
                    label_STATUS.Text = str_Err4;
                }
                else if (0x03 == usb_read_res)
                {
                    label_STATUS.Text = str_Err5;
                }
                else if (read_by_btn)
                {
                    label_STATUS.Text = str_Read_End_OK;
                    Set_Ok_Flag(true);
                }
                else if (verify_fail)
                {
                    label_STATUS.Text = str_Write_Fail;
                }
                else
                {
                    label_STATUS.Text = str_Write_End_OK;
                    Set_Ok_Flag(true);
                }
                // Unlike the failure path in step 1, the offline save button is not re-enabled
                // here.
                tBtn_nfc.Enabled = true;
                tBtn_wire.Enabled = true;
                tBtn_Write.Enabled = true;
                tBtn_Read.Enabled = true;
                tBtn_Save.Enabled = true;
                tBtn_Load.Enabled = true;
                tBtn_Read.ForeColor = System.Drawing.Color.Black;
            }
        }

    }
}
