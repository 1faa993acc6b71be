/*
 * Drives an NFC write of a tag's settings as a state machine that moves one step per timer tick.
 * Each tick of tmr_nfc_Write stops the timer, runs the step held in bStatus_NFC_Write_In_Process,
 * sets the next interval and restarts the timer. Steps 1 and 2 connect over USB and select a tag,
 * and steps 3 and 4 read the driver model and output range from blocks 0 and 16 into frmHome.
 * Steps 5 to 12 build each settings block from frmHome, frmTmr, frmOTP and frmCLO, read the tag's
 * copy and write only when it differs; a writing step does not advance, so the next tick reads the
 * block back and moves on once the tag matches. Step 13 reports the pass through label_STATUS and
 * Set_Ok_Flag and loops back to step 3, while the shared temp buffer, write_operation and
 * read_retry_times carry state between ticks.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Both timers are stopped on entry, and tmr_nfc_Write is started again only at the end
        /// after one of steps 1 to 13 has run, so any other state value leaves it stopped.
        /// </summary>
        private void timer_nfc_Write_Tick(object sender, EventArgs e)
        {
            tmr_Connect.Stop();
            tmr_nfc_Write.Stop();
            // A stop request turns the field off, resets the step to 0 and re-enables the toolbar;
            // since 0 matches no step, the method then returns below without restarting the timer,
            // which ends the loop.
            if (bInform_NFC_Write_Stop)
            {
                AirSet.FieldOff();
                label_STATUS.Text = str_Wait;
                Set_Ok_Flag(false);
                bStatus_NFC_Write_In_Process = 0;
                tBtn_nfc.Enabled = true;
                tBtn_wire.Enabled = true;
                tBtn_Write.Enabled = true;
                tBtn_Read.Enabled = true;
                tBtn_Save.Enabled = true;
                tBtn_Load.Enabled = true;
                tBtn_Write.ForeColor = System.Drawing.Color.Black;
                tBn_OffLine_Save.Enabled = true;
            }
            else if (AirSet.USBHandlecheck() > 0)
            {
                // Any tick that finds USBHandlecheck above zero puts the machine back at step 1,
                // whatever step it was on, so steps 2 onward only run while it returns zero or
                // less.
                bStatus_NFC_Write_In_Process = 1;
            }
            if (1 == bStatus_NFC_Write_In_Process)
            {
                // Step 1 calls USBconnect and polls every 500 ms while USBHandlecheck stays above
                // zero; once it does not, the machine moves to step 2 at 100 ms.
                if (AirSet.USBHandlecheck() > 0)
                {
                    AirSet.USBconnect();
                    label_STATUS.Text = str_Connect;
                    tmr_nfc_Write.Interval = 500;
                }
                else
                {
                    bStatus_NFC_Write_In_Process += 1;
                    tmr_nfc_Write.Interval = 100;
                }
            }
            else if (2 == bStatus_NFC_Write_In_Process)
            {
                // Step 2: a Select result above zero sends the machine back to step 1, while zero
                // or less moves on to reading the tag with a fresh budget of three retries.
                if (AirSet.Select() > 0)
                {
                    label_STATUS.Text = str_Connect;
                    bStatus_NFC_Write_In_Process--;
                }
                else
                {
                    bStatus_NFC_Write_In_Process += 1;
                    read_retry_times = 3;
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (3 == bStatus_NFC_Write_In_Process)
            {
                // Steps 3 and 4 share one retry rule: starting from 3, a block whose checksum
                // fails is read again until the count reaches 0, and the fourth failure moves on
                // without the value. A failed ReadBlock instead shows the search status and stays
                // on the step without touching the count.
                if (AirSet.ReadBlock(0))
                {
                    // A block counts as valid when the checksum over all 32 bytes, including byte
                    // 31 that the write steps fill with the checksum of bytes 0 to 30, comes out
                    // 0.
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        // Each answer byte becomes one char of the model string; the string stays
                        // null if the answer buffer is empty.
                        String MyString = null;
                        for (byte j = 0; j < (AirSet.g_aryAnswer).Length; j++)
                        {
                            MyString += ((char)AirSet.g_aryAnswer[j]).ToString();
                        }

                        frmHome.SetDrvModel(MyString);
                        bStatus_NFC_Write_In_Process += 1;
                        read_retry_times = 3;
                    }
                    else
                    {
                        if (read_retry_times > 0)
                        {
                            read_retry_times--;
                        }
                        else
                        {
                            bStatus_NFC_Write_In_Process += 1;
                            read_retry_times = 3;
                        }
                    }
                    label_STATUS.Text = str_WriteInProgress;
                }
                else
                {
                    label_STATUS.Text = str_Search;
                    Set_Ok_Flag(false);
                }
                tmr_nfc_Write.Interval = 100;

            }
            else if (4 == bStatus_NFC_Write_In_Process)
            {
                // Step 4 passes the first two words of block 16 to frmHome.SetIoutRang; step 5
                // later rewrites bytes 8 to 11 of this same block.
                if (AirSet.ReadBlock(16))
                {
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        ushort MyShort;
                        ushort temp;
                        MyShort = ReadWordFromBuffer(0);
                        temp = ReadWordFromBuffer(2);

                        frmHome.SetIoutRang(MyShort, temp);

                        bStatus_NFC_Write_In_Process += 1;
                        read_retry_times = 3;
                    }
                    else
                    {
                        if (read_retry_times > 0)
                        {
                            read_retry_times--;
                        }
                        else
                        {
                            bStatus_NFC_Write_In_Process += 1;
                            read_retry_times = 3;
                        }
                    }
                    label_STATUS.Text = str_WriteInProgress;
                }
                else
                {
                    label_STATUS.Text = str_Search;
                    Set_Ok_Flag(false);
                }

                tmr_nfc_Write.Interval = 100;

            }
            else if (5 == bStatus_NFC_Write_In_Process)
            {
                // Dim mode 4 forces the dim-off pair to 0 and 0.2 before the gap rule below is
                // applied.
                if (frmHome.GetDimMode() == 4)
                {
                    frmHome.SetDimOff_L(0);
                    frmHome.SetDimOff_H(0.2);
                }
        
                double DimOff_L;
                double DimOff_H;

                DimOff_L = frmHome.GetDimOff_L();
                DimOff_H = frmHome.GetDimOff_H();
                // The two values are handled in hundredths, so the rule keeps DimOff_H at least 20
                // above DimOff_L; for example L = 0.1 and H = 0.25 give 10 and 25, 30 exceeds 25,
                // so H becomes 30 and 0.3 is stored back in frmHome.
                DimOff_L *= 100;
                DimOff_H *= 100;
                if ((DimOff_L + 20) > DimOff_H)
                {
                    DimOff_H = (DimOff_L + 20);
                    frmHome.SetDimOff_H(DimOff_H/100);
                }

                if (AirSet.ReadBlock(16))
                {
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        ushort DimOff_H_U16;
                        ushort DimOff_L_U16;
                        bool MyBool;
                        // Rounded, as a product can land just below a whole number.
                        DimOff_H_U16 = (ushort)Math.Round(DimOff_H);
                        DimOff_L_U16 =(ushort)Math.Round(DimOff_L);
                        // The tag's block is copied into the shared temp buffer so every byte
                        // other than 8 to 11 and the checksum is written back unchanged.
                        for (byte j = 0; j < 32; j++)
                        {
                            temp[j] = AirSet.g_aryAnswer[j];

                        }
                        // Both values go in big-endian; H = 30 puts 0x00 in byte 8 and 0x1E in
                        // byte 9.
                        temp[8] = (byte)(DimOff_H_U16 >> 8);
                        temp[9] = (byte)DimOff_H_U16;
                        temp[10] = (byte)(DimOff_L_U16 >> 8);
                        temp[11] = (byte)DimOff_L_U16;
                        // Byte 31 is the checksum over bytes 0 to 30, which makes the 32-byte
                        // check in the read steps come out 0.
                        temp[31] = CrcCheck.GetChecksum(temp, 0, 31);
                        MyBool = false;
                        // Only bytes 8 to 11 are compared, so differences elsewhere in the block
                        // do not cause a write here.
                        for (byte j = 8; j < 12; j++)
                        {
                            if (AirSet.g_aryAnswer[j] != temp[j]) MyBool = true;
                        }
                        // After a write the step does not advance: the next tick reads block 16
                        // again and moves on only when bytes 8 to 11 match, which checks the
                        // write.
                        if (MyBool)
                        {
                            AirSet.WriteBlock(16, temp);
                            write_operation = true;
                        }
                        else
                        {
                            bStatus_NFC_Write_In_Process += 1;
                            read_retry_times = 3;
                        }
                        label_STATUS.Text = str_WriteInProgress;
                    }
                    else
                    {
                        // A block failing its checksum is retried as in steps 3 and 4 and skipped
                        // after the fourth failure, leaving bytes 8 to 11 unwritten.
                        if (read_retry_times > 0)
                        {
                            read_retry_times--;
                        }
                        else
                        {
                            bStatus_NFC_Write_In_Process += 1;
                            read_retry_times = 3;
                        }
                    }
                }
                else
                {
                    label_STATUS.Text = str_Search;
                    Set_Ok_Flag(false);
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (6 == bStatus_NFC_Write_In_Process)
            {
                ushort MyShort;
                byte MyByte, MyMid, MyEna;
                MyShort = frmHome.GetIoutSet();
                MyMid = frmTmr.GetMidNight();
                MyEna = 0xFF;
                MyByte = frmHome.GetDimModeNFC();
                // Dim mode 11 is replaced by frmTmr's own mode, and only then is the table fetched
                // from frmTmr; in every other mode the block carries whatever TsDimLev, TsDimTim
                // and TsSlewRate already hold.
                if (MyByte == 11)
                {
                    MyByte = frmTmr.GetModeNFC();

                    frmTmr.GetConfig(MyByte, ref TsDimLev, ref TsDimTim, ref TsSlewRate);

                    for (byte j = 0; j < 6; j++)
                    {
                        double my_temp;

                        // Levels go from percent to a 0 to 1024 scale and are truncated by the
                        // cast: 50 gives 512, 33 gives 337.
                        my_temp = TsDimLev[j];
                        my_temp *= 1024;
                        my_temp /= 100;
                        TsDimLev[j] = (ushort)my_temp;
                    }
                    // Only mode 14 divides the five times by 100, dropping the remainder, so 12345
                    // becomes 123.
                    if (MyByte == 14)
                    {
                        for (byte j = 0; j < 5; j++)
                        {
                            double my_temp;

                            my_temp = TsDimTim[j];
                            my_temp /= 100;
                            TsDimTim[j] = (ushort)my_temp;
                        }
                    }
                }
                if (AirSet.ReadBlock(32))
                {
                    bool MyBool;
                    // The buffer is filled with 0xFF first so that bytes past the packed fields,
                    // up to byte 30, read 0xFF.
                    for (byte j = 0; j < (temp).Length; j++)
                    {
                        temp[j] = 0xff;
                    }
                    byte i = 0;
                    // Packed big-endian from byte 0: output set value in 0 and 1, mode in 2, 0xFF
                    // in 3, level and time pairs for entries 0 to 4 in 4 to 23, level 5 in 24 and
                    // 25, and slew rate in 26 and 27; an output value of 700 gives 0x02, 0xBC.
                    temp[(i++)] = (byte)(MyShort >> 8);                                
                    temp[(i++)] = (byte)MyShort;                       
                    temp[(i++)] = MyByte;                              
                    temp[(i++)] = MyEna;                               
                    temp[(i++)] = (byte)(TsDimLev[0] >> 8);        
                    temp[(i++)] = (byte)(TsDimLev[0]);   
                    temp[(i++)] = (byte)((UInt16)TsDimTim[0] >> 8);        
                    temp[(i++)] = (byte)(TsDimTim[0]);   
                    temp[(i++)] = (byte)(TsDimLev[1] >> 8);        
                    temp[(i++)] = (byte)(TsDimLev[1]);  
                    temp[(i++)] = (byte)((UInt16)TsDimTim[1] >> 8);        
                    temp[(i++)] = (byte)(TsDimTim[1]);   
                    temp[(i++)] = (byte)(TsDimLev[2] >> 8);        
                    temp[(i++)] = (byte)(TsDimLev[2]);    
                    temp[(i++)] = (byte)((UInt16)TsDimTim[2] >> 8);        
                    temp[(i++)] = (byte)(TsDimTim[2]);    
                    temp[(i++)] = (byte)(TsDimLev[3] >> 8);        
                    temp[(i++)] = (byte)(TsDimLev[3]);   
                    temp[(i++)] = (byte)((UInt16)TsDimTim[3] >> 8);        
                    temp[(i++)] = (byte)(TsDimTim[3]);   
                    temp[(i++)] = (byte)(TsDimLev[4] >> 8);        
                    temp[(i++)] = (byte)(TsDimLev[4]);   
                    temp[(i++)] = (byte)((UInt16)TsDimTim[4] >> 8);        
                    temp[(i++)] = (byte)(TsDimTim[4]);   
                    temp[(i++)] = (byte)(TsDimLev[5] >> 8);        
                    temp[(i++)] = (byte)(TsDimLev[5]);   
                    temp[(i++)] = (byte)(TsSlewRate >> 8);        
                    temp[(i++)] = (byte)(TsSlewRate);                  
                    // Only mode 15 stores frmTmr's midnight byte at index 28; every other mode
                    // leaves it 0xFF.
                    if (MyByte == 15)
                    {
                        temp[(i++)] = MyMid;
                    }
                    temp[31] = CrcCheck.GetChecksum(temp, 0, 31);
                    MyBool = false;
                    // Unlike step 5, a stored block with a bad checksum counts as different and is
                    // overwritten, and all of bytes 0 to 30 are compared with no retry count, so
                    // this step repeats until the tag holds exactly this block.
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        for (byte j = 0; j < 31; j++)
                        {
                            if (AirSet.g_aryAnswer[j] != temp[j])
                            {
                                MyBool = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        MyBool = true;
                    }
                    // A write keeps the step at 6 so the next tick reads the block back; only a
                    // full match advances.
                    if (MyBool)
                    {
                        AirSet.WriteBlock(32, temp);
                        write_operation = true;
                    }
                    else
                    {
                        bStatus_NFC_Write_In_Process += 1;
                    }
                    label_STATUS.Text = str_WriteInProgress;
                }
                else
                {
                    label_STATUS.Text = str_Search;
                    Set_Ok_Flag(false);
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (7 == bStatus_NFC_Write_In_Process)
            {
                ushort MyHigh, MyWarm, MyCold, MyMult;
                ushort MyHighRes, MyWarmRes, MyColdRes, MyMultRes;
                byte MyOffset, Hys;
                bool MyBool;

                // Every field defaults to 0xFFFF or 0xFF, which is what block 40 gets when
                // GetLampOTPEna returns false.
                MyHigh = 0xffff;
                MyWarm = 0xffff;
                MyCold = 0xffff;
                MyMult = 0xffff;
                MyHighRes = 0xffff;
                MyWarmRes = 0xffff;
                MyColdRes = 0xffff;
                MyMultRes = 0xffff;
                MyOffset = 0xff;
                Hys = 0xff;

                MyBool = frmHome.GetLampOTPEna();
                if (MyBool)
                {
                    // The two values from frmOTP are multiplied by 10, and the cold value with its
                    // Set_OTP_Res_Val resistance also fills the warm and high slots; 85 becomes
                    // 850, stored as 0x03, 0x52. In the default unchecked context the ushort
                    // multiply wraps for inputs above 6553.
                    frmOTP.GetConfig(ref MyMult, ref MyCold, ref Hys);
                    MyMult *= 10;
                    MyCold *= 10;
                    MyWarm = MyCold;
                    MyHigh = MyCold;
                    MyMultRes = Set_OTP_Res_Val(MyMult);
                    MyColdRes = Set_OTP_Res_Val(MyCold);
                    MyWarmRes = MyColdRes;
                    MyHighRes = MyColdRes;
                    MyOffset = Hys;
                 }
                if (AirSet.ReadBlock(40))
                {

                    for (byte j = 0; j < (temp).Length; j++)
                    {
                        temp[j] = 0xff;
                    }
                    byte i = 0;
                    // Four temperatures fill bytes 0 to 7 in the order high, warm, cold, mult, the
                    // four matching resistances fill 8 to 15 in the same order, then offset at 16
                    // and Hys at 17, all words big-endian.
                    temp[(i++)] = (byte)(MyHigh >> 8);
                    temp[(i++)] = (byte)MyHigh;
                    temp[(i++)] = (byte)(MyWarm >> 8);
                    temp[(i++)] = (byte)MyWarm;
                    temp[(i++)] = (byte)(MyCold >> 8);
                    temp[(i++)] = (byte)MyCold;
                    temp[(i++)] = (byte)(MyMult >> 8);
                    temp[(i++)] = (byte)MyMult;
                    temp[(i++)] = (byte)(MyHighRes >> 8);
                    temp[(i++)] = (byte)MyHighRes;
                    temp[(i++)] = (byte)(MyWarmRes >> 8);
                    temp[(i++)] = (byte)MyWarmRes;
                    temp[(i++)] = (byte)(MyColdRes >> 8);
                    temp[(i++)] = (byte)MyColdRes;
                    temp[(i++)] = (byte)(MyMultRes >> 8);
                    temp[(i++)] = (byte)MyMultRes;
                    temp[(i++)] = MyOffset;
                    temp[(i++)] = Hys;
                    // MyBool still holds the enable flag here, so byte 18 gets 0xE0 only when
                    // enabled; it is reused for the compare only after this line.
                    if (MyBool)
                    {
                        temp[(i++)] = 0xe0;
                    }
                    temp[31] = CrcCheck.GetChecksum(temp, 0, 31);
                    MyBool = false;
                    // Compare and write follow step 6: a bad stored checksum or any difference in
                    // bytes 0 to 30 means write and stay, and a match means advance.
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        for (byte j = 0; j < 31; j++)
                        {
                            if (AirSet.g_aryAnswer[j] != temp[j])
                            {
                                MyBool = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        MyBool = true;
                    }
                    if (MyBool)
                    {
                        AirSet.WriteBlock(40, temp);
                        write_operation = true;
                    }
                    else
                    {
                        bStatus_NFC_Write_In_Process += 1;
                    }
                    label_STATUS.Text = str_WriteInProgress;
                }
                else
                {
                    label_STATUS.Text = str_Search;
                    Set_Ok_Flag(false);
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (8 == bStatus_NFC_Write_In_Process)
            {
                bool my_en ;

                // Step 8 prepares both CLO tables, and step 9 packs the second half without
                // fetching them again, so it relies on the scaling done here.
                my_en = frmHome.GetCLOEna();

                if (my_en)
                {
                    frmCLO.GetConfig(ref CLO_DimLev, ref CLO_DimTim);
                    // All 14 levels go from percent to the 0 to 1024 scale in decimal; the cast to
                    // UInt16 when packing truncates, so 33 stores 337.
                    for (byte j = 0; j < 14; j++)
                    {
                        decimal my_temp;

                        my_temp = CLO_DimLev[j];
                        my_temp *= 1024;
                        my_temp /= 100;
                        CLO_DimLev[j] = my_temp;
                    }
                    // Only times 1 to 12 are capped at 50 and multiplied by 1000, so the largest
                    // is 50000, within UInt16; times 0 and 13 are packed as they are.
                    for (byte j = 1; j < 13; j++)
                    {
                        if (CLO_DimTim[j] > 50)
                        {
                            CLO_DimTim[j] = 50;
                        }
                        CLO_DimTim[j] *= (UInt16)(1000);
                    }
                }

                if (AirSet.ReadBlock(48))
                {
                    bool MyBool;

                    for (byte j = 0; j < (temp).Length; j++)
                    {
                        temp[j] = 0xff;
                    }
                    // Block 48 holds entries 0 to 6 as a level then a time, four bytes each,
                    // filling bytes 0 to 27; byte 30 gets 0xE0 only when CLO is enabled.
                    for (byte j = 0; j < 7; j++)
                    {
                        temp[j * 4] = (byte)((UInt16)CLO_DimLev[j] >> 8);
                        temp[j * 4 + 1] = (byte)((UInt16)CLO_DimLev[j]);
                        temp[j * 4 + 2] = (byte)((UInt16)CLO_DimTim[j] >> 8);
                        temp[j * 4 + 3] = (byte)((UInt16)CLO_DimTim[j]);
                    }
                    if (my_en)
                    {
                        temp[30] = 0xe0;
                    }
                    temp[31] = CrcCheck.GetChecksum(temp, 0, 31);
                    MyBool = false;
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        for (byte j = 0; j < 31; j++)
                        {
                            if (AirSet.g_aryAnswer[j] != temp[j])
                            {
                                MyBool = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        MyBool = true;
                    }
                    if (MyBool)
                    {
                        AirSet.WriteBlock(48, temp);
                        write_operation = true;
                    }
                    else
                    {
                        bStatus_NFC_Write_In_Process += 1;
                    }
                    label_STATUS.Text = str_WriteInProgress;
                }
                else
                {
                    label_STATUS.Text = str_Search;
                    Set_Ok_Flag(false);
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (9 == bStatus_NFC_Write_In_Process)
            {
                // Step 9 packs entries 7 to 13 into block 56 with the same layout but no enable
                // byte; when CLO is off, step 8 fetched nothing, so the arrays are packed as they
                // stand.
                if (AirSet.ReadBlock(56))
                {

                    bool MyBool;

                    for (byte j = 0; j < (temp).Length; j++)
                    {
                        temp[j] = 0xff;
                    }
                    for (byte j = 0; j < 7; j++)
                    {
                        temp[j * 4] = (byte)((UInt16)CLO_DimLev[j + 7] >> 8);
                        temp[j * 4 + 1] = (byte)((UInt16)CLO_DimLev[j + 7]);
                        temp[j * 4 + 2] = (byte)((UInt16)CLO_DimTim[j + 7] >> 8);
                        temp[j * 4 + 3] = (byte)((UInt16)CLO_DimTim[j + 7]);
                    }
                    temp[31] = CrcCheck.GetChecksum(temp, 0, 31);
                    MyBool = false;
                    if (CrcCheck.GetChecksum(AirSet.g_aryAnswer, 0, 32) == 0)
                    {
                        for (byte j = 0; j < 31; j++)
                        {
                            if (AirSet.g_aryAnswer[j] != temp[j])
                            {
                                MyBool = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        MyBool = true;
                    }
                    if (MyBool)
                    {
                        AirSet.WriteBlock(56, temp);
                        write_operation = true;
                    }
                    else
                    {
                        bStatus_NFC_Write_In_Process += 1;
                    }
                    label_STATUS.Text = str_WriteInProgress;
                }
                else
                {
                    label_STATUS.Text = str_Search;
                    Set_Ok_Flag(false);
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (10 == bStatus_NFC_Write_In_Process)
            {
                // Step 10 runs only when frmCLO reports a timer reset, and word 97 must then read
                // 00 00 FF FF. If ReadBlock fails nothing changes and the step runs again after
                // 100 ms, without the search status the block steps show.
                if (frmCLO.GetTmrResetSta())
                {
                    if (AirSet.ReadBlock(97))
                    {
                        byte[] TempBuff = new byte[4];

                        TempBuff[0] = 0x00;
                        TempBuff[1] = 0x00;
                        TempBuff[2] = 0xff;
                        TempBuff[3] = 0xff;    

                        // Only the first four answer bytes are compared against the four-byte
                        // word.
                        if ((TempBuff[0] != AirSet.g_aryAnswer[0])
                            || (TempBuff[1] != AirSet.g_aryAnswer[1])
                            || (TempBuff[2] != AirSet.g_aryAnswer[2])
                            || (TempBuff[3] != AirSet.g_aryAnswer[3]))
                        {
                            AirSet.WriteWord(97,TempBuff);        
                            write_operation = true;
                        }
                        else
                        {
                            bStatus_NFC_Write_In_Process++;
                        }
                        label_STATUS.Text = str_WriteInProgress;
                    }
                }
                else
                {
                    bStatus_NFC_Write_In_Process++;
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (11 == bStatus_NFC_Write_In_Process)
            {
                byte byte_temp;
                bool bool_temp;

                // A power-on time of 255 means none is set and the step is skipped; otherwise word
                // 98 must read FF FF followed by the time twice, so 10 gives FF FF 0A 0A.
                byte_temp = frmTmr.GetPwrOnTime();
                bool_temp = false;
                if (byte_temp != 255)
                {
                    bool_temp = true;
                }
                if (bool_temp)
                {
                    if (AirSet.ReadBlock(98))
                    {
                        byte[] TempBuff = new byte[4];

                        TempBuff[0] = 0xFF;
                        TempBuff[1] = 0xFF;
                        TempBuff[2] = byte_temp;
                        TempBuff[3] = TempBuff[2];


                        if ((TempBuff[0] != AirSet.g_aryAnswer[0])
                            || (TempBuff[1] != AirSet.g_aryAnswer[1])
                            || (TempBuff[2] != AirSet.g_aryAnswer[2])
                            || (TempBuff[3] != AirSet.g_aryAnswer[3]))
                        {
                            AirSet.WriteWord(98,TempBuff);    
                            write_operation = true;
                        }
                        else
                        {
                            bStatus_NFC_Write_In_Process++;
                        }
                        label_STATUS.Text = str_WriteInProgress;
                    }
                }
                else
                {
                    bStatus_NFC_Write_In_Process++;
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (12 == bStatus_NFC_Write_In_Process)
            {
                // Step 12 writes a summary word at 99: bytes 0 and 1 are 00 00 with a timer reset
                // and FF FF without, byte 2 is the power-on time, still 255 when unset, and the
                // word is written only when either is set.
                byte[] TempBuff = new byte[4];
                bool bool_temp;

                TempBuff[0] = 0xFF;
                TempBuff[1] = 0xFF;
                TempBuff[2] = 0xFF;

                bool_temp = false;
                if (frmCLO.GetTmrResetSta())
                {
                    bool_temp = true;
                    TempBuff[0] = 0x00;
                    TempBuff[1] = 0x00;
                }

                TempBuff[2] = frmTmr.GetPwrOnTime();
                if (TempBuff[2] != 255)
                {
                    bool_temp = true;
                }

                if (bool_temp)
                {
                    if (AirSet.ReadBlock(99))
                    {
                        // Byte 3 is the byte sum of bytes 0 to 2, wrapping at 256: no reset with
                        // time 10 gives FF+FF+0A = 0x208, kept as 0x08, while a reset with time 10
                        // gives 00 00 0A 0A.
                        TempBuff[3] = TempBuff[0];
                        TempBuff[3] += TempBuff[1];
                        TempBuff[3] += TempBuff[2];
                        
                        if ((TempBuff[0] != AirSet.g_aryAnswer[0])
                            || (TempBuff[1] != AirSet.g_aryAnswer[1])
                            || (TempBuff[2] != AirSet.g_aryAnswer[2])
                            || (TempBuff[3] != AirSet.g_aryAnswer[3]))
                        {
                            AirSet.WriteWord(99,TempBuff);        
                            write_operation = true;
                        }
                        else
                        {
                            bStatus_NFC_Write_In_Process++;
                        }
                        label_STATUS.Text = str_WriteInProgress;
                    }
                }
                else
                {
                    bStatus_NFC_Write_In_Process++;
                }
                tmr_nfc_Write.Interval = 100;
            }
            else if (13 == bStatus_NFC_Write_In_Process)
            {
                // Step 13 reports the pass; an out-of-range Iset shows its own status, clears
                // write_operation and leaves the success count alone.
                if (Iset_out_of_range)
                {
                    write_operation = false;
                    label_STATUS.Text = str_IsetOutRange;
                    Set_Ok_Flag(false);
                }
                else
                {
                    // The write steps set write_operation, so a pass that wrote any block shows OK
                    // and raises the count, and a pass where no block differed shows the abort
                    // status; both paths leave the flag false.
                    if (write_operation)
                    {
                        write_operation = false;
                        write_ok_times++;
                        label_STATUS.Text = str_Write_End_OK;
                        Set_Ok_Flag(true);
                    }
                    else
                    {
                        label_STATUS.Text = str_Write_Abort;
                        Set_Ok_Flag(false);
                    }
                    update_write_Cycle(true, write_ok_times.ToString() + str_Write_OK_Times);
                }
                // The loop returns to step 3, not 1 or 2, and waits 2000 ms before reading the
                // next tag; a USBHandlecheck above zero can still send it back to step 1.
                bStatus_NFC_Write_In_Process = 3;//begin loop
                tmr_nfc_Write.Interval = 2000;
            }
            else
            {
                // State 0 and values above 13 return here, leaving the timer stopped until it is
                // started again.
                return;
            }

            // Restarts the timer with the interval the step just chose.
            tmr_nfc_Write.Start();
        }
    }
}
