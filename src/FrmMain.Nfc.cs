/*
 * Drives an NFC programmer and reads a lamp driver's settings from a tag, for the main window. Two
 * transports are used. Gen-V2 frames go over serialPort1, starting with 0x3A, then two header
 * bytes, a payload length byte, the payload, and a byte-wrapped sum of every byte after 0x3A. The
 * other path goes through AirSet calls that fill the shared buffer AirSet.g_aryAnswer. Two
 * timer-driven state machines set the order of calls: tmr_Connect_Tick probes the programmer and
 * shows its revision. timer_nfc_Read_Tick cycles through connect, select, block read and re-check,
 * and hands the decoded values to frmHome, frmTmr, frmOTP and frmCLO.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Opens the help window modally, centred over the main form, and returns only after it is
        /// closed.
        /// </summary>
        private void bt_Help_Click(object sender, EventArgs e)
        {
            FormHelp frm = new FormHelp();
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.ShowDialog();
        }

        /// <summary>
        /// Computes (int)(1024 * (res + 10) / (res + 2010)), truncating toward zero. For res = 0
        /// this gives 10240 / 2010 = 5.09, so 5. For res = 1990 it gives 2048000 / 4000 = 512. Even
        /// at res = 65535 the result is 993, so it fits the ushort return.
        /// </summary>
        private ushort Set_OTP_Res_Val(ushort res) //calculate the OTP setup value
        {
            double dres, m;
            int res1;
           
            res1 = 10 + res;
            
            dres = 1024.0 * res1;
            m = res1 + 2000.0;
            res1 = (int)(dres / m);
            
            return((ushort)res1);
        }

        /// <summary>
        /// Shows or hides the control named "Flag_OK" in each FormHome hosted in panel_home. Only
        /// direct children of that form are searched, so a flag nested inside another container
        /// would not be found.
        /// </summary>
        private void Set_Ok_Flag(bool b)
        {
            foreach (Form c1 in panel_home.Controls)
            {
                if (c1 is FormHome)
                {
                    foreach (Control c2 in c1.Controls)
                    {
                        if (c2.Name == "Flag_OK")
                        {
                            c2.Visible = b;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only txt is used, and it goes into lab_TotalSetNum. The read timer passes null, which
        /// blanks the label.
        /// </summary>
        private void update_write_Cycle(Boolean visible, string txt)
        {
            lab_TotalSetNum.Text = txt;
        }

        /// <summary>
        /// Reads a big-endian word from the answer buffer. Bytes 0x01, 0x2C at index and index + 1
        /// give 300. index + 1 must still lie inside the buffer.
        /// </summary>
        private ushort ReadWordFromBuffer(byte index)
        {
            return (ushort)((AirSet.g_aryAnswer[index] << 8) + AirSet.g_aryAnswer[index + 1]);
        }

        /// <summary>
        /// Returns one raw byte of the last answer, with no checksum test.
        /// </summary>
        private byte ReadByteFromBuffer(byte index)
        {
            return AirSet.g_aryAnswer[index];
        }

        //
        // NFC GEN-V2 Functions
        //

        private void nfc_v2_InitComm(string comm)
        {
            // Closes the port before setting PortName, because a SerialPort's name cannot be
            // changed while it is open. Every exception is swallowed, so a caller learns of a
            // failed open only from serialPort1.IsOpen, which tmr_Connect_Tick checks before
            // sending.
            try
            {
                // 发送串口启动参数设置
                serialPort1.Close();
                this.serialPort1.PortName = comm;
                this.serialPort1.BaudRate = 115200;
                this.serialPort1.Parity = Parity.None;
                this.serialPort1.StopBits = StopBits.One;
                this.serialPort1.DataBits = 8;
                this.serialPort1.Handshake = Handshake.None;
                this.serialPort1.WriteTimeout = 500; //Set Write overtime
                this.serialPort1.ReadTimeout = 1500; //Set Read overtime
                this.serialPort1.WriteBufferSize = 512;
                this.serialPort1.ReadBufferSize = 512;
                // NewLine only affects ReadLine and WriteLine. The senders in this class use the
                // byte-array Write overload, which ignores it.
                this.serialPort1.NewLine = "\r";
                serialPort1.Open();
            }
            catch (UnauthorizedAccessException) { }
            catch { }

            // No status is returned; IsOpen carries the result.
            return;
        }

        /// <summary>
        /// Builds a 7-byte read request: start byte, two header bytes, a payload length of 2, then
        /// block_num and block_cnt, then the checksum.
        /// </summary>
        private void nfc_v2_read_blocks(byte block_num, byte block_cnt)
        {
            byte[] buf = new byte[7];

            buf[0] = 0x3A;
            buf[1] = 0x32;
            buf[2] = 0x02;
            buf[3] = 0x02;
            buf[4] = block_num;
            buf[5] = block_cnt;

            // The checksum is the byte sum of indexes 1 to 5, wrapping at 256. For block_num 0x10
            // and block_cnt 2 it is 0x32 + 0x02 + 0x02 + 0x10 + 0x02 = 0x48.
            buf[6] = buf[1];
            buf[6] += buf[2];
            buf[6] += buf[3];
            buf[6] += buf[4];
            buf[6] += buf[5];

            // Dropping stale input first means the next read of the port sees only the reply to
            // this request.
            serialPort1.DiscardInBuffer(); //Discard the cache
            serialPort1.Write(buf, 0, 7);
        }

        /// <summary>
        /// Sends block_cnt blocks of 4 bytes each, taken from the start of buf, so buf must hold at
        /// least block_cnt * 4 bytes.
        /// </summary>
        private void nfc_v2_write_blocks(byte block_num, byte block_cnt, byte[] buf)
        {
            // The frame is len + 7 bytes in this 128-byte array, which leaves room for at most 30
            // blocks.
            byte[] txbuf = new byte[128];
            int len;
            byte idx;

            len = block_cnt * 4;

            txbuf[0] = 0x3A;
            txbuf[1] = 0x32;
            txbuf[2] = 0x03;
            // The length byte counts the two address bytes plus the data. For 2 blocks, len is 8
            // and this byte is 10.
            txbuf[3] = (byte)(len + 2);
            txbuf[4] = block_num;
            txbuf[5] = block_cnt;

            for (uint i = 0; i < len; i++)
            {
                txbuf[6 + i] = buf[i];
            }

            idx = 0;
            // Sums bytes 1 to len + 5 and stores the result right after the data. For 2 blocks the
            // checksum lands at index 14, and 15 bytes are written. With block_cnt 0, a 7-byte
            // frame with no data is sent.
            for (uint i = 1; i < (len + 6); i++)
            {
                idx += txbuf[i];
            }
            txbuf[len + 6] = idx;

            serialPort1.DiscardInBuffer(); //Discard the cache
            serialPort1.Write(txbuf, 0, len + 7);
        }

        /// <summary>
        /// Validates a reply laid out like the requests: 0x3A, two header bytes, a length byte, the
        /// payload, then the sum of bytes 1 to len + 3. buf must hold at least len + 5 bytes.
        /// </summary>
        private bool nfc_v2_check_feedback(byte[] buf)
        {
            byte len;
            byte idx;

            if (buf[0] != 0x3A) return false;

            len = buf[3];
            idx = buf[4];

            // A reply whose only payload byte is 0xFE is rejected before its checksum is even
            // looked at.
            if (len == 1 && idx == 0xFE) return false;
            
            // Example: reply 3A 31 00 02 01 05 passes only if buf[6] equals 0x31 + 0x00 + 0x02 +
            // 0x01 + 0x05 = 0x39.
            idx = 0;
            for (uint i = 1; i < len + 4; i++)
            {
                idx += buf[i];
            }

            if (buf[len + 4] != idx) return false;

            return true;
        }

        /// <summary>
        /// Sends exactly one 4-byte block taken from buf[0] to buf[3], in a 10-byte frame. It uses
        /// header byte 0x33, where block read and write use 0x32. The length byte is 5: the block
        /// number plus 4 data bytes.
        /// </summary>
        private void nfc_v2_offline_write_single_block(byte block_num, byte[] buf)
        {
            byte[] txbuf = new byte[64];
            byte idx;

            txbuf[0] = 0x3A;
            txbuf[1] = 0x33;
            txbuf[2] = 0x02;
            txbuf[3] = 0x05;
            txbuf[4] = block_num;
            txbuf[5] = buf[0];
            txbuf[6] = buf[1];
            txbuf[7] = buf[2];
            txbuf[8] = buf[3];

            idx = 0;
            // The checksum covers indexes 1 to 8 and is placed at index 9.
            for (uint i = 1; i < 9; i++)
            {
                idx += txbuf[i];
            }

            txbuf[9] = idx;

            serialPort1.DiscardInBuffer(); //Discard the cache
            serialPort1.Write(txbuf, 0, 10);
        }

        /// <summary>
        /// This sender and the next two share one 6-byte shape: a length of 1, a payload byte 0x01,
        /// and a checksum over indexes 1 to 4. They differ only in header bytes 1 and 2. Here the
        /// checksum is 0x33 + 0x00 + 0x01 + 0x01 = 0x35.
        /// </summary>
        private void nfc_v2_offline_reset()
        {
            byte[] txbuf = new byte[32];
            byte idx;

            txbuf[0] = 0x3A;
            txbuf[1] = 0x33;
            txbuf[2] = 0x00;
            txbuf[3] = 0x01;
            txbuf[4] = 0x01;

            idx = 0;
            for (uint i = 1; i < 5; i++)
            {
                idx += txbuf[i];
            }

            txbuf[5] = idx;

            serialPort1.DiscardInBuffer(); //Discard the cache
            serialPort1.Write(txbuf, 0, 6);
        }

        /// <summary>
        /// Same frame as nfc_v2_offline_reset except that byte 2 is 0x04, which makes the checksum
        /// 0x39.
        /// </summary>
        private void nfc_v2_offline_save()
        {
            byte[] txbuf = new byte[32];
            byte idx;

            txbuf[0] = 0x3A;
            txbuf[1] = 0x33;
            txbuf[2] = 0x04;
            txbuf[3] = 0x01;
            txbuf[4] = 0x01;

            idx = 0;
            for (uint i = 1; i < 5; i++)
            {
                idx += txbuf[i];
            }

            txbuf[5] = idx;

            serialPort1.DiscardInBuffer(); //Discard the cache
            serialPort1.Write(txbuf, 0, 6);
        }

        /// <summary>
        /// Uses header byte 0x31, the same first header byte as the version probe in
        /// tmr_Connect_Tick. Its checksum is 0x31 + 0x01 + 0x01 + 0x01 = 0x34.
        /// </summary>
        private void nfc_v2_sw_reset()
        {
            byte[] txbuf = new byte[32];
            byte idx;

            txbuf[0] = 0x3A;
            txbuf[1] = 0x31;
            txbuf[2] = 0x01;
            txbuf[3] = 0x01;
            txbuf[4] = 0x01;

            idx = 0;
            for (uint i = 1; i < 5; i++)
            {
                idx += txbuf[i];
            }

            txbuf[5] = idx;

            serialPort1.DiscardInBuffer(); //Discard the cache
            serialPort1.Write(txbuf, 0, 6);
        }

        /// <summary>
        /// Sends the profile name as a fixed 32-byte payload in a 37-byte frame. A null name makes
        /// GetBytes throw before anything is sent.
        /// </summary>
        private void nfc_v2_offline_write_name(string profile_name)
        {
            byte[] txbuf = new byte[64];
            byte idx;

            // Encoding.Default follows the platform's default code page, so the bytes on the tag
            // depend on the machine that writes them.
            byte[] b1 = System.Text.Encoding.Default.GetBytes(profile_name);

            int bs = b1.Length;
            // The cut is made by byte count, not character count. A name longer than 32 bytes
            // loses its tail, and a multi-byte character can be split at the boundary.
            if (bs > 32) bs = 32;

            byte[] wf = new byte[32];
            for (uint i = 0; i < 32; i++) wf[i] = 0x00;
            for (uint i = 0; i < bs; i++)
            {
                wf[i] = b1[i];
            }
            
            txbuf[0] = 0x3A;
            txbuf[1] = 0x33;
            txbuf[2] = 0x03;
            // 0x20 is the 32-byte payload length. Shorter names are padded with the zero bytes set
            // above.
            txbuf[3] = 0x20;

            for (uint i = 0; i < 32; i++)
            {
                txbuf[i + 4] = wf[i];
            }

            idx = 0;
            // The checksum covers indexes 1 to 35 and is stored at 36, the last of the 37 bytes
            // sent.
            for (uint i = 1; i < 36; i++)
            {
                idx += txbuf[i];
            }

            txbuf[36] = idx;

            serialPort1.DiscardInBuffer(); //Discard the cache
            serialPort1.Write(txbuf, 0, 36+1);
        }

        /// <summary>
        /// Step machine on bStatus_Connect_In_Process that probes the programmer. The timer is
        /// stopped on entry and restarted only on paths that want another tick, so any path that
        /// returns without Start ends the polling. Step 0 only waits 10 ms. Step 1 sends a probe.
        /// Later steps read the answer and show the revision.
        /// </summary>
        private void tmr_Connect_Tick(object sender, EventArgs e)
        {
            tmr_Connect.Stop();

            if (bStatus_Connect_In_Process == 0)
            {
                bStatus_Connect_In_Process++;
                tmr_Connect.Interval = 10;
                tmr_Connect.Start();
                return;
            }

            if (bStatus_Connect_In_Process == 1)
            {
                // Airset mode splits into the Gen-V2 serial programmer and the older USB
                // programmer reached through AirSet.
                if (airset_mode_selected)
                {
                    if (airset_v2_selected)
                    {
                        // The probe is a 6-byte frame with one payload byte 0x02. Its trailing
                        // 0xFF is replaced by the sum 0x31 + 0x00 + 0x01 + 0x02 = 0x34.
                        byte[] buf2 = new byte[6] { 0x3A, 0x31, 0x00, 0x01, 0x02, 0xFF };

                        buf2[5] = buf2[1];
                        buf2[5] += buf2[2];
                        buf2[5] += buf2[3];
                        buf2[5] += buf2[4];
                        
                        label_STATUS.Text = "NFC Programmer Gen.V2";

                        // If the port is closed, nothing restarts the timer. Polling then stops,
                        // and the label shows only the generation text.
                        if (serialPort1.IsOpen)
                        {
                            //发送
                            serialPort1.DiscardInBuffer(); //Discard the cache
                            serialPort1.Write(buf2, 0, 6);

                            // The reply is read 100 ms later, by the branch for steps above 1.
                            bStatus_Connect_In_Process++;
                            tmr_Connect.Interval = 100;
                            tmr_Connect.Start();
                            return;
                        }
                    }
                    else
                    {
                        // While USBHandlecheck returns a positive value, the code calls USBconnect
                        // and stays on step 1, retrying every 200 ms. Otherwise it shows the wait
                        // text and stops polling.
                        if (AirSet.USBHandlecheck() > 0)
                        {
                            AirSet.USBconnect();
                            label_STATUS.Text = str_Connect;
                            tmr_Connect.Interval = 200;
                            tmr_Connect.Start();
                            return;
                        }
                        else
                        {
                            label_STATUS.Text = str_Wait;
                        }
                    }
                }
                else
                {
                    // Wire mode sends an 8-byte 0x55 frame whose last byte is filled by
                    // CrcCheck.GetChecksum, then reads the answer on the next tick.
                    byte[] buf2 = new byte[8] { 0x55, 0x06, 0x05, 0xFF, 0xFF, 0xFF, 0x03, 0xFF };
                    buf2[7] = CrcCheck.GetChecksum(buf2, 1, 7);
                    SendMessage(buf2, 8);
                    label_STATUS.Text = str_Connect_cbl;
                    bStatus_Connect_In_Process++;
                    tmr_Connect.Interval = 100;
                    tmr_Connect.Start();
                    return;
                }
            }

            else if (airset_mode_selected)
            {
                // Gen-V2 answer handling. Only bytes already received by this tick are read,
                // capped at the 64-byte buffer.
                byte[] rcv = new byte[64];

                if (serialPort1.IsOpen)
                {
                    int ret;
                    
                    ret = serialPort1.BytesToRead;

                    if (ret > 0)
                    {
                        serialPort1.Read(rcv, 0, Math.Min(ret, rcv.Length));

                        if (nfc_v2_check_feedback(rcv))
                        {
                            byte ma, mi;
                            string ch;
                            
                            // The first two payload bytes are shown as major.minor. The timer is
                            // not restarted on this path, so this is the last tick whether or not
                            // the reply was valid.
                            ma = rcv[4];
                            mi = rcv[5];
                            ch = ma.ToString() + "." + mi.ToString();

                            label_STATUS.Text = "NFC Programmer Gen.V2: " + ch;
                        }
                    }
                }
            }
            else
            {
                // Wire mode answer handling. The step goes back to 1 and the timer is restarted at
                // 1000 ms, so the probe is sent again each second until a valid reply arrives.
                byte[] rcv = new byte[32];
                uint rcv_len = 0;
                ReceiveMessage(rcv, ref rcv_len);
                
                bStatus_Connect_In_Process--;
               
                tmr_Connect.Interval = 1000;
                tmr_Connect.Start();

                // A reply counts as valid when it is non-empty, CrcCheck.GetChecksum over it from
                // index 1 gives zero, and byte 2 is not 0x15. Bytes 7, 8 and 9 are then shown as a
                // three-part revision, and the timer is stopped so probing ends.
                if ((rcv_len > 0) && (CrcCheck.GetChecksum(rcv, 1, rcv_len) == 0) && (0x15 != rcv[2]))
                {
                    byte ma, mi, io;
                    string ch;

                    ma = rcv[7];
                    mi = rcv[8];
                    io = rcv[9];
                    ch = ma.ToString() + "." + mi.ToString() + "." + io.ToString();

                    label_STATUS.Text = str_Prg_Rev + ch;
                    tmr_Connect.Stop();
                }
            }
        }

        /// <summary>
        /// Step machine on bStatus_NFC_Read_In_Process. Step 1 connects over USB, step 2 selects a
        /// tag, step 3 reads and decodes the settings, and step 4 decides whether to reconnect or
        /// read again. tmr_Connect is stopped as well, so the two state machines never tick against
        /// each other.
        /// </summary>
        private void timer_nfc_Read_Tick(object sender, EventArgs e)
        {
            tmr_Connect.Stop();
            tmr_nfc_Read.Stop();
            update_write_Cycle(false, null);

            // Stop request: the field is switched off, buttons are re-enabled and the step is set
            // to 0. No branch handles step 0 and the timer was already stopped, so reading ends
            // here. The flag itself is not cleared in this method.
            if (bInform_NFC_Read_Stop)
            {
                AirSet.FieldOff();
                label_STATUS.Text = str_Wait;
                Set_Ok_Flag(false);
                bStatus_NFC_Read_In_Process = 0;
                tBtn_nfc.Enabled = true;
                tBtn_wire.Enabled = true;
                tBtn_Write.Enabled = true;
                tBtn_Read.Enabled = true;
                tBtn_Save.Enabled = true;
                tBtn_Load.Enabled = true;
                tBtn_Read.ForeColor = System.Drawing.Color.Black;
                tBn_OffLine_Save.Enabled = true;
            }

            if (bStatus_NFC_Read_In_Process == 1)
            {
                // The step stays at 1, calling USBconnect every 500 ms, while USBHandlecheck is
                // positive. Once it is not, the step moves to 2.
                if (AirSet.USBHandlecheck() > 0)
                {
                    tmr_nfc_Read.Interval = 500;
                    label_STATUS.Text = str_Connect;
                    AirSet.USBconnect();
                }
                else
                {
                    bStatus_NFC_Read_In_Process++;
                    tmr_nfc_Read.Interval = 100;
                }
                tmr_nfc_Read.Start();
                return;
            }

            else if (bStatus_NFC_Read_In_Process == 2)
            {
                // A positive Select result sends the step back to 1. Any other result moves it on
                // to 3 to read blocks.
                if (AirSet.Select() > 0)
                {
                    label_STATUS.Text = str_Connect;
                    bStatus_NFC_Read_In_Process--;
                }
                else
                {
                    bStatus_NFC_Read_In_Process++;
                }
                tmr_nfc_Read.Interval = 100;
                tmr_nfc_Read.Start();
                return;
            }

            else if (bStatus_NFC_Read_In_Process == 3)
            {
                // Each AirSet.ReadBlock call overwrites g_aryAnswer, so every block below is
                // decoded fully before the next read. Any failed read or checksum sets is_error,
                // with the exceptions noted further down.
                Boolean is_error = false;

                // Driver Model - Block 0
                if (AirSet.ReadBlock(0) == true)
                {
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        string driver = null;
                        // Each answer byte becomes one char by direct cast, with no text decoding.
                        // Zero padding and checksum bytes end up in the model string too.
                        // Appending to the initial null string just starts the concatenation.
                        for (byte i = 0; i < AirSet.g_aryAnswer.Length; i++)
                        {
                            driver += ((char)(AirSet.g_aryAnswer[i])).ToString();
                        }
                        frmHome.SetDrvModel(driver);
                    }
                    else
                    {
                        is_error = true;
                    }
                }
                else
                {
                    is_error = true;
                }

                // Firm Revision - Block 96
                if (AirSet.ReadBlock(96) == true)
                {
                    // Firmware revision is shown as byte 0 "." byte 1. This block gets no CrcCheck
                    // test.
                    byte fr1 = AirSet.g_aryAnswer[0];
                    byte fr2 = AirSet.g_aryAnswer[1];
                    string revision = fr1.ToString() + "." + fr2.ToString();
                    frmHome.SetFwRevision(revision);
                }
                else
                {
                    is_error = true;
                }

                // Iout - Block 16
                if (AirSet.ReadBlock(16) == true)
                {
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        ushort il, ih;
                        ushort dim_high, dim_low;

                        il = ReadWordFromBuffer(0);
                        ih = ReadWordFromBuffer(2);
                        frmHome.SetIoutRang(il, ih);

                        // The dim-off values are stored in hundredths. A word of 500 is passed on
                        // as 5.0. The low value is taken from offset 10 and the high value from
                        // offset 8.
                        dim_low = ReadWordFromBuffer(10);
                        double dim_volt = dim_low;
                        dim_volt = dim_volt / 100;
                        frmHome.SetDimOff_L(dim_volt);

                        dim_high = ReadWordFromBuffer(8);
                        dim_volt = dim_high;
                        dim_volt = dim_volt / 100;
                        frmHome.SetDimOff_H(dim_volt);
                    }
                    else
                    {
                        is_error = true;
                    }
                }
                else
                {
                    is_error = true;
                }

                // Iout & DimMode & DimProfile - Block 32
                if (AirSet.ReadBlock(32) == true)
                {
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        ushort xIout;
                        byte bDimMode;

                        // Word 0 holds the output current and byte 2 holds the dim mode. Both go
                        // to frmHome, and the mode also goes to frmTmr.
                        xIout = ReadWordFromBuffer(0);
                        bDimMode = AirSet.g_aryAnswer[2];

                        frmHome.SetIoutRead(xIout);
                        frmHome.ResetIoutSet(xIout);
                        frmHome.SetDimModeNFC(bDimMode);
                        frmTmr.SetModeNFC(bDimMode);

                        // Only modes 0x0B, 0x0E and 0x0F carry a timer profile. It is six level
                        // words and five time words, interleaved from offset 4, then a slew rate
                        // at 26 and a midnight byte at 28.
                        if ((bDimMode == 0x0B) || (bDimMode == 0x0E) || (bDimMode == 0x0F))
                        {
                            TsDimLev[0] = ReadWordFromBuffer(4);
                            TsDimTim[0] = ReadWordFromBuffer(6);
                            TsDimLev[1] = ReadWordFromBuffer(8);
                            TsDimTim[1] = ReadWordFromBuffer(10);
                            TsDimLev[2] = ReadWordFromBuffer(12);
                            TsDimTim[2] = ReadWordFromBuffer(14);
                            TsDimLev[3] = ReadWordFromBuffer(16);
                            TsDimTim[3] = ReadWordFromBuffer(18);
                            TsDimLev[4] = ReadWordFromBuffer(20);
                            TsDimTim[4] = ReadWordFromBuffer(22);
                            TsDimLev[5] = ReadWordFromBuffer(24);
                            TsSlewRate = ReadWordFromBuffer(26);

                            // Levels are stored on a 1024 scale and converted to percent.
                            // Math.Round uses banker's rounding, so 512 gives 50, 1023 gives 99.9
                            // and then 100, and 128 gives 12.5 and then 12.
                            for (byte i = 0; i < 6; i++)
                            {
                                double tmp_DIM;
                                tmp_DIM = TsDimLev[i];
                                tmp_DIM = tmp_DIM * 100 / 1024;
                                TsDimLev[i] = (ushort)(Math.Round(tmp_DIM));
                                if (tmp_DIM - TsDimLev[i] > 0.6)
                                    TsDimLev[i]++;
                            }
                            
                            if (bDimMode == 0x0E)
                            {
                                // Mode 0x0E times are scaled by 100, so a stored 5 becomes 500,
                                // and then truncated into the shared TsDimTim array.
                                for (byte i = 0; i < 5; i++)
                                {
                                    double tmp_TIM;
                                    tmp_TIM = TsDimTim[i];
                                    tmp_TIM *= 100;
                                    TsDimTim[i] = (ushort)(tmp_TIM);
                                }
                            }
                            
                            frmTmr.SetConfig(bDimMode, TsDimLev, TsDimTim, TsSlewRate);
                            frmTmr.SetMidNight(ReadByteFromBuffer(28));
                        }
                    }
                    else
                    {
                        is_error = true;
                    }
                }
                else
                {
                    is_error = true;
                }

                // OTP & Reserved Data - Block 40
                if (AirSet.ReadBlock(40) == true)
                {
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        byte OTP_setting;
                        ushort OTP_on_max = 1600;
                        ushort OTP_off_max = 1600;
                        byte OTP_off_hysteresis = 100;
                                                
                        // Byte 18 is the enable flag, byte 17 the hysteresis, word 6 the on limit
                        // and word 4 the off limit. Both limits are stored at ten times the value
                        // shown.
                        OTP_setting = AirSet.g_aryAnswer[18];

                        OTP_on_max = (ushort)(ReadWordFromBuffer(6) / 10);
                        OTP_off_max = (ushort)(ReadWordFromBuffer(4) / 10);
                        OTP_off_hysteresis = AirSet.g_aryAnswer[17];

                        // OTP number limitation
                        if (OTP_on_max > 1600) OTP_on_max = 1600;
                        if (OTP_off_max > 1600) OTP_off_max = 1600;
                        if (OTP_on_max < 1) OTP_on_max = 1;
                        if (OTP_off_max < 1) OTP_off_max = 1;

                        if (OTP_off_max > OTP_on_max)
                            OTP_off_max = OTP_on_max;

                        // Hysteresis from 1 to 99 is kept as read. Both 0 and anything above 99
                        // become 100.
                        if (OTP_off_hysteresis > 99)
                            OTP_off_hysteresis = 100;
                       if (OTP_off_hysteresis < 1)
                            OTP_off_hysteresis = 100;

                        if (OTP_setting == 0xE0)
                        {
                            frmHome.SetLampOTPEna(true);
                        }
                        else
                        {
                            frmHome.SetLampOTPEna(false);
                        }
                        // frmOTP gets the limits only when the flag is exactly 0xE0. A checksum
                        // mismatch on this block leaves is_error unchanged.
                        if (frmHome.GetLampOTPEna() == true)
                            frmOTP.Reset_Config(OTP_on_max, OTP_off_max, OTP_off_hysteresis);
                    }
                }
                else
                {
                    is_error = true;
                }

                // CLO Setting - Block 48 & Block 56
                byte clo_blocks_read = 0;
                // Block 48 holds the CLO enable flag at byte 30 and the first seven level/time
                // word pairs, at i*4 and i*4 + 2. Block 56 holds pairs 7 to 13 in the same layout.
                if (AirSet.ReadBlock(48) == true)
                {
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        clo_blocks_read++;

                        if (AirSet.g_aryAnswer[30] == 0xE0)
                        {
                            frmHome.SetCLOEna(true);
                        }
                        else
                        {
                            frmHome.SetCLOEna(false);
                        }

                        if (frmHome.GetCLOEna() == true)
                        {
                            for (byte i = 0; i < 7; i++)
                            {
                                CLO_DimLev[i] = ReadWordFromBuffer((byte)(i * 4));
                                CLO_DimTim[i] = ReadWordFromBuffer((byte)(i * 4 + 2));
                            }
                        }
                    }
                }
                else
                {
                    is_error = true;
                }

                if (AirSet.ReadBlock(56) == true)
                {
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        clo_blocks_read++;

                        // This test uses the enable state set while decoding block 48. If block 48
                        // failed, the state left from an earlier pass or earlier setting is used
                        // instead.
                        if (frmHome.GetCLOEna() == true)
                        {
                            for (byte i = 0; i < 7; i++)
                            {
                                CLO_DimLev[i + 7] = ReadWordFromBuffer((byte)(i * 4));
                                CLO_DimTim[i + 7] = ReadWordFromBuffer((byte)(i * 4 + 2));
                            }
                        }
                    }
                }
                else
                {
                    is_error = true;
                }

                // clo_blocks_read counts how many of blocks 48 and 56 passed the checksum. The
                // table is converted and handed to frmCLO only when both did, so a half-read table
                // never reaches it.
                if ((clo_blocks_read > 1) && (frmHome.GetCLOEna() == true))
                {
                    // Levels go from the 1024 scale to percent and are rounded to half steps. A
                    // fraction above 0.5 rounds up, a fraction between 0 and 0.5 becomes .5, and
                    // exact .0 or .5 is kept. Example: 300 gives 29.30 and then 29.5; 520 gives
                    // 50.78 and then 51; 512 gives 50.
                    for (byte i = 0; i < 14; i++)
                    {
                        double tmpLev;
                        tmpLev = (double)(CLO_DimLev[i]);
                        tmpLev = tmpLev * 100 / 1024;

                        double tmpXLev = tmpLev - (Math.Truncate(tmpLev));
                        if (tmpXLev > 0.5)
                        {
                            tmpLev = Math.Truncate(tmpLev) + 1;
                        }
                        else if ((tmpXLev != 0.5) && (tmpXLev != 0))
                        {
                            tmpLev = Math.Truncate(tmpLev) + 0.5;
                        }
                        CLO_DimLev[i] = (decimal)tmpLev;
                    }

                    for (byte i = 1; i < 14; i++)// convert the unit from millisecond to second, because the data is saved as millisecond
                    {
                        // Decimal division keeps fractions, so 1500 becomes 1.5. Entry 0 is left
                        // undivided because the loop starts at 1.
                        CLO_DimTim[i] /= 1000;
                    }

                    frmCLO.SetConfig(CLO_DimLev, CLO_DimTim);
                }

                // Read Power-On Time - Block 97
                if (AirSet.ReadBlock(97) == true)
                {
                    string strPowerOnTime = null;
                    ushort PowerBlock1;
                    ushort PowerBlock2;

                    // Block 97 holds two 4-byte records. In each, byte 3 (or byte 7) must equal
                    // the wrapped sum of the three bytes before it, or that record counts as 0.
                    // The pattern 00 00 FF FF in the first record is shown as zero hours.
                    if (AirSet.g_aryAnswer[0] == 0x00 && AirSet.g_aryAnswer[1] == 0x00 && 0xFF == AirSet.g_aryAnswer[2] && 0xFF == AirSet.g_aryAnswer[3])
                    {
                        strPowerOnTime = "0 " + str_Hours;
                    }
                    else
                    {
                        if ((byte)(AirSet.g_aryAnswer[0] + AirSet.g_aryAnswer[1] + AirSet.g_aryAnswer[2]) != AirSet.g_aryAnswer[3])
                        {
                            PowerBlock1 = 0;
                        }
                        else
                        {
                            // The hour count is the big-endian word at the start of each record,
                            // and the larger of the two records is shown. Example: 00 64 03 67
                            // passes its check (0x00 + 0x64 + 0x03 = 0x67) and gives 100.
                            PowerBlock1 = ReadWordFromBuffer(0);
                        }

                        if ((byte)(AirSet.g_aryAnswer[4] + AirSet.g_aryAnswer[5] + AirSet.g_aryAnswer[6]) != AirSet.g_aryAnswer[7])
                        {
                            PowerBlock2 = 0;
                        }
                        else
                        {
                            PowerBlock2 = ReadWordFromBuffer(4);
                        }

                        if (PowerBlock1 > PowerBlock2)
                        {
                            strPowerOnTime = PowerBlock1.ToString();
                        }
                        else
                        {
                            strPowerOnTime = PowerBlock2.ToString();
                        }

                        strPowerOnTime = strPowerOnTime + " " + str_Hours;
                    }

                    frmCLO.SetTotalHours(strPowerOnTime);

                    decimal PowerHour;
                    PowerHour = 0;

                    // Byte 2 or byte 6 of a record counts half hours, and 0xFF there is read as 0.
                    // The pattern FF FF x x in the second record takes that x directly, without
                    // the sum check.
                    if (0xFF == AirSet.g_aryAnswer[4] && 0xFF == AirSet.g_aryAnswer[5] && AirSet.g_aryAnswer[6] == AirSet.g_aryAnswer[7])
                    {
                        PowerHour = AirSet.g_aryAnswer[6];
                    }
                    else
                    {
                        byte HalfHourBlock1;
                        byte HalfHourBlock2;

                        if ((byte)(AirSet.g_aryAnswer[0] + AirSet.g_aryAnswer[1] + AirSet.g_aryAnswer[2]) != AirSet.g_aryAnswer[3])
                        {
                            HalfHourBlock1 = 0;
                        }
                        else
                        {
                            HalfHourBlock1 = AirSet.g_aryAnswer[2];
                            if (HalfHourBlock1 == 0xFF)
                                HalfHourBlock1 = 0;
                        }

                        if ((byte)(AirSet.g_aryAnswer[4] + AirSet.g_aryAnswer[5] + AirSet.g_aryAnswer[6]) != AirSet.g_aryAnswer[7])
                        {
                            HalfHourBlock2 = 0;
                        }
                        else
                        {
                            HalfHourBlock2 = AirSet.g_aryAnswer[6];
                            if (HalfHourBlock2 == 0xFF)
                                HalfHourBlock2 = 0;
                        }

                        if (HalfHourBlock1 > HalfHourBlock2)
                        {
                            PowerHour = HalfHourBlock1;
                        }
                        else
                        {
                            PowerHour = HalfHourBlock2;
                        }
                    }

                    // The count is converted from half hours to hours, so 3 becomes 1.5.
                    PowerHour /= 2.0M; // 0.5 to Hours

                    frmTmr.SetPwrOnTime(PowerHour);
                }
                else
                {
                    is_error = true;
                }


                // An error goes back to searching, hides the OK flag and retries in 200 ms. A
                // clean pass shows success and re-reads after 1000 ms. Both move to step 4.
                if (is_error == true)
                {
                    label_STATUS.Text = str_Search;
                    Set_Ok_Flag(false);
                    tmr_nfc_Read.Interval = 200;
                }
                else
                {
                    label_STATUS.Text = str_Read_End_OK;
                    Set_Ok_Flag(true);
                    tmr_nfc_Read.Interval = 1000;
                }
               
                bStatus_NFC_Read_In_Process++;
                tmr_nfc_Read.Start();
                return;
            }

            else if (bStatus_NFC_Read_In_Process == 4)
            {
                // A positive USBHandlecheck sends the step back to 1 to reconnect. Otherwise it
                // goes to 3 and reads the tag again, so a visible tag is polled continuously.
                if (AirSet.USBHandlecheck() > 0)
                {
                    bStatus_NFC_Read_In_Process = 1;
                }
                else
                {
                    bStatus_NFC_Read_In_Process = 3;
                }
                
                tmr_nfc_Read.Interval = 200;
                tmr_nfc_Read.Start();
            }
        }

    }
}
