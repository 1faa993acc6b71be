/*
 * Writes lamp driver settings to an NFC tag as a state machine driven by tmr_nfc_v2_write, with
 * bStatus_NFC_Write_In_Process holding the current step. Steps 1 to 8 each send a block read with
 * nfc_v2_read_blocks and schedule the next tick 200 ms later. The next step reads the serial
 * reply, checks it with nfc_v2_check_feedback and builds a 32-byte image in the shared temp field
 * from the settings forms. It writes that image back with nfc_v2_write_blocks only when it differs
 * from what was read. Any write sets write_operation, which step 9 turns into the OK or fail
 * result before the cycle restarts at step 1 after 3 seconds.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        ///////////////////////////////////////////////////////////////////////////////
        // ** 進行NFC資料寫入之狀態結構 **
        private void tmr_nfc_v2_write_Tick(object sender, EventArgs e)
        {
            tmr_Connect.Stop(); // 停用 NFC 狀態偵測 timer (若後續有需要啟用，會再開啟)
            // Stopping this timer first means each branch below must start it again to keep the
            // cycle going. The abort branch does not start it, so the cycle halts there.
            tmr_nfc_v2_write.Stop(); // 停用此函數之 timer (若後續有需要啟用，會再開啟)

            // 檢查 NFC 連接狀態
            if (serialPort1.IsOpen == false)
            {
                // 顯示寫入中斷通知
                label_STATUS.Text = str_Err3;
                // 設定寫入中斷旗標
                bInform_NFC_Write_Stop = true;
            }

            // The flag may already be true on entry, or it may have just been set by the
            // closed-port check. Either way the step drops to 0, which matches none of the
            // branches below, and the timer stays stopped.
            if (bInform_NFC_Write_Stop)
            {
                // 顯示 Fail 圖案
                Set_Ok_Flag(false);

                // 放棄 NFC 資料寫入程序
                bStatus_NFC_Write_In_Process = 0;

                // Gives the toolbar back to the user, since the write cycle no longer runs. The
                // Write button's text colour is also reset to black.
                tBtn_nfc.Enabled = true;
                tBtn_wire.Enabled = true;
                tBtn_Write.Enabled = true;
                tBtn_Read.Enabled = true;
                tBtn_Save.Enabled = true;
                tBtn_Load.Enabled = true;
                tBtn_Write.ForeColor = System.Drawing.Color.Black;
                tBn_OffLine_Save.Enabled = true;
            } // if (bInform_NFC_Write_Stop)
            else
            {
                // A fresh 256-byte buffer is made on each tick. length is the number of bytes
                // already waiting on the port, and every step that handles a reply reads exactly
                // that many.
                byte[] buf = new byte[256];
                // 取得待讀取字元長度
                int length = serialPort1.BytesToRead;

                // Step 1 has no reply to consume yet. It only asks for blocks 0 to 7, and step 2
                // picks up the answer.
                if(bStatus_NFC_Write_In_Process == 1)
                {
                    // 讀取 block 0 ~ 7 的資料
                    nfc_v2_read_blocks(0, 8);

                    // The status label shows the writing message from the first step of each cycle
                    // onward.
                    label_STATUS.Text = str_Writing;

                    // 將狀態切換為 2
                    bStatus_NFC_Write_In_Process++;

                    // 編號為 2 之狀態需擷取讀取的資訊，因此將timer設定200 ms之時間差
                    tmr_nfc_v2_write.Interval = 200;
                    // Restarting after the interval change lets the next tick come 200 ms from
                    // now, which gives the tag time to answer the read.
                    tmr_nfc_v2_write.Start();
                } // if(bStatus_NFC_Write_In_Process == 1)
                else if (bStatus_NFC_Write_In_Process == 2)
                {
                    // 取得 連接燈具資訊
                    if (length > 0)
                    {
                        // Consumes the answer to the read sent in step 1. If the reply fails the
                        // check, nothing is loaded, but the cycle still moves on.
                        serialPort1.Read(buf, 0, length);
                        if (nfc_v2_check_feedback(buf))
                        {
                            // 燈具資訊放到第 7 ~ 38 byte 字元
                            for (uint i = 0; i < 32; i++)
                            {
                                // Shifts the 32 data bytes down by four, so the block data starts
                                // at index 0 and the first four reply bytes are dropped. The same
                                // shift is done in every later step before the data is compared.
                                buf[i] = buf[i + 4];
                            }
                            // LoadMode 功能選項
                            string str = null;
                            // Each byte is cast straight to a char, so bytes 0x41 0x42 give "AB".
                            // A zero byte becomes a '\0' char in the string rather than ending it,
                            // and the string is always 32 chars long.
                            for (byte i = 0; i < 32; i++)
                            {
                                str += ((char)buf[i]).ToString();
                            }

                            // The text from blocks 0 to 7 is handed to frmHome as the driver
                            // model. This is the only thing step 2 reads from the tag.
                            frmHome.SetDrvModel(str);
                        }
                    }

                    // 讀取 block 16 ~ 23 的資料
                    nfc_v2_read_blocks(16, 8);

                    // 將狀態切換為 3
                    bStatus_NFC_Write_In_Process++;

                    // 編號為 3 之狀態需擷取讀取的資訊，因此將timer設定200 ms之時間差
                    tmr_nfc_v2_write.Interval = 200;
                    // Step 2 moves on to step 3 whether or not a valid reply arrived.
                    tmr_nfc_v2_write.Start();
                }
                else if (bStatus_NFC_Write_In_Process == 3)
                {
                    // 讓 Iset 下拉選單選項與 flash 的設定一致性
                    if (frmHome.GetDimMode() == 4)
                    {
                        // In dim mode 4 the cut-offs are forced to 0 and 0.2, which become 0 and
                        // 20 after scaling. That exactly meets the 20-point gap enforced below, so
                        // no further change is made.
                        frmHome.SetDimOff_L(0);
                        frmHome.SetDimOff_H(0.2);
                    }

                    // The values are read after any forcing above, so the bytes packed below
                    // always match what the form now shows.
                    double DimOff_L = frmHome.GetDimOff_L();
                    double DimOff_H = frmHome.GetDimOff_H();
                    DimOff_L *= 100;
                    DimOff_H *= 100;
                    // Keeps the high cut-off at least 20 hundredths of a volt above the low one.
                    // Example: 0.5 and 0.6 become 50 and 60, so the high value is raised to 70 and
                    // 0.7 is pushed back to the form. This runs before the reply check, so the
                    // form is corrected even when no reply came.
                    if (DimOff_L + 20 > DimOff_H)
                    {
                        DimOff_H = DimOff_L + 20;
                        frmHome.SetDimOff_H(DimOff_H / 100);
                    }

                    // 取得 將寫入的 Iset 與 CLO 資訊
                    if(length > 0)
                    {
                        // Consumes the answer to the block 16 to 23 read that step 2 sent.
                        serialPort1.Read(buf, 0, length);
                        if (nfc_v2_check_feedback(buf))
                        {
                            ushort Min_IoutRang, Max_IoutRang;
                            ushort DimOff_H_U16, DimOff_L_U16;
                            bool write_flash;

                            for (uint i = 0; i < 32; i++)
                            {
                                buf[i] = buf[i + 4];
                            }
                            // Bytes 0 and 1 form a big-endian 16-bit value. For example, 0x01 then
                            // 0x2C gives 0x012C, which is 300.
                            Min_IoutRang = buf[0];
                            Min_IoutRang = (ushort)(Min_IoutRang << 8);
                            Min_IoutRang += buf[1];

                            // Bytes 2 and 3 give the upper end of the range in the same big-endian
                            // way.
                            Max_IoutRang = buf[2];
                            Max_IoutRang = (ushort)(Max_IoutRang << 8);
                            Max_IoutRang += buf[3];

                            // The output-current range read from the tag is shown on the form
                            // before anything is written.
                            frmHome.SetIoutRang(Min_IoutRang, Max_IoutRang);

                            // Rounded, as a percentage can land just under a whole number.
                            DimOff_H_U16 = (ushort)Math.Round(DimOff_H);
                            // For example, 0.29 × 100 is 28.999999999999996 as a double, which a
                            // plain cast would turn into 28. Rounding gives 29.
                            DimOff_L_U16 = (ushort)Math.Round(DimOff_L);

                            // Starting from a copy of the read data means every byte except 8 to
                            // 11 and the checksum goes back to the tag unchanged.
                            for (byte i = 0; i < temp.Length; i++)
                            {
                                temp[i] = buf[i];
                            }

                            // The high cut-off goes in bytes 8 and 9 and the low cut-off in bytes
                            // 10 and 11, both big-endian. For example, 70 becomes 0x00 then 0x46.
                            temp[8] = (byte)((DimOff_H_U16 >> 8) & 0xFF);
                            temp[9] = (byte)(DimOff_H_U16 & 0xFF);
                            temp[10] = (byte)((DimOff_L_U16 >> 8) & 0xFF);
                            temp[11] = (byte)(DimOff_L_U16 & 0xFF);

                            // Byte 31 holds a checksum over bytes 0 to 30, taken after all fields
                            // are set. Every image in this method is finished this way, except the
                            // step 8 image.
                            temp[31] = CrcCheck.GetChecksum(temp,0,31);

                            // 解決 Flash 壽命問題
                            write_flash = false;
                            // Only bytes 8 to 11 can differ, since the other bytes were copied
                            // from buf. The checksum byte is not compared.
                            for(byte i=8;i<12;i++)
                            {
                                if(buf[i] != temp[i])
                                {
                                    write_flash = true;
                                }
                            }

                            // The whole 32-byte image goes back as eight blocks starting at block
                            // 16, the same range that was read.
                            if (write_flash)
                            {
                                // 寫入 NFC 資料
                                nfc_v2_write_blocks(16, 8, temp);

                                // 寫入旗標
                                write_operation = true;

                                // 顯示訊息 - 開始寫入
                                label_STATUS.Text = str_WriteInProgress;
                            }
                        }
                    } // if(length > 0)
                    else
                    {
                        // With no bytes waiting, the search message and the fail flag are shown.
                        // The step still advances, and the next read is still sent.
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }

                    // 讀取 block 32 ~ 39 的資料
                    nfc_v2_read_blocks(32, 8);

                    // 將狀態切換為 4
                    bStatus_NFC_Write_In_Process++;

                    // 編號為 4 之狀態需擷取讀取的資訊，因此將timer設定200 ms之時間差
                    tmr_nfc_v2_write.Interval = 200;
                    tmr_nfc_v2_write.Start();
                } // if(bStatus_NFC_Write_In_Process == 3)
                else if (bStatus_NFC_Write_In_Process == 4)
                {
                    // The settings are collected before the reply check, so the Time Schedule
                    // conversion below runs even when no reply arrived.
                    ushort IoutSetting = frmHome.GetIoutSet();
                    byte MidNightOffTim = frmTmr.GetMidNight();
                    byte TempDeratingBit = 0xFF;
                    byte DimModeNFC;

                    DimModeNFC = frmHome.GetDimModeNFC();

                    // Time Schedule
                    if (DimModeNFC == 11)
                    {
                        // Mode 11 is replaced by the mode chosen on frmTmr, and that replaced
                        // value is what gets packed into byte 2.
                        DimModeNFC = frmTmr.GetModeNFC();

                        // Fills the TsDimLev, TsDimTim and TsSlewRate fields by reference. When
                        // the mode is not 11, these fields keep whatever they held before and are
                        // still packed below.
                        frmTmr.GetConfig(DimModeNFC, ref TsDimLev, ref TsDimTim, ref TsSlewRate);
                        for (byte i = 0; i < 6; i++)
                        {
                            // Rescales a percentage to a 0 to 1024 range, truncating. For example,
                            // 50 gives 512 and 33 gives 337.92, which becomes 337.
                            double tempDimLev = TsDimLev[i];
                            tempDimLev *= 1024;
                            tempDimLev /= 100;
                            TsDimLev[i] = (ushort)tempDimLev;
                        }

                        // Only mode 14 divides the five times by 100, truncating. For example, 350
                        // becomes 3.
                        if (DimModeNFC == 14)
                        {
                            for (byte i = 0; i < 5; i++)
                            {
                                double tempDimTim = TsDimTim[i];
                                tempDimTim /= 100;
                                TsDimTim[i] = (ushort)tempDimTim;
                            }
                        }
                    }

                    if(length > 0)
                    {
                        serialPort1.Read(buf, 0, length);
                        if (nfc_v2_check_feedback(buf))
                        {
                            byte temp_Index;
                            bool write_flash;

                            // 燈具資訊放到第 7 ~ 38 byte 字元
                            for (uint i = 0; i < 32; i++)
                            {
                                buf[i] = buf[i + 4];
                            }

                            // The image starts as all 0xFF, so any bytes past the packed fields
                            // stay 0xFF.
                            for (byte i = 0; i < temp.Length; i++)
                            {
                                temp[i] = 0xFF;
                            }

                            // The layout is as follows. Bytes 0 and 1 hold the current setting,
                            // byte 2 the mode and byte 3 the fixed 0xFF derating byte. Five level
                            // and time pairs of four bytes each fill bytes 4 to 23, the sixth
                            // level takes bytes 24 and 25, and the slew rate takes 26 and 27, all
                            // big-endian.
                            temp_Index = 0;
                            temp[temp_Index++] = (byte)(IoutSetting >> 8);
                            temp[temp_Index++] = (byte)(IoutSetting);
                            temp[temp_Index++] = DimModeNFC;
                            temp[temp_Index++] = TempDeratingBit;

                            temp[temp_Index++] = (byte)(TsDimLev[0] >> 8);
                            temp[temp_Index++] = (byte)(TsDimLev[0]);
                            temp[temp_Index++] = (byte)(((ushort)TsDimTim[0]) >> 8);
                            temp[temp_Index++] = (byte)(TsDimTim[0]);

                            temp[temp_Index++] = (byte)(TsDimLev[1] >> 8);
                            temp[temp_Index++] = (byte)(TsDimLev[1]);
                            temp[temp_Index++] = (byte)(((ushort)TsDimTim[1]) >> 8);
                            temp[temp_Index++] = (byte)(TsDimTim[1]);

                            temp[temp_Index++] = (byte)(TsDimLev[2] >> 8);
                            temp[temp_Index++] = (byte)(TsDimLev[2]);
                            temp[temp_Index++] = (byte)(((ushort)TsDimTim[2]) >> 8);
                            temp[temp_Index++] = (byte)(TsDimTim[2]);

                            temp[temp_Index++] = (byte)(TsDimLev[3] >> 8);
                            temp[temp_Index++] = (byte)(TsDimLev[3]);
                            temp[temp_Index++] = (byte)(((ushort)TsDimTim[3]) >> 8);
                            temp[temp_Index++] = (byte)(TsDimTim[3]);

                            temp[temp_Index++] = (byte)(TsDimLev[4] >> 8);
                            temp[temp_Index++] = (byte)(TsDimLev[4]);
                            temp[temp_Index++] = (byte)(((ushort)TsDimTim[4]) >> 8);
                            temp[temp_Index++] = (byte)(TsDimTim[4]);

                            temp[temp_Index++] = (byte)(TsDimLev[5] >> 8);
                            temp[temp_Index++] = (byte)(TsDimLev[5]);

                            temp[temp_Index++] = (byte)(TsSlewRate >> 8);
                            temp[temp_Index++] = (byte)(TsSlewRate);

                            // Only mode 15 uses byte 28, for the midnight-off time. Otherwise byte
                            // 28 stays 0xFF.
                            if (DimModeNFC == 15)
                            {
                                temp[temp_Index++] = MidNightOffTim;
                            }

                            temp[31] = CrcCheck.GetChecksum(temp, 0, 31);

                            // 解決 Flash 壽命問題
                            write_flash = false;
                            // Bytes 0 to 30 are compared, and the loop stops at the first
                            // difference. The checksum byte is left out.
                            for (byte i = 0; i < 31; i++)
                            {
                                if (buf[i] != temp[i])
                                {
                                    write_flash = true;
                                    break;
                                }
                            }

                            if (write_flash)
                            {
                                // Writes eight blocks starting at block 32, the range read in step
                                // 3.
                                nfc_v2_write_blocks(32, 8, temp);

                                // 寫入旗標
                                write_operation = true;

                                // 顯示訊息 - 開始寫入
                                label_STATUS.Text = str_WriteInProgress;
                            }
                        } // if (nfc_v2_check_feedback(buf))
                    }
                    else
                    {
                        // The step advances even with no reply, as in the earlier steps.
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }

                    // 讀取 block 40 ~ 47 的資料
                    nfc_v2_read_blocks(40, 8);

                    // 將狀態切換為 5
                    bStatus_NFC_Write_In_Process++;

                    // 編號為 5 之狀態需擷取讀取的資訊，因此將timer設定200 ms之時間差
                    tmr_nfc_v2_write.Interval = 200;
                    tmr_nfc_v2_write.Start();
                } // if(bStatus_NFC_Write_In_Process == 4)
                else if (bStatus_NFC_Write_In_Process == 5)
                {
                    ushort M1_H_Res, M1_L_Res, M2_H_Res, M2_L_Res;
                    ushort M3_H_Res, M3_L_Res, M4_H_Res, M4_L_Res;

                    byte OTP_Off_th, OTP_Off_high_L;

                    // Every threshold defaults to 0xFFFF and both OTP bytes to 0xFF. With OTP
                    // disabled, bytes 0 to 30 of the image are therefore all 0xFF.
                    M1_H_Res = 0xFFFF;
                    M2_H_Res = 0xFFFF;
                    M3_H_Res = 0xFFFF;
                    M4_H_Res = 0xFFFF;

                    M1_L_Res = 0xFFFF;
                    M2_L_Res = 0xFFFF;
                    M3_L_Res = 0xFFFF;
                    M4_L_Res = 0xFFFF;

                    OTP_Off_high_L = 0xFF;
                    OTP_Off_th = 0xFF;

                    bool lamp_otp_enable = frmHome.GetLampOTPEna();

                    if (lamp_otp_enable)
                    {
                        // frmOTP supplies the M2 low and high resistances and the off threshold by
                        // reference. Both resistances are then multiplied by 10, so 150 becomes
                        // 1500.
                        frmOTP.GetConfig(ref M2_L_Res, ref M2_H_Res, ref OTP_Off_th);

                        M2_L_Res *= 10;
                        M2_H_Res *= 10;
                        M1_L_Res = M2_H_Res; // M1 設定與 M2 的 resistance threshold 一致
                        M1_H_Res = M2_H_Res; // M1 設定與 M2 的 resistance threshold 一致

                        // The M4 values come from passing the scaled M2 values through
                        // Set_OTP_Res_Val.
                        M4_L_Res = Set_OTP_Res_Val(M2_L_Res);
                        M4_H_Res = Set_OTP_Res_Val(M2_H_Res);
                        M3_L_Res = M4_H_Res; // M3 設定與 M4 的 resistance set value 一致
                        M3_H_Res = M4_H_Res; // M3 設定與 M4 的 resistance set value 一致

                        // When OTP is enabled, byte 16 and byte 17 both end up holding the same
                        // threshold.
                        OTP_Off_high_L = OTP_Off_th;
                    }

                    if (length > 0)
                    {
                        serialPort1.Read(buf, 0, length);
                        if (nfc_v2_check_feedback(buf))
                        {
                            byte index;
                            bool write_flash;

                            // 燈具資訊放到第 7 ~ 38 byte 字元
                            for (uint i = 0; i < 32; i++)
                            {
                                buf[i] = buf[i + 4];
                            }

                            for (byte i = 0; i < temp.Length; i++)
                            {
                                temp[i] = 0xFF;
                            }

                            index = 0;

                            // The eight 16-bit thresholds fill bytes 0 to 15, big-endian, in the
                            // order M1 high, M1 low, M2 high, M2 low, and the same for M3 and M4.
                            temp[index++] = (byte)(M1_H_Res >> 8);
                            temp[index++] = (byte)(M1_H_Res);

                            temp[index++] = (byte)(M1_L_Res >> 8);
                            temp[index++] = (byte)(M1_L_Res);

                            temp[index++] = (byte)(M2_H_Res >> 8);
                            temp[index++] = (byte)(M2_H_Res);

                            temp[index++] = (byte)(M2_L_Res >> 8);
                            temp[index++] = (byte)(M2_L_Res);

                            temp[index++] = (byte)(M3_H_Res >> 8);
                            temp[index++] = (byte)(M3_H_Res);

                            temp[index++] = (byte)(M3_L_Res >> 8);
                            temp[index++] = (byte)(M3_L_Res);

                            temp[index++] = (byte)(M4_H_Res >> 8);
                            temp[index++] = (byte)(M4_H_Res);

                            temp[index++] = (byte)(M4_L_Res >> 8);
                            temp[index++] = (byte)(M4_L_Res);

                            temp[index++] = OTP_Off_high_L;
                            temp[index++] = OTP_Off_th;

                            // The 0xE0 marker goes into byte 18 only when OTP is enabled.
                            // Otherwise byte 18 stays 0xFF.
                            if (lamp_otp_enable)
                            {
                                temp[index++] = 0xE0;
                            }

                            temp[31] = CrcCheck.GetChecksum(temp, 0, 31);

                            // 解決 Flash 壽命問題
                            write_flash = false;
                            for (byte i = 0; i < 31; i++)
                            {
                                if (buf[i] != temp[i])
                                {
                                    write_flash = true;
                                    break;
                                }
                            }

                            if (write_flash)
                            {
                                // Writes eight blocks starting at block 40, the range read in step
                                // 4.
                                nfc_v2_write_blocks(40, 8, temp);

                                // 寫入旗標
                                write_operation = true;

                                // 顯示訊息 - 開始寫入
                                label_STATUS.Text = str_WriteInProgress;
                            }
                        } // if (nfc_v2_check_feedback(buf))
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }

                    // 讀取 block 48 ~ 55 的資料
                    nfc_v2_read_blocks(48, 8);

                    // 將狀態切換為 6
                    bStatus_NFC_Write_In_Process++;

                    // 編號為 6 之狀態需擷取讀取的資訊，因此將timer設定200 ms之時間差
                    tmr_nfc_v2_write.Interval = 200;
                    tmr_nfc_v2_write.Start();
                } // if(bStatus_NFC_Write_In_Process == 5)
                else if(bStatus_NFC_Write_In_Process == 6)
                {
                    bool CLO_Mode_Enable;

                    // Only an enabled CLO mode refreshes and rescales the CLO arrays. When it is
                    // off, the arrays keep their earlier contents, and those are still packed
                    // below.
                    CLO_Mode_Enable = frmHome.GetCLOEna();

                    if (CLO_Mode_Enable)
                    {
                        // CLO 0 ~ CLO 6
                        frmCLO.GetConfig(ref CLO_DimLev, ref CLO_DimTim);

                        // Rescales all 14 levels to a 0 to 1024 range in decimal. For example, 33
                        // becomes 337.92 and keeps its fraction until the cast to ushort during
                        // packing truncates it to 337.
                        for (byte i = 0; i < 14; i++)
                        {
                            decimal TempDimLev = CLO_DimLev[i];
                            TempDimLev *= 1024;
                            TempDimLev /= 100;
                            CLO_DimLev[i] = TempDimLev;
                        }

                        // Times 1 to 12 are capped at 50 and then multiplied by 1000, so 72
                        // becomes 50000, which still fits in 16 bits. Entries 0 and 13 are left as
                        // they are.
                        for(byte i=1;i<13;i++)
                        {
                            if(CLO_DimTim[i] > 50)
                            {
                                CLO_DimTim[i] = 50;
                            }
                            CLO_DimTim[i] *= 1000;
                        }
                    }

                    if(length > 0)
                    {
                        serialPort1.Read(buf, 0, length);
                        if (nfc_v2_check_feedback(buf))
                        {
                            bool write_flash;
 
                            // 燈具資訊放到第 7 ~ 38 byte 字元
                            for (uint i = 0; i < 32; i++)
                            {
                                buf[i] = buf[i + 4];
                            }

                            for (byte i = 0; i < temp.Length; i++)
                            {
                                temp[i] = 0xFF;
                            }

                            // Entries 0 to 6 take four bytes each in bytes 0 to 27: level high,
                            // level low, time high, time low. Bytes 28 and 29 stay 0xFF.
                            for (byte i = 0; i < 7; i++)
                            {
                                temp[i * 4] = (byte)(((ushort)CLO_DimLev[i]) >> 8);
                                temp[i * 4 + 1] = (byte)((ushort)CLO_DimLev[i]);
                                temp[i * 4 + 2] = (byte)(CLO_DimTim[i] >> 8);
                                temp[i * 4 + 3] = (byte)CLO_DimTim[i];
                            }

                            if (CLO_Mode_Enable)
                            {
                                // Byte 30 carries the 0xE0 marker only in this first CLO image,
                                // and only when CLO is enabled.
                                temp[30] = 0xE0;
                            }

                            temp[31] = CrcCheck.GetChecksum(temp,0,31);

                            // 解決 Flash 壽命問題
                            write_flash = false;
                            for (byte i = 0; i < 31; i++)
                            {
                                if (buf[i] != temp[i])
                                {
                                    write_flash = true;
                                    break;
                                }
                            }

                            if (write_flash)
                            {
                                // Writes eight blocks starting at block 48, the range read in step
                                // 5.
                                nfc_v2_write_blocks(48, 8, temp);

                                // 寫入旗標
                                write_operation = true;

                                // 顯示訊息 - 開始寫入
                                label_STATUS.Text = str_WriteInProgress;
                            }
                        } // if (nfc_v2_check_feedback(buf))
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }

                    // 讀取 block 56 ~ 63 的資料
                    nfc_v2_read_blocks(56, 8);

                    // 將狀態切換為 7
                    bStatus_NFC_Write_In_Process++;

                    // 編號為 7 之狀態需擷取讀取的資訊，因此將timer設定200 ms之時間差
                    tmr_nfc_v2_write.Interval = 200;
                    tmr_nfc_v2_write.Start();
                }
                else if(bStatus_NFC_Write_In_Process == 7)
                {
                    if (length > 0)
                    {
                        serialPort1.Read(buf, 0, length);
                        if (nfc_v2_check_feedback(buf))
                        {
                            bool write_flash;
                            // 燈具資訊放到第 7 ~ 38 byte 字元
                            for (uint i = 0; i < 32; i++)
                            {
                                buf[i] = buf[i + 4];
                            }

                            for (byte i = 0; i < temp.Length; i++)
                            {
                                temp[i] = 0xFF;
                            }

                            for (byte i = 0; i < 7; i++)
                            {
                                // Entries 7 to 13 use the same four-byte layout as step 6. These
                                // are the values rescaled in step 6, which this step relies on
                                // having run. There is no enable marker here, so byte 30 stays
                                // 0xFF.
                                temp[i * 4] = (byte)(((ushort)CLO_DimLev[i + 7]) >> 8);
                                temp[i * 4 + 1] = (byte)((ushort)CLO_DimLev[i + 7]);
                                temp[i * 4 + 2] = (byte)(CLO_DimTim[i + 7] >> 8);
                                temp[i * 4 + 3] = (byte)CLO_DimTim[i + 7];
                            }

                            temp[31] = CrcCheck.GetChecksum(temp,0,31);

                            // 解決 Flash 壽命問題
                            write_flash = false;
                            for (byte i = 0; i < 31; i++)
                            {
                                if (buf[i] != temp[i])
                                {
                                    write_flash = true;
                                    break;
                                }
                            }

                            if (write_flash)
                            {
                                // Writes eight blocks starting at block 56, the range read in step
                                // 6.
                                nfc_v2_write_blocks(56, 8, temp);

                                // 寫入旗標
                                write_operation = true;

                                // 顯示訊息 - 開始寫入
                                label_STATUS.Text = str_WriteInProgress;
                            }
                        } // if (nfc_v2_check_feedback(buf))
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }

                    // 讀取 block 97 ~ 104 的資料
                    nfc_v2_read_blocks(97, 8);

                    // 將狀態切換為 8
                    bStatus_NFC_Write_In_Process++;

                    // 編號為 8 之狀態需擷取讀取的資訊，因此將timer設定200 ms之時間差
                    tmr_nfc_v2_write.Interval = 200;
                    tmr_nfc_v2_write.Start();
                }
                else if(bStatus_NFC_Write_In_Process == 8)
                {
                    if (length > 0)
                    {
                        serialPort1.Read(buf, 0, length);
                        if (nfc_v2_check_feedback(buf))
                        {
                            byte ScheduleCountInit;
                            bool write_flash;
                            // 燈具資訊放到第 7 ~ 38 byte 字元
                            for (uint i = 0; i < 32; i++)
                            {
                                buf[i] = buf[i + 4];
                            }

                            // Starts from a copy of the read data, so only the bytes set below can
                            // change.
                            for (uint i = 0; i < temp.Length; i++)
                            {
                                temp[i] = buf[i];
                            }

                            // When the timer reset is requested, bytes 0 and 1 and bytes 8 and 9
                            // are zeroed, and bytes 2 and 3 are set to 0xFF.
                            if (frmCLO.GetTmrResetSta())
                            {
                                temp[0] = 0x00;
                                temp[1] = 0x00;
                                temp[2] = 0xFF;
                                temp[3] = 0xFF;
                                temp[8] = 0x00;
                                temp[9] = 0x00;
                            }

                            ScheduleCountInit = frmTmr.GetPwrOnTime();
                            // A power-on time of 0xFF leaves bytes 4 to 11 as read. Any other
                            // value fills bytes 6, 7 and 10 with that value and sets bytes 4 and 5
                            // to 0xFF.
                            if (ScheduleCountInit != 0xFF)
                            {
                                temp[4] = 0xFF;
                                temp[5] = 0xFF;
                                temp[6] = ScheduleCountInit;
                                temp[7] = ScheduleCountInit;
                                temp[10] = ScheduleCountInit;
                                // Byte 11 is the byte-truncated sum of bytes 8 to 10. For example,
                                // 0x80 + 0x90 + 0x10 is 0x120, which stores as 0x20. After a reset
                                // it is simply the power-on time.
                                temp[11] = (byte)(temp[8] + temp[9] + temp[10]);
                            }

                            // 解決 Flash 壽命問題
                            write_flash = false;
                            // Only the first 12 bytes are compared, and no checksum is added to
                            // this image.
                            for (uint i = 0; i < 12; i++)
                            {
                                if (temp[i] != buf[i])
                                {
                                    write_flash = true;
                                }
                            }

                            if (write_flash)
                            {
                                // Only three blocks starting at block 97 are written. That matches
                                // the 12 bytes compared, since the 32-byte images in the other
                                // steps span eight blocks.
                                nfc_v2_write_blocks(97, 3, temp);

                                // 寫入旗標
                                write_operation = true;

                                // 顯示訊息 - 開始寫入
                                label_STATUS.Text = str_WriteInProgress;
                            }
                        } // if (nfc_v2_check_feedback(buf))
                    }
                    else
                    {
                        label_STATUS.Text = str_Search;
                        Set_Ok_Flag(false);
                    }

                    // No read is sent here, and step 9 does not touch the port, so the next tick
                    // comes after only 10 ms.
                    bStatus_NFC_Write_In_Process++;

                    // 編號為 9 之狀態需判斷寫入是否OK，因此將timer設定10 ms之時間差
                    tmr_nfc_v2_write.Interval = 10;
                    tmr_nfc_v2_write.Start();
                }
                else if (bStatus_NFC_Write_In_Process == 9)
                {
                    // An out-of-range current setting overrides any write done in this cycle. The
                    // result shows as fail, and the OK counter and cycle display are left as they
                    // were.
                    if (Iset_out_of_range)
                    {
                        write_operation = false;
                        label_STATUS.Text = str_IsetOutRange;

                        Set_Ok_Flag(false);
                    }
                    else
                    {
                        // write_operation is true only if at least one of steps 3 to 8 issued a
                        // write in this cycle. A cycle that found nothing to change shows the
                        // abort message and the fail flag.
                        if (write_operation)
                        {
                            // Clearing the flag here lets the next cycle start without a leftover
                            // write result.
                            write_operation = false;
                            write_ok_times++;
                            label_STATUS.Text = str_Write_End_OK;

                            // 顯示 OK 圖案
                            Set_Ok_Flag(true);
                        }
                        else
                        {
                            label_STATUS.Text = str_Write_Abort;

                            // 顯示 Fail 圖案
                            Set_Ok_Flag(false);
                        }
                        // The display text is the counter joined to str_Write_OK_Times. For
                        // example, 5 gives "5" followed by that string.
                        update_write_Cycle(true, write_ok_times + str_Write_OK_Times);
                    }

                    // 重新啟動 NFC 寫入程序
                    bStatus_NFC_Write_In_Process = 1;

                    // 經過 3 秒重新啟動 NFC 寫入程序
                    tmr_nfc_v2_write.Interval = 3000;
                    // The cycle restarts at step 1 after 3 seconds and keeps repeating until the
                    // port closes or the stop flag is set.
                    tmr_nfc_v2_write.Start();
                }
            } // else if (bInform_NFC_Write_Stop)
        }
        ///////////////////////////////////////////////////////////////////////////////
    }
}
