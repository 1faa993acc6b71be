/*
 * Writes the lamp configuration into an NFC tag over the serial port, one step per tick of
 * tmr_nfc_v2_offline_save. The field bStatus_NFC_Write_In_Process selects the step. States 1–3
 * reset the EEPROM and write the profile name and the dim offsets. States 4, 6, 8 and 10 each
 * build a 32-byte image in the shared temp buffer and set the range wr_block_str..wr_block_end,
 * and the odd state after each sends that image one block per tick. States 12–14 write optional
 * timer blocks, 15 commits the save, 16 resets the device, and the stop flag or a closed port ends
 * the run and re-enables the toolbar buttons.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Each tick stops the timer, runs at most one state and returns; only the branch that ran
        /// restarts the timer, with its own interval, so a state value outside 1–16 leaves the
        /// timer stopped. The stop branch never clears bInform_NFC_Write_Stop, so whatever starts a
        /// run must clear it, set the state to 1 and start the timer, or the first tick ends the
        /// run.
        /// </summary>
        private void tmr_nfc_v2_offline_save_Tick(object sender, EventArgs e)
        {
            // tmr_Connect is stopped on every tick and nothing in this method restarts it, so it
            // stays off while the save runs.
            tmr_Connect.Stop();
            tmr_nfc_v2_offline_save.Stop();

            // A closed port becomes a stop in the same tick: the flag set here sends control into
            // the stop branch below, which clears the OK flag unless state 17 was reached.
            if (serialPort1.IsOpen == false)
            {
                label_STATUS.Text = str_Err3;
                bInform_NFC_Write_Stop = true;
            }

            if (bInform_NFC_Write_Stop)//手工停止
            {
                // State 17 is a save that state 16 finished: its OK flag stays.
                if (bStatus_NFC_Write_In_Process != 17) Set_Ok_Flag(false);
                // Returning without calling Start leaves the timer stopped, which is what ends the
                // run.
                bStatus_NFC_Write_In_Process = 0; //操作结束
                tBtn_nfc.Enabled = true;
                tBtn_wire.Enabled = true;
                tBtn_Write.Enabled = true;
                tBtn_Read.Enabled = true;
                tBtn_Save.Enabled = true;
                tBtn_Load.Enabled = true;
                return;
            }

            if (bStatus_NFC_Write_In_Process == 1)
            {
                // The OK flag is cleared at the start, so a run that stops partway never leaves it
                // set.
                Set_Ok_Flag(false);
                //EEPROM复位
                nfc_v2_offline_reset();
                label_STATUS.Text = str_Sync + "  0%";
                bStatus_NFC_Write_In_Process++;
                tmr_nfc_v2_offline_save.Interval = 100;
                tmr_nfc_v2_offline_save.Start();
                
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 2)//配置项名称 5%
            {
                // A null profile_name skips the name write, but the step still advances to the dim
                // offsets.
                if (profile_name != null)
                {
                    nfc_v2_offline_write_name(profile_name);
                }
                label_STATUS.Text = str_Sync + " 5%";
                bStatus_NFC_Write_In_Process++;
                tmr_nfc_v2_offline_save.Interval = 100;
                tmr_nfc_v2_offline_save.Start();
                
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 3)//亮度下限 10%
            {
                // Exponential mode (4) forces the offsets to 0 and 0.2 and writes them back into
                // frmHome before they are read.
                if (frmHome.GetDimMode() == 4)//exponential mode
                {
                    frmHome.SetDimOff_L(0);
                    frmHome.SetDimOff_H(0.2);
                }
                double ofl = frmHome.GetDimOff_L();
                double ofh = frmHome.GetDimOff_H();
                ofl *= 100;
                ofh *= 100;
                // The high offset is kept at least 20 points above the low one, and a raised value
                // is written back to frmHome. Example: low 0.30 and high 0.40 become 30 and 40; 30
                // + 20 = 50 > 40, so high becomes 50 and frmHome gets 0.5.
                if ((ofl + 20) > ofh)
                {
                    ofh = ofl + 20;
                    frmHome.SetDimOff_H(ofh / 100);
                }

                ushort OffHigh, OffLow;     //block 18 (0x12)
                // Rounded, as 0.57 * 100 lands just under 57.
                OffHigh = (ushort)Math.Round(ofh); OffLow = (ushort)Math.Round(ofl);
                // Block 18 holds high then low, each big-endian; the example above gives 00 32 00
                // 1E.
                temp[0] = (byte)(OffHigh >> 8); temp[1] = (byte)OffHigh; temp[2] = (byte)(OffLow >> 8); temp[3] = (byte)OffLow;
                wr_block_str = 18;
                nfc_v2_offline_write_single_block(wr_block_str, temp);
                label_STATUS.Text = str_Sync + " 10%";
                bStatus_NFC_Write_In_Process++;
                tmr_nfc_v2_offline_save.Interval = 100;
                tmr_nfc_v2_offline_save.Start();
                
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 4)//主设置  50%
            {
                ushort Setting_one;
                byte Mode;
                byte MidNight;
                byte Reserved;
                Setting_one = frmHome.GetIoutSet();
                MidNight = frmTmr.GetMidNight();
                Reserved = 0xff;
                Mode = frmHome.GetDimModeNFC();
                // In mode 11 the stored mode byte is replaced by the timer form's mode, and the
                // six levels, times and slew rate come from frmTmr. Each level is rescaled from
                // percent to a 0–1024 range and truncated, so 50 becomes 512 and 33 becomes 337.
                if (Mode == 11)//NFC timer mode
                {
                    Mode = frmTmr.GetModeNFC();
                    frmTmr.GetConfig(Mode, ref TsDimLev, ref TsDimTim, ref TsSlewRate);
                    for (byte i = 0; i < 6; i++)
                    {
                        double dul = TsDimLev[i];
                        dul *= 1024;
                        dul /= 100;
                        TsDimLev[i] = (ushort)dul;
                    }
                    // In mode 14 the first five times are divided by 100 and truncated, e.g. 1200
                    // becomes 12; the sixth time is never packed.
                    if (Mode == 14)//12h+12h
                    {
                        for (byte i = 0; i < 5; i++)
                        {
                            double dut = TsDimTim[i];
                            dut /= 100;
                            TsDimTim[i] = (ushort)dut;
                        }
                    }
                }

                // Filling with 0xFF first makes every byte the layout leaves unset read as 0xFF:
                // bytes 28–30, or 29–30 in mode 15.
                for (byte i = 0; i < temp.Length; i++)
                {
                    temp[i] = 0xff;
                }
                byte j = 0;
                // The image is big-endian throughout: current setting at 0–1, mode at 2, reserved
                // 0xFF at 3, level/time pairs for steps 0–4 at 4–23, level 5 at 24–25 and slew
                // rate at 26–27.
                temp[j++] = (byte)(Setting_one >> 8);	//size 2
                temp[j++] = (byte)(Setting_one);

                temp[j++] = Mode;	//mode (size 1)
                temp[j++] = Reserved;

                temp[j++] = (byte)(TsDimLev[0] >> 8);
                temp[j++] = (byte)(TsDimLev[0]);
                temp[j++] = (byte)(((ushort)TsDimTim[0]) >> 8);
                temp[j++] = (byte)(TsDimTim[0]);
                temp[j++] = (byte)(TsDimLev[1] >> 8);
                temp[j++] = (byte)(TsDimLev[1]);
                temp[j++] = (byte)(((ushort)TsDimTim[1]) >> 8);
                temp[j++] = (byte)(TsDimTim[1]);
                temp[j++] = (byte)(TsDimLev[2] >> 8);
                temp[j++] = (byte)(TsDimLev[2]);
                temp[j++] = (byte)(((ushort)TsDimTim[2]) >> 8);
                temp[j++] = (byte)(TsDimTim[2]);
                temp[j++] = (byte)(TsDimLev[3] >> 8);
                temp[j++] = (byte)(TsDimLev[3]);
                temp[j++] = (byte)(((ushort)TsDimTim[3]) >> 8);
                temp[j++] = (byte)(TsDimTim[3]);
                temp[j++] = (byte)(TsDimLev[4] >> 8);
                temp[j++] = (byte)(TsDimLev[4]);
                temp[j++] = (byte)(((ushort)TsDimTim[4]) >> 8);
                temp[j++] = (byte)(TsDimTim[4]);
                temp[j++] = (byte)(TsDimLev[5] >> 8);
                temp[j++] = (byte)(TsDimLev[5]);

                temp[j++] = (byte)(TsSlewRate >> 8);
                temp[j++] = (byte)(TsSlewRate);

                // Only mode 15 stores the midnight byte, at index 28.
                if (Mode == 15)
                {
                    temp[j++] = MidNight;
                }
                // The checksum byte at index 31 comes from CrcCheck over temp with arguments 0 and
                // 31, after every other byte is final.
                temp[31] = CrcCheck.GetChecksum(temp, 0, 31);

                // Blocks 32 to 39 are eight blocks of four bytes, which together hold the 32-byte
                // image.
                wr_block_str = 32;
                wr_block_end = 39;

                bStatus_NFC_Write_In_Process++;
                // No write happens in this state, so a 10 ms interval is enough before state 5
                // starts sending.
                tmr_nfc_v2_offline_save.Interval = 10;
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 5)//主设置  50%
            {
                // Each tick writes block wr_block_str from temp, then shifts temp left by four so
                // the next four bytes sit at index 0. Eight ticks send bytes 0–31, and the ninth
                // finds wr_block_str past wr_block_end and moves on. The shift reads up to
                // temp[31], so temp must hold at least 32 bytes. States 7, 9 and 11 repeat this
                // loop.
                if (wr_block_str <= wr_block_end)
                {
                    nfc_v2_offline_write_single_block(wr_block_str, temp);

                    for (uint i = 0; i < 28; i++)
                    {
                        temp[i] = temp[i + 4];
                    }

                    wr_block_str++;
                    // 100 ms separates block writes; the state is not advanced, so the next tick
                    // writes the following block.
                    tmr_nfc_v2_offline_save.Interval = 100;
                    
                }
                else
                {
                    // The progress label changes only after the last block of the image has been
                    // sent.
                    label_STATUS.Text = str_Sync + " 50%";
                    bStatus_NFC_Write_In_Process++;
                    tmr_nfc_v2_offline_save.Interval = 10;
                    
                }
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            
            else if (bStatus_NFC_Write_In_Process == 6)//OTP设置  60%
            {
                ushort cross_lev_low, cross_lev_high, cross_int_low, cross_int_high;//0.1~0.01
                ushort otp_res_des, otp_res_low, otp_res_high, otp_res_int_high;
                byte otp_ntc_res_des;
                byte otp_ntc_res_25;

                // With OTP disabled every field keeps 0xFFFF or 0xFF, so the image is all 0xFF
                // apart from the checksum.
                cross_lev_low = 0xFFFF; cross_lev_high = 0xFFFF; cross_int_low = 0xFFFF; cross_int_high = 0xFFFF;
                otp_res_des = 0xFFFF; otp_res_low = 0xFFFF; otp_res_high = 0xFFFF; otp_res_int_high = 0xFFFF;
                otp_ntc_res_des = 0xFF; otp_ntc_res_25 = 0xFF;
                bool OtpEna = frmHome.GetLampOTPEna();
                if (OtpEna)
                {
                    // With OTP enabled, both crossing levels are multiplied by 10 in ushort
                    // arithmetic, so a product above 65535 wraps; 50 becomes 500. cross_int_low
                    // and cross_int_high both take the high level. Set_OTP_Res_Val turns the low
                    // level into otp_res_int_high and the high level into otp_res_low,
                    // otp_res_high and otp_res_des.
                    frmOTP.GetConfig(ref cross_lev_low, ref cross_lev_high, ref otp_ntc_res_25);
                    cross_lev_low *= 10; cross_lev_high *= 10; cross_int_low = cross_lev_high;
                    cross_int_high = cross_lev_high; otp_res_int_high = Set_OTP_Res_Val(cross_lev_low);
                    otp_res_low = Set_OTP_Res_Val(cross_lev_high); otp_res_high = otp_res_low; otp_res_des = otp_res_low;
                    otp_ntc_res_des = otp_ntc_res_25;
                }
                for (byte i = 0; i < temp.Length; i++)
                {
                    temp[i] = 0xff;
                }
                byte j = 0;
                
                // Eight big-endian words fill bytes 0–15 in this order, then the two NTC bytes go
                // to 16 and 17.
                temp[j++] = (byte)(cross_int_high >> 8);
                temp[j++] = (byte)cross_int_high;
                temp[j++] = (byte)(cross_int_low >> 8);
                temp[j++] = (byte)cross_int_low;
                temp[j++] = (byte)(cross_lev_high >> 8);
                temp[j++] = (byte)cross_lev_high;
                temp[j++] = (byte)(cross_lev_low >> 8);
                temp[j++] = (byte)cross_lev_low;
                temp[j++] = (byte)(otp_res_des >> 8);
                temp[j++] = (byte)otp_res_des;
                temp[j++] = (byte)(otp_res_low >> 8);
                temp[j++] = (byte)otp_res_low;
 
                temp[j++] = (byte)(otp_res_high >> 8);
                temp[j++] = (byte)otp_res_high;
                temp[j++] = (byte)(otp_res_int_high >> 8);
                temp[j++] = (byte)otp_res_int_high;
                temp[j++] = otp_ntc_res_des;
                temp[j++] = otp_ntc_res_25;
                // Byte 18 is 0xE0 only when OTP is enabled; otherwise it stays 0xFF.
                if (OtpEna)
                {
                    temp[j++] = 0xE0;
                }
                temp[31] = CrcCheck.GetChecksum(temp, 0, 31);

                // The OTP image goes to blocks 40–47 through state 7.
                wr_block_str = 40;
                wr_block_end = 47;
                
                bStatus_NFC_Write_In_Process++;
                tmr_nfc_v2_offline_save.Interval = 10;
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 7)//OTP设置  60%
            {
                if (wr_block_str <= wr_block_end)
                {
                    nfc_v2_offline_write_single_block(wr_block_str, temp);

                    for (uint i = 0; i < 28; i++)
                    {
                        temp[i] = temp[i + 4];
                    }

                    wr_block_str++;
                    tmr_nfc_v2_offline_save.Interval = 100;
                    
                }
                else
                {
                    label_STATUS.Text = str_Sync + " 60%";
                    bStatus_NFC_Write_In_Process++;
                    tmr_nfc_v2_offline_save.Interval = 10;
                    
                }
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 8)//CLO设置  80%
            {
                bool CloEna = frmHome.GetCLOEna();

                if (CloEna)
                {
                    // With CLO enabled, all 14 levels are rescaled from percent to 0–1024 in
                    // decimal. 33 becomes 337.92 and is truncated to 337 only when it is cast
                    // during packing.
                    frmCLO.GetConfig(ref CLO_DimLev, ref CLO_DimTim);
                    for (byte i = 0; i < 14; i++)
                    {
                        decimal dup = CLO_DimLev[i];
                        dup *= 1024;
                        dup /= 100;
                        CLO_DimLev[i] = dup;
                    }
                    // Hold times 1–12 are capped at 50 and then multiplied by 1000, so the
                    // largest, 50000, still fits in the 16 bits packed per time. Times 0 and 13
                    // are left as read.
                    for (byte i = 1; i < 13; i++)
                    {
                        if (CLO_DimTim[i] > 50)
                        {
                            CLO_DimTim[i] = 50;//限制hold时间到50，以免写block错误
                        }
                        CLO_DimTim[i] *= 1000;
                    }
                }
                for (byte i = 0; i < temp.Length; i++)
                {
                    temp[i] = 0xff;
                }
                // Entries 0–6 fill bytes 0–27 as level/time pairs, four bytes per entry,
                // big-endian.
                for (byte i = 0; i < 7; i++)
                {
                    temp[i * 4] = (byte)(((ushort)CLO_DimLev[i]) >> 8);
                    temp[i * 4 + 1] = (byte)((ushort)CLO_DimLev[i]);
                    temp[i * 4 + 2] = (byte)(CLO_DimTim[i] >> 8);
                    temp[i * 4 + 3] = (byte)CLO_DimTim[i];
                }

                // Byte 30 is 0xE0 only when CLO is enabled; bytes 28 and 29 stay 0xFF.
                if (CloEna)
                {
                    temp[30] = 0xE0;
                }

                temp[31] = CrcCheck.GetChecksum(temp, 0, 31);

                wr_block_str = 48;
                wr_block_end = 55;

                bStatus_NFC_Write_In_Process++;
                tmr_nfc_v2_offline_save.Interval = 10;
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 9)//CLO设置  80%
            {
                if (wr_block_str <= wr_block_end)
                {
                    nfc_v2_offline_write_single_block(wr_block_str, temp);

                    for (uint i = 0; i < 28; i++)
                    {
                        temp[i] = temp[i + 4];
                    }

                    wr_block_str++;
                    tmr_nfc_v2_offline_save.Interval = 100;
                    
                }
                else
                {
                    label_STATUS.Text = str_Sync + " 80%";
                    bStatus_NFC_Write_In_Process++;
                    tmr_nfc_v2_offline_save.Interval = 10;
                    
                }
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 10)//CLO设置  90%
            {
                // Entries 7–13 reuse the values state 8 already scaled, so this state does not
                // scale them again and must run after it. This half carries no 0xE0 marker.
                for (byte i = 0; i < temp.Length; i++)
                {
                    temp[i] = 0xff;
                }
                for (byte i = 0; i < 7; i++)
                {
                    temp[i * 4] = (byte)(((ushort)CLO_DimLev[i + 7]) >> 8);
                    temp[i * 4 + 1] = (byte)((ushort)CLO_DimLev[i + 7]);
                    temp[i * 4 + 2] = (byte)(CLO_DimTim[i + 7] >> 8);
                    temp[i * 4 + 3] = (byte)CLO_DimTim[i + 7];
                }

                temp[31] = CrcCheck.GetChecksum(temp, 0, 31);

                // The second CLO image goes to blocks 56–63 through state 11.
                wr_block_str = 56;
                wr_block_end = 63;

                bStatus_NFC_Write_In_Process++;
                tmr_nfc_v2_offline_save.Interval = 10;
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 11)//CLO设置  90%
            {
                if (wr_block_str <= wr_block_end)
                {
                    nfc_v2_offline_write_single_block(wr_block_str, temp);

                    for (uint i = 0; i < 28; i++)
                    {
                        temp[i] = temp[i + 4];
                    }

                    wr_block_str++;
                    tmr_nfc_v2_offline_save.Interval = 100;
                    
                }
                else
                {
                    label_STATUS.Text = str_Sync + " 90%";
                    bStatus_NFC_Write_In_Process++;
                    tmr_nfc_v2_offline_save.Interval = 10;
                    
                }
                tmr_nfc_v2_offline_save.Start();
                return;
            }

            else if (bStatus_NFC_Write_In_Process == 12)//TimerReset 95%
            {
                // The timer-reset block 97 carries 00 00 FF FF. When the reset is off, the step
                // advances without a write and with the short interval.
                if (frmCLO.GetTmrResetSta())
                {
                    temp[0] = 0;
                    temp[1] = 0;
                    temp[2] = 0xFF;
                    temp[3] = 0xFF;

                    wr_block_str = 97;
                    wr_block_end = 97;
                    nfc_v2_offline_write_single_block(wr_block_str, temp);

                    bStatus_NFC_Write_In_Process++;
                    tmr_nfc_v2_offline_save.Interval = 100;
                }
                else
                {
                    bStatus_NFC_Write_In_Process++;
                    tmr_nfc_v2_offline_save.Interval = 10;
                }
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 13)//Tmr2Reset 95%
            {
                // A power-on time of 0xFF is treated as no value and block 98 is skipped. Any
                // other time is stored twice, so 30 gives FF FF 1E 1E.
                byte power_on_tim = frmTmr.GetPwrOnTime();
                if (power_on_tim != 0xFF)
                {
                    temp[0] = 0xFF;
                    temp[1] = 0xFF;
                    temp[2] = power_on_tim;
                    temp[3] = power_on_tim;

                    wr_block_str = 98;
                    wr_block_end = 98;
                    nfc_v2_offline_write_single_block(wr_block_str, temp);

                    bStatus_NFC_Write_In_Process++;
                    tmr_nfc_v2_offline_save.Interval = 100;
                }
                else
                {
                    bStatus_NFC_Write_In_Process++;
                    tmr_nfc_v2_offline_save.Interval = 10;
                }
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 14)//ConWdt 95%
            {
                // Block 99 merges both settings: bytes 0–1 are 00 00 with timer reset and FF FF
                // without it, and byte 2 is the power-on time or FF. The block is written if
                // either setting is present.
                bool ena = false;
                temp[0] = 0xFF;
                temp[1] = 0xFF;
                temp[2] = 0xFF;

                if (frmCLO.GetTmrResetSta())
                {
                    temp[0] = 0x00;
                    temp[1] = 0x00;
                    ena = true;
                }
                byte power_on_tim = frmTmr.GetPwrOnTime();
                if (power_on_tim != 0xFF)
                {
                    temp[2] = power_on_tim;
                    // Byte 3 is the byte sum of bytes 0–2 and wraps modulo 256. With reset and
                    // time 30 it is 30; without reset, 255 + 255 + 30 = 540 stores 28.
                    temp[3] = temp[0];
                    temp[3] += temp[1];
                    temp[3] += temp[2];
                    ena = true;
                }
                if (ena)
                {
                    wr_block_str = 99;
                    wr_block_end = 99;
                    nfc_v2_offline_write_single_block(wr_block_str, temp);

                    tmr_nfc_v2_offline_save.Interval = 100;
                    bStatus_NFC_Write_In_Process++;
                }
                else
                {
                    tmr_nfc_v2_offline_save.Interval = 10;
                    bStatus_NFC_Write_In_Process++;
                }
                tmr_nfc_v2_offline_save.Start();
                return;
            }
            else if (bStatus_NFC_Write_In_Process == 15)//Save 100%
            {

                // The save is committed only after every block has been written; the 200 ms
                // interval comes before the reset in state 16.
                nfc_v2_offline_save();

                label_STATUS.Text = str_Sync + "100%";
                bStatus_NFC_Write_In_Process++;
                tmr_nfc_v2_offline_save.Interval = 200;
                tmr_nfc_v2_offline_save.Start();
                
                return;


            }
            else if (bStatus_NFC_Write_In_Process == 16)//复位 100%
            {
                // This is the only place the OK flag is raised, after every step up to the save
                // has run.
                Set_Ok_Flag(true);
                nfc_v2_sw_reset();


                bInform_NFC_Write_Stop = true;
                label_STATUS.Text = str_Sync_End;
                // Completion goes through the stop branch: the stop flag is set and the timer
                // fires after 1 ms. That tick keeps the OK flag, sets the state to 0 and
                // re-enables the buttons.
                bStatus_NFC_Write_In_Process = 17;
                tmr_nfc_v2_offline_save.Interval = 1;
                tmr_nfc_v2_offline_save.Start();
                
                return;
            }
        }


        /// <summary>
        /// 清除所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's component container is disposed only when disposing is true, and the
            // base Form then releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
