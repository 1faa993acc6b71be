using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;

namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Chooses the programmer. From Load (sender null) the stored mode applies: "cable" is the
        /// cable programmer, anything else the NFC programmer Gen.V2. The Cable button (no Tag)
        /// selects cable; PRG TYP steps NFC Gen.V2 -> NFC Gen.V1 -> cable -> NFC Gen.V2.
        /// tmr_Connect then probes the chosen programmer.
        /// </summary>
        private void bt_Set_Mode_Changed(object sender, EventArgs e)
        {
            if (sender == null)
            {
                airset_mode_selected = (str_cfg_mode != "cable");
                airset_v2_selected = true;
            }
            else if (((ToolStripItem)sender).Tag == null || (airset_mode_selected && !airset_v2_selected))
            {
                airset_mode_selected = false;
            }
            else
            {
                airset_v2_selected = !airset_mode_selected;
                airset_mode_selected = true;
            }

            serialPort1.Close();
            if (airset_mode_selected && airset_v2_selected)
            {
                string[] ports = SerialPort.GetPortNames();
                Array.Sort(ports, StringComparer.Ordinal);
                if (ports.Length > 0)
                    nfc_v2_InitComm(ports[ports.Length - 1]);
            }

            pictureBox_frmHelp.Visible = !airset_mode_selected;
            bStatus_Connect_In_Process = 0;
            tmr_Connect.Start();
        }

        #region language

        /// <summary>
        /// The Chinese texts, by the name of the field (a str_* text, a toolbar button or a label)
        /// that shows them.
        /// </summary>
        static readonly Dictionary<string, string> chs_texts = new Dictionary<string, string>
        {
            { "str_Connect", "正在连接NFC编程器，请稍候……" },
            { "str_Connect_cbl", "正在连接线缆编程器，请稍候……" },
            { "str_Search", "正在搜索LED驱动器……" },
            { "str_WriteInProgress", "已找到LED驱动器，请稍候，不要移开编程器" },
            { "str_Wait", "NFC编程器已就绪，可以操作" },
            { "str_Err1", "错误，软件正在关闭……" },
            { "str_Err2", "错误，驱动器数据文件丢失" },
            { "str_Err3", "错误，未检测到编程器" },
            { "str_Err4", "错误，未检测到LED驱动器" },
            { "str_Err5", "错误，通信失败，请重新读取/设置LED驱动器" },
            { "str_IsetOutRange", "设定电流超出范围，请重新输入" },
            { "str_Hours", "小时" },
            { "str_Prg_Rev", "线缆编程器版本 " },
            { "str_Reading", "正在读取LED驱动器参数……" },
            { "str_Sync", "正在同步配置文件到LED驱动器……" },
            { "str_Sync_End", "配置文件同步成功" },
            { "str_Read_End_OK", "读取LED驱动器参数成功" },
            { "str_Writing", "正在设置LED驱动器参数……" },
            { "str_Write_End_OK", "参数设置并校验成功" },
            { "str_Write_Fail", "参数设置失败" },
            { "str_Write_Abort", "无需再次更新" },
            { "str_Write_OK_Times", " 个驱动器设置成功" },
            { "str_Wait_Reset", "等待CPU复位" },
            { "str_NTC_read_ok", "NTC参数读取成功" },
            { "str_NTC_read_fail", "NTC参数读取失败，此驱动器可能不支持NTC功能。" },
            { "str_NTC_set_ok", "NTC参数设置成功" },
            { "str_NTC_set_fail", "NTC参数设置失败，此驱动器可能不支持NTC功能。" },
            { "tBtn_nfc", "编程器类型" },
            { "tBtn_wire", "线缆" },
            { "tBtn_Load", "载入" },
            { "tBtn_Save", "保存" },
            { "tBn_OffLine_Save", "同步" },
            { "tBtn_Read", "读取" },
            { "tBtn_Write", "写入" },
            { "tBtn_Stop", "停止" },
            { "tBtn_OTP", "过温保护" },
            { "tBtn_CLO", "恒定光通量" },
            { "tBtn_TMR", "定时调光" },
            { "tBtn_RCD", "历史记录" },
            { "lab_status", "状态:" },
        };

        /// <summary>
        /// The English texts of the same fields, kept at the first switch.
        /// </summary>
        Dictionary<string, string> eng_texts;

        /// <summary>
        /// bt_Lang_Swt names the language it switches to: "CHS" while English is shown, "EN" while
        /// Chinese is.
        /// </summary>
        private void language_switch(object sender, EventArgs e)
        {
            bool to_chs = (bt_Lang_Swt.Text == "CHS");
            if (eng_texts == null)
            {
                eng_texts = new Dictionary<string, string>();
                foreach (string name in chs_texts.Keys)
                    eng_texts[name] = SwitchText(name, null);
            }
            foreach (KeyValuePair<string, string> text in (to_chs ? chs_texts : eng_texts))
                SwitchText(text.Key, text.Value);
            bt_Lang_Swt.Text = to_chs ? "EN" : "CHS";
        }

        /// <summary>
        /// Shows text in the named field (unless null) and returns the text it showed before.
        /// </summary>
        private string SwitchText(string name, string text)
        {
            FieldInfo field = typeof(FrmMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            object shown = field.GetValue(this);
            string old = (shown is string) ? (string)shown : (shown is ToolStripItem) ? ((ToolStripItem)shown).Text : ((Control)shown).Text;
            if (text == null)
                return old;
            if (shown is string)
                field.SetValue(this, text);
            else if (shown is ToolStripItem)
                ((ToolStripItem)shown).Text = text;
            else
                ((Control)shown).Text = text;
            return old;
        }

        #endregion

        /// <summary>
        /// Cable write, one step per tick like timer_usb_Read_Tick: odd steps send a request, the
        /// next step takes its answer 100 ms later. Current (1), dim mode (3), dim-off (5), OTP
        /// (7), the timer table in timer mode (9, index in TmrLoop), constant lumen (11), then the
        /// wait for the driver's reset (13) and the verify read (14).
        /// </summary>
        private void timer_usb_Write_Tick(object sender, EventArgs e)
        {
            tmr_Connect.Stop();
            tmr_usb_Write.Stop();
            update_write_Cycle(false, null);
            tmr_usb_Write.Interval = 100;

            byte step = bStatus_USB_Write_In_Process;
            if (step % 2 == 0 && step <= 12)
            {
                byte[] rBuf = new byte[32];
                uint rLen = 0;
                ReceiveMessage(rBuf, ref rLen);
                bool answered = (rLen > 0) && (0 == CrcCheck.GetChecksum(rBuf, 1, rLen));
                // A driver without NTC refuses the OTP setting; that is shown and the write goes on.
                if (step == 8 && answered)
                {
                    frmOTP.ShowStatus((0x15 != rBuf[2]) ? str_NTC_set_ok : str_NTC_set_fail);
                }
                else if (!answered || 0x15 == rBuf[2])
                {
                    usb_set_res = 0x03;
                    label_STATUS.Text = str_Write_Fail;
                    usb_write_end();
                    return;
                }
                // The table steps go back for the next index.
                if (step == 10 || step == 12)
                {
                    TmrLoop++;
                    step -= 2;
                }
                bStatus_USB_Write_In_Process = (byte)(step + 1);
                tmr_usb_Write.Interval = 5;
                tmr_usb_Write.Start();
                return;
            }

            List<byte> data = new List<byte>();
            byte cmd = 0;
            if (1 == step)
            {
                usb_set_res = 0x00;
                cmd = 0xED;
                usb_add_word(data, frmHome.GetIoutSet());
            }
            else if (3 == step)
            {
                cmd = 0xEA;
                byte mode = (byte)frmHome.GetDimMode();
                data.Add((mode == 4) ? frmTmr.GetMode() : mode);
            }
            else if (5 == step)
            {
                cmd = 0xE5;
                usb_add_word(data, (ushort)Math.Round(frmHome.GetDimOff_L() * 100));
                usb_add_word(data, (ushort)Math.Round(frmHome.GetDimOff_H() * 100));
            }
            else if (7 == step)
            {
                ushort otp_high = 1600;
                ushort otp_low = 1600;
                byte otp_ntc = 100;
                frmOTP.GetConfig(ref otp_high, ref otp_low, ref otp_ntc);
                // With lamp OTP off the driver gets ntc 100; the form takes it too, so that the
                // verify read compares what the driver then shows.
                if (!frmHome.GetLampOTPEna())
                {
                    otp_ntc = 100;
                    frmOTP.Reset_Config(otp_high, otp_low, otp_ntc);
                }
                cmd = 0xF4;
                usb_add_word(data, (ushort)(otp_high * 10));
                usb_add_word(data, (ushort)(otp_low * 10));
                data.Add(otp_ntc);
                TmrLoop = 0;
            }
            else if (9 == step && frmHome.GetDimMode() == 4 && TmrLoop <= 7)
            {
                // Index 0 the slew rate, 1 to 6 time and level, 0xF0 midnight and power-on time.
                cmd = 0xEE;
                if (TmrLoop == 0)
                {
                    frmTmr.GetConfig(frmTmr.GetMode(), ref TsDimLev, ref TsDimTim, ref TsSlewRate);
                    data.Add(0);
                    usb_add_word(data, TsSlewRate);
                }
                else if (TmrLoop <= 6)
                {
                    data.Add(TmrLoop);
                    usb_add_word(data, (ushort)TsDimTim[TmrLoop - 1]);
                    data.Add((byte)TsDimLev[TmrLoop - 1]);
                }
                else
                {
                    data.Add(0xF0);
                    data.Add(frmTmr.GetMidNight());
                    data.Add(frmTmr.GetPwrOnTime());
                }
            }
            else if (9 == step)
            {
                TmrLoop = 0;
                bStatus_USB_Write_In_Process = 11;
            }
            else if (11 == step && TmrLoop <= 14 && (TmrLoop == 0 || frmHome.GetCLOEna()))
            {
                // Index 0 the enable byte; 1 to 14 the curve, times of slots 1 to 13 in ms.
                cmd = 0xF6;
                data.Add(TmrLoop);
                if (TmrLoop == 0)
                {
                    data.Add((byte)(frmHome.GetCLOEna() ? 0xE0 : 0x00));
                    frmCLO.GetConfig(ref CLO_DimLev, ref CLO_DimTim);
                }
                else
                {
                    int slot = TmrLoop - 1;
                    usb_add_word(data, (ushort)((slot == 0) ? CLO_DimTim[0] : CLO_DimTim[slot] * 1000));
                    data.Add((byte)(CLO_DimLev[slot] * 2));
                }
            }
            else if (11 == step)
            {
                label_STATUS.Text = str_Wait_Reset;
                bStatus_USB_Write_In_Process = 13;
                tmr_usb_Write.Interval = usb_set_read_dly_ms;
            }
            else if (13 == step)
            {
                bStatus_USB_Write_In_Process = 0;
                tBtn_Write.ForeColor = System.Drawing.Color.Black;
                bt_Read_Click(null, null);
                return;
            }

            if (cmd != 0)
            {
                byte[] b = new byte[8 + data.Count];
                byte[] head = { 0x55, (byte)(b.Length - 2), 0x02, 0xFF, 0xFF, 0xFF, cmd };
                head.CopyTo(b, 0);
                data.CopyTo(b, 7);
                b[b.Length - 1] = CrcCheck.GetChecksum(b, 1, (uint)b.Length - 1);
                // Only the first send is checked, as in the read: a failure ends the write here.
                if (SendMessage(b, (uint)b.Length) == 0 && step == 1)
                {
                    Set_Ok_Flag(false);
                    usb_write_end();
                    return;
                }
                label_STATUS.Text = str_Writing;
                bStatus_USB_Write_In_Process = (byte)(step + 1);
            }
            tmr_usb_Write.Start();
        }

        private static void usb_add_word(List<byte> data, ushort word)
        {
            data.Add((byte)word);
            data.Add((byte)(word >> 8));
        }

        private void usb_write_end()
        {
            bStatus_USB_Write_In_Process = 0x00;
            tBtn_nfc.Enabled = true;
            tBtn_wire.Enabled = true;
            tBtn_Write.Enabled = true;
            tBtn_Read.Enabled = true;
            tBtn_Save.Enabled = true;
            tBtn_Load.Enabled = true;
            tBtn_Write.ForeColor = System.Drawing.Color.Black;
            tBn_OffLine_Save.Enabled = true;
        }
    }
}
