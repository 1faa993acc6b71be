/*
 * Loads a user-chosen XML file and copies its settings into the controls of the forms hosted in
 * panel_home. The handler shows an open dialog and loads the file with external resolution turned
 * off. After a successful load it looks up the tags model, ioset, dimOff, dimOff_H, dimMod, cloMod
 * and otpMod in that order, and uses only the first element of each. For each tag that is present
 * it walks panel_home's child forms, picks FormHome, FormTmrDim, FormCLO or FormOTP by type, and
 * assigns the value to the child controls whose names match. The values of dimMod, cloMod and
 * otpMod also decide whether the detail screens are filled from the repeated tmrDimNum and cloNum
 * records and the otp* elements, so nothing is read or written outside those forms' controls and
 * label_STATUS.
 */
using System;
using System.Windows.Forms;
using System.Xml;
namespace WindowsFormsApplication_AirSet
{
    public partial class FrmMain : Form
    {
        #region IMPORT XML EVENT HANDLER 
        //Tmp Dimming Level ==11,Pwm Dimming for Phase Control Log device==14 , Pwm Dimming for Midnight Mode Log device==15
        private void bt_Import_Click(object sender, EventArgs e)
        {
            // Lets open a file dialog to find the xml file
            openFileDialog.FileName = "Import XML file";
            // The filter lists only .xml files, and the FileName assignment above only sets the
            // text the dialog starts with.
            openFileDialog.Filter = "(*.xml)|*.xml";
            // Cancel or closing the dialog returns before anything is loaded, so every control
            // keeps its current value.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, DTDs and external entities that the file references are not
                // fetched from outside, so the load depends only on the chosen file.
                xmlDoc.XmlResolver = null;
                // The flag carries the outcome of the try block into the finally block, which runs
                // on both paths.
                bool xml_loaded = false;
                try
                {
                    // Load throws for a missing or unreadable file and for malformed XML. Any of
                    // these leaves xml_loaded false.
                    xmlDoc.Load(openFileDialog.FileName);
                    xml_loaded = true;
                }
                catch
                {
                    // Every exception from Load ends here. The status label shows str_Err2 and no
                    // control on any form changes.
                    label_STATUS.Text = str_Err2;
                    xml_loaded = false;
                }
                finally
                {
                    // The finally block runs after both the success and the failure path, so
                    // xml_loaded is what keeps a failed load from touching the screens.
                    if (xml_loaded)
                    {
                        // Each section below reuses this variable, so the value it holds always
                        // belongs to the tag looked up last.
                        XmlNode node = null;
                        // The XmlNodeList indexer returns null when no element has this name, so
                        // an absent tag skips its section. Later elements with the same name are
                        // ignored, and tag names match case-sensitively.
                        node = xmlDoc.GetElementsByTagName("model")[0];
                        if (node != null)
                        {
                            // foreach casts every child of panel_home to Form, so a child that is
                            // not a Form throws InvalidCastException here and in each loop like it
                            // below.
                            foreach (Form frm in panel_home.Controls)
                            {
                                // The test is by type, so every FormHome hosted in the panel is
                                // updated, not just the first.
                                if (frm is FormHome)
                                {
                                    // Only direct children of the form are searched. Controls
                                    // placed inside a panel or group box are not reached by this
                                    // loop, which is why the detail sections below open their
                                    // named panels explicitly.
                                    foreach (Control cNeed in frm.Controls)
                                    {
                                        // This match uses the name alone with no type check, so
                                        // whatever control is named drv_name receives the text.
                                        if (cNeed.Name == "drv_name")
                                        {
                                            // InnerXml keeps entity escapes, so a name stored as
                                            // A&amp;B appears with the escape in the text.
                                            cNeed.Text = node.InnerXml;
                                        }
                                    }
                                }
                            }
                        }
                        // The ioset value is a single number that goes to Iout_set on the home
                        // screen.
                        node = xmlDoc.GetElementsByTagName("ioset")[0];
                        if (node != null)
                        {
                            foreach (Form frm in panel_home.Controls)
                            {
                                if (frm is FormHome)
                                {
                                    foreach (Control cNeed in frm.Controls)
                                    {                                       
                                        // Minimum and Maximum are set before Value because
                                        // NumericUpDown throws ArgumentOutOfRangeException for a
                                        // value outside its range. For example, "350" is accepted
                                        // and "0" throws. This section has no catch, so a value
                                        // that does not parse or is out of range leaves the
                                        // handler, and the tags after it are not applied.
                                        if (cNeed is NumericUpDown && cNeed.Name == "Iout_set")
                                        {
                                            ((NumericUpDown)cNeed).Minimum = 1;
                                            ((NumericUpDown)cNeed).Maximum = 9999999;
                                            ((NumericUpDown)cNeed).Value = Convert.ToDecimal(node.InnerXml);
                                        }                                        
                                    }
                                }
                            }
                        }
                        // One dimOff value drives two controls: the dim_volt_Lo number and the
                        // rTS_DIM_OFF_EN toggle.
                        node = xmlDoc.GetElementsByTagName("dimOff")[0];
                        if (node != null)
                        {
                            foreach (Form frm in panel_home.Controls)
                            {
                                if (frm is FormHome)
                                {
                                    foreach (Control cNeed in frm.Controls)
                                    {
                                        // If the two name tests ever matched the same control, it
                                        // would be handled by both branches. Different names keep
                                        // them apart.
                                        if (cNeed is NumericUpDown && cNeed.Name == "dim_volt_Lo")
                                        {
                                            // Convert.ToDecimal parses with the current culture,
                                            // so the decimal separator in the file has to match
                                            // the machine's settings.
                                            decimal hold_val = Convert.ToDecimal(node.InnerXml);
                                            // The value is clamped only from above, so "6" becomes
                                            // 4 and "2.5" stays 2.5. A value below the control's
                                            // Minimum is not clamped and makes the Value
                                            // assignment throw, with no catch around it.
                                            if (hold_val >4)
                                            {
                                                hold_val = 4;
                                            }
                                            ((NumericUpDown)cNeed).Value = hold_val;
                                        }
                                        if (cNeed is Telerik.WinControls.UI.RadToggleSwitch && cNeed.Name == "rTS_DIM_OFF_EN")
                                        {
                                            // The same text is parsed again on its own so the
                                            // toggle does not depend on the number branch having
                                            // run.
                                            decimal hold_val = Convert.ToDecimal(node.InnerXml);
                                            if (hold_val > 4)
                                            {
                                                hold_val = 4;
                                            }
                                            // After clamping, the toggle is on for any positive
                                            // value and off for zero or less. For example, "0"
                                            // gives off, while "0.8" and "9" (clamped to 4) give
                                            // on. The clamp never changes the sign, so it has no
                                            // effect on this decision.
                                            if (hold_val > 0)
                                            {
                                                ((Telerik.WinControls.UI.RadToggleSwitch)cNeed).Value=true;
                                            }                                           
                                            else
                                            {
                                                ((Telerik.WinControls.UI.RadToggleSwitch)cNeed).Value = false;
                                            }
                                            
                                        }
                                    }
                                }
                            }
                        }

                        // dimOff_H is read separately from dimOff and only sets the dim_volt_Hi
                        // number. No toggle depends on it.
                        node = xmlDoc.GetElementsByTagName("dimOff_H")[0];
                        if (node != null)
                        {
                            foreach (Form frm in panel_home.Controls)
                            {
                                if (frm is FormHome)
                                {
                                    foreach (Control cNeed in frm.Controls)
                                    {
                                        if (cNeed is NumericUpDown && cNeed.Name == "dim_volt_Hi")
                                        {
                                            // This value is parsed as a double and converted to
                                            // decimal only when it is assigned. It is capped at
                                            // 4.2, so "5" becomes 4.2 and "3.3" stays 3.3. Values
                                            // below the control's Minimum still throw.
                                            double hold_val = Convert.ToDouble(node.InnerXml);
                                            if (hold_val > 4.2)
                                            {
                                                hold_val = 4.2;
                                            }
                                            ((NumericUpDown)cNeed).Value = (decimal)hold_val;
                                        }
                                    }
                                }
                            }
                        }
                        // dimMod picks a dimming radio button on the home screen, and its value is
                        // kept in node for the FormTmrDim section further down.
                        node = xmlDoc.GetElementsByTagName("dimMod")[0];
                        if (node != null)
                        {
                            foreach (Form frm in panel_home.Controls)
                            {
                                if (frm is FormHome)
                                {
                                    foreach (Control cNeed in frm.Controls)
                                    {
                                        // InnerText is compared as exact text, so " 9" or "09"
                                        // matches no button. The cast assumes the control with
                                        // this name is a RadioButton.
                                        if (cNeed.Name == "rBt_Dim_1V9" && node.InnerText == "9")
                                        {
                                            ((RadioButton)cNeed).Checked = true;
                                        }
                                        // "10" selects the rBt_Dim_1V10 button, and "12" below
                                        // selects rBt_Dim_PWM.
                                        if (cNeed.Name == "rBt_Dim_1V10" && node.InnerText == "10")
                                        {
                                            ((RadioButton)cNeed).Checked = true;
                                        }
                                        if (cNeed.Name == "rBt_Dim_PWM" && node.InnerText == "12")
                                        {
                                            ((RadioButton)cNeed).Checked = true;
                                        }
                                        // The values 11, 14 and 15 all check the same rBt_Dim_TMR
                                        // button. Which of the three is meant is applied on
                                        // FormTmrDim below. Any other value checks no button here.
                                        if (cNeed.Name == "rBt_Dim_TMR" && node.InnerText == "11")
                                        {
                                            ((RadioButton)cNeed).Checked = true;
                                        }
                                        if (cNeed.Name == "rBt_Dim_TMR" && node.InnerText == "14")
                                        {
                                            ((RadioButton)cNeed).Checked = true;
                                        }
                                        if (cNeed.Name == "rBt_Dim_TMR" && node.InnerText == "15")
                                        {
                                            ((RadioButton)cNeed).Checked = true;
                                        }
                                    }
                                }
                            }
                            // Note: The three override types in XML file are in the same section
                            // Temp 11,Phase 14,Midnight 15. So it should find the specific sub menu within the right
                            // override MODE, therefore we need to have a flag to check in which active mode, 
                            //Then sort based on it. 
                            if (node.InnerText == "11" || node.InnerText == "14" || node.InnerText == "15")
                            {
                                // GetElementsByTagName searches the whole document, so tmrDimNum
                                // elements are collected in document order wherever they appear.
                                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("tmrDimNum");
                                // Records 1 to 6 fill slot number minus one in these arrays. A
                                // slot with no record stays null.
                                string[] str_Level = new string[6];
                                string[] str_Time = new string[6];
                                // Record 7 has a different meaning: its first sibling goes to
                                // str_Pwron and its second to str_Nt_tab.
                                string str_Pwron = null;
                                string str_Nt_tab=null;
                                // When a number repeats, the later record overwrites the earlier
                                // one.
                                foreach (XmlNode nodeNeed in nodeList)
                                {
                                    try
                                    {                                        
                                        // Convert.ToByte throws for text that is not a number, is
                                        // negative or is above 255. The catch then skips that
                                        // record. For example, a record with number "3" and
                                        // siblings "80" and "120" sets str_Level[2] to "80" and
                                        // str_Time[2] to "120".
                                        byte iy = Convert.ToByte(nodeNeed.InnerXml);
                                        if (iy >= 1 && iy <= 6)
                                        {
                                            // The siblings are taken by position, not by name, so
                                            // the file must put level then time right after the
                                            // number. A comment node in between would be read as a
                                            // value.
                                            str_Level[iy - 1] = nodeNeed.NextSibling.InnerXml;
                                            // If only one sibling follows the number, the level is
                                            // already stored when this line throws, so the slot
                                            // keeps its level and its time stays null.
                                            str_Time[iy - 1] = nodeNeed.NextSibling.NextSibling.InnerXml;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                    // Record 7 is parsed again in its own try, so a record 1 to 6
                                    // with a missing sibling does not affect it.
                                    try
                                    {                                        
                                        byte iy = Convert.ToByte(nodeNeed.InnerXml);
                                        if (iy == 7)
                                        {
                                            // A record 7 with only one sibling keeps str_Pwron,
                                            // and str_Nt_tab stays null.
                                            str_Pwron = nodeNeed.NextSibling.InnerXml;
                                            str_Nt_tab = nodeNeed.NextSibling.NextSibling.InnerXml;
                                        }
                                    }
                                    catch
                                    {

                                    }
               
                                }
                                // The record data goes to FormTmrDim. The mode radio buttons and
                                // one of three panels are chosen by the dimMod value still held in
                                // node.
                                foreach (Form frm in panel_home.Controls)
                                {
                                    if (frm is FormTmrDim)
                                    {
                                        foreach (Control cNeed in frm.Controls)
                                        {
                                            // Exactly one of the three mode buttons matches the
                                            // current value, since the outer test allows only 11,
                                            // 14 or 15.
                                            if (cNeed is RadioButton)
                                            {
                                                if (cNeed.Name == "rBt_M_F" && node.InnerText == "11")
                                                {
                                                    ((RadioButton)cNeed).Checked = true;
                                                }
                                                if (cNeed.Name == "rBt_M_P" && node.InnerText == "14")
                                                {
                                                    ((RadioButton)cNeed).Checked = true;
                                                }
                                                if (cNeed.Name == "rBt_M_M" && node.InnerText == "15")
                                                {
                                                    ((RadioButton)cNeed).Checked = true;
                                                }
                                            }
                                            // The mode 11 panel is searched through its own
                                            // children, because the loop above only sees the
                                            // form's direct children.
                                            if (cNeed.Name == "pl_Tmr_F" && node.InnerText == "11")
                                            {
                                                foreach (Control tTmpDim in cNeed.Controls)
                                                {
                                                    // Each control has its own try, so one bad value
                                                    // skips only that control and the rest still update.
                                                    // Convert.ToDecimal(null) returns 0, so a slot with
                                                    // no record sets 0. If 0 is below the control's
                                                    // Minimum, the exception is caught and the old value
                                                    // stays. Text that does not parse also leaves the
                                                    // old value.
                                                    try
                                                    {
                                                        switch (tTmpDim.Name)
                                                        {
                                                            case "TmDim_Lev1":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[0]); break;
                                                            case "TmDim_Tim1":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[0]); break;
                                                            case "TmDim_Lev2":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[1]); break;
                                                            case "TmDim_Tim2":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[1]); break;
                                                            case "TmDim_Lev3":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[2]); break;
                                                            case "TmDim_Tim3":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[2]); break;
                                                            case "TmDim_Lev4":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[3]); break;
                                                            case "TmDim_Tim4":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[3]); break;
                                                            case "TmDim_Lev5":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[4]); break;
                                                            case "TmDim_Tim5":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[4]); break;
                                                            case "TmDim_Lev6":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[5]); break;
                                                            // Fadetime takes str_Time[5], the time entry of
                                                            // record 6. This panel has no sixth time control,
                                                            // and it takes nothing from record 7.
                                                            case "Fadetime":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[5]); break;
                                                            default:

                                                                break;
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                            }
                                            //Log Device 
                                            if (cNeed.Name == "pl_Tmr_P" && node.InnerText == "14")
                                            {
                                                // The mode 14 panel uses the same slot mapping under
                                                // _Pcnt names, plus the power-on value from record
                                                // 7.
                                                foreach (Control tTmpDim in cNeed.Controls)
                                                {
                                                    try
                                                    {
                                                        switch (tTmpDim.Name)
                                                        {
                                                            case "TmDim_Lev1_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[0]); break;
                                                            case "TmDim_Tim1_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[0]); break;
                                                            case "TmDim_Lev2_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[1]); break;
                                                            case "TmDim_Tim2_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[1]); break;
                                                            case "TmDim_Lev3_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[2]); break;
                                                            case "TmDim_Tim3_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[2]); break;
                                                            case "TmDim_Lev4_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[3]); break;
                                                            case "TmDim_Tim4_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[3]); break;
                                                            case "TmDim_Lev5_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[4]); break;
                                                            case "TmDim_Tim5_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[4]); break;
                                                            case "TmDim_Lev6_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[5]); break;
                                                            case "Fadetime_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[5]); break;
                                                            // PwrOnTime_Pcnt is filled from record 7's first
                                                            // sibling. With no record 7, Convert.ToDecimal(null)
                                                            // gives 0.
                                                            case "PwrOnTime_Pcnt":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Pwron); break;
                                                            default:

                                                                break;
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                            }
                                            //Midnight General Control
                                            if (cNeed.Name == "pl_Tmr_M" && node.InnerText == "15")
                                            {
                                                // The mode 15 panel has the same mapping with _Mid
                                                // names, plus the power-on value and the
                                                // MidNight_Set selection.
                                                foreach (Control tTmpDim in cNeed.Controls)
                                                {
                                                    try
                                                    {
                                                        switch (tTmpDim.Name)
                                                        {
                                                            case "TmDim_Lev1_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[0]); break;
                                                            case "TmDim_Tim1_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[0]); break;
                                                            case "TmDim_Lev2_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[1]); break;
                                                            case "TmDim_Tim2_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[1]); break;
                                                            case "TmDim_Lev3_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[2]); break;
                                                            case "TmDim_Tim3_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[2]); break;
                                                            case "TmDim_Lev4_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[3]); break;
                                                            case "TmDim_Tim4_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[3]); break;
                                                            case "TmDim_Lev5_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[4]); break;
                                                            case "TmDim_Tim5_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[4]); break;
                                                            case "TmDim_Lev6_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Level[5]); break;
                                                            case "Fadetime_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Time[5]); break;
                                                            case "PwrOnTime_Mid":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_Pwron); break;
                                                            // SelectedIndex comes from record 7's second sibling
                                                            // as a zero-based index, so "2" selects the third
                                                            // item. A missing record gives Convert.ToInt16(null)
                                                            // = 0, the first item. An index at or beyond the
                                                            // item count throws, the exception is caught, and
                                                            // the selection stays as it was.
                                                            case "MidNight_Set":
                                                                ((ComboBox)tTmpDim).SelectedIndex = Convert.ToInt16(str_Nt_tab); break;
                                                            default:

                                                                break;
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                            }
                                        }
                                    }
                                }

                            }                           
                        }
                        //***************cloMod*****************
                        node = xmlDoc.GetElementsByTagName("cloMod")[0];
                        // cloMod controls the rTS_CLO toggle on the home screen and decides
                        // whether the FormCLO curve is filled.
                        if (node != null)
                        {
                            foreach (Form frm in panel_home.Controls)
                            {
                                if (frm is FormHome)
                                {
                                    foreach (Control cNeed in frm.Controls)
                                    {
                                        if (cNeed is Telerik.WinControls.UI.RadToggleSwitch && cNeed.Name == "rTS_CLO")
                                        {
                                            // Only the exact text "1" turns the toggle on. "0", an
                                            // empty element or any other text turns it off.
                                            if (node.InnerText == "1")
                                            {
                                                ((Telerik.WinControls.UI.RadToggleSwitch)cNeed).Value = true;
                                            }
                                            else
                                            {
                                                ((Telerik.WinControls.UI.RadToggleSwitch)cNeed).Value = false;
                                            }
                                        }
                                    }
                                }
                            }
                            // When cloMod is not "1", the curve controls on FormCLO keep their
                            // current values.
                            if (node.InnerText == "1")
                            {
                                // As with tmrDimNum, every cloNum element in the document is
                                // collected, in document order.
                                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("cloNum");
                                // Fourteen curve points are read. cloNum runs from 1 to 14, with
                                // the first sibling as the str_CloLev entry and the second as the
                                // str_CloHrs entry. Numbers outside that range are ignored, and a
                                // repeated number overwrites the earlier one.
                                string[] str_CloLev = new string[14];
                                string[] str_CloHrs = new string[14];
                                foreach (XmlNode nodeNeed in nodeList)
                                {
                                    try
                                    {
                                        // A number that does not parse, or that lies outside 0 to
                                        // 255, throws and is caught, so that record is skipped.
                                        byte iy = Convert.ToByte(nodeNeed.InnerXml);
                                        if (iy >= 1 && iy <= 14)
                                        {
                                            // A missing second sibling keeps the level and leaves
                                            // the hours entry null, as in the timer records.
                                            str_CloLev[iy - 1] = nodeNeed.NextSibling.InnerXml;
                                            str_CloHrs[iy - 1] = nodeNeed.NextSibling.NextSibling.InnerXml;
                                        }
                                    }
                                    catch
                                    {

                                    }                                    
                                }
                                // Any FormCLO in the panel receives the same curve data.
                                foreach (Form frm in panel_home.Controls)
                                {
                                    if (frm is FormCLO)
                                    {
                                        foreach (Control cNeed in frm.Controls)
                                        {
                                            // The curve controls sit inside the pl_CLO_CFG panel,
                                            // so that panel's children are searched by name.
                                            if (cNeed.Name == "pl_CLO_CFG")
                                            {
                                                foreach (Control tTmpDim in cNeed.Controls)
                                                {
                                                    // Each control is set in its own try. A value that
                                                    // does not parse or lies outside the control's range
                                                    // leaves that control unchanged and does not stop
                                                    // the rest.
                                                    try
                                                    {
                                                        switch (tTmpDim.Name)
                                                        {
                                                            // CLO_C controls are filled from str_CloLev and
                                                            // CLO_T controls from str_CloHrs, by matching
                                                            // position. Unfilled points convert from null to 0.
                                                            case "CLO_C01":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[0]); break;
                                                            case "CLO_C02":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[1]); break;
                                                            case "CLO_C03":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[2]); break;
                                                            case "CLO_C04":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[3]); break;
                                                            case "CLO_C05":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[4]); break;
                                                            case "CLO_C06":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[5]); break;
                                                            case "CLO_C07":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[6]); break;
                                                            case "CLO_C08":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[7]); break;
                                                            case "CLO_C09":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[8]); break;
                                                            case "CLO_C10":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[9]); break;
                                                            case "CLO_C11":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[10]); break;
                                                            case "CLO_C12":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[11]); break;
                                                            case "CLO_C13":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[12]); break;
                                                            case "CLO_C14":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloLev[13]); break;
                                                            // For example, a cloNum record "3" followed by "40"
                                                            // and "6" sets CLO_C03 to 40 and CLO_T03 to 6.
                                                            case "CLO_T01":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[0]); break;
                                                            case "CLO_T02":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[1]); break;
                                                            case "CLO_T03":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[2]); break;
                                                            case "CLO_T04":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[3]); break;
                                                            case "CLO_T05":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[4]); break;
                                                            case "CLO_T06":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[5]); break;
                                                            case "CLO_T07":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[6]); break;
                                                            case "CLO_T08":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[7]); break;
                                                            case "CLO_T09":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[8]); break;
                                                            case "CLO_T10":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[9]); break;
                                                            case "CLO_T11":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[10]); break;
                                                            case "CLO_T12":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[11]); break;
                                                            case "CLO_T13":
                                                                ((NumericUpDown)tTmpDim).Value = Convert.ToDecimal(str_CloHrs[12]); break;
                                                            default:

                                                                break;
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        //***************otpMod*****************
                        node = xmlDoc.GetElementsByTagName("otpMod")[0];
                        // otpMod controls the rTS_OTP toggle and decides whether FormOTP's sliders
                        // and labels are filled.
                        if (node != null)
                        {
                            foreach (Form frm in panel_home.Controls)
                            {
                                if (frm is FormHome)
                                {
                                    foreach (Control cNeed in frm.Controls)
                                    {
                                        if (cNeed is Telerik.WinControls.UI.RadToggleSwitch && cNeed.Name == "rTS_OTP")
                                        {
                                            // As with cloMod, only the exact text "1" turns the
                                            // toggle on.
                                            if (node.InnerText == "1")
                                            {
                                                ((Telerik.WinControls.UI.RadToggleSwitch)cNeed).Value = true;
                                            }
                                            else
                                            {
                                                ((Telerik.WinControls.UI.RadToggleSwitch)cNeed).Value = false;
                                            }
                                        }
                                    }
                                }
                            }
                            // When otpMod is not "1", FormOTP is not touched, even if the otp*
                            // elements are present.
                            if (node.InnerText == "1")
                            {
                                foreach (Form frm in panel_home.Controls)
                                {
                                    if (frm is FormOTP)
                                    {
                                        // All of the assignments below run between
                                        // frmOTP.Disable_EventHandle and Enable_EventHandle. These
                                        // calls go to the frmOTP field, not to frm, so the pair
                                        // applies to that instance.
                                        frmOTP.Disable_EventHandle();
                                        foreach (Control cNeed in frm.Controls)
                                        {
                                            // Each control has its own try. A missing otp* element
                                            // makes the indexer return null and .InnerText throw,
                                            // and text that is not an integer in the Int16 range
                                            // also throws. In either case that control keeps its
                                            // previous value.
                                            try
                                            {
                                                switch(cNeed.Name)
                                                {
                                                    // The stored integer is divided by 10 for the track
                                                    // bar, so an otpResU of "855" sets the bar to 85.5.
                                                    // Text such as "85.5" fails Convert.ToInt16 and is
                                                    // skipped.
                                                    case "radTrackBar_Tmp_U":
                                                        ((Telerik.WinControls.UI.RadTrackBar)cNeed).Value = (float)(Convert.ToInt16(xmlDoc.GetElementsByTagName("otpResU")[0].InnerText)) / 10;
                                                        break;
                                                    case "radTrackBar_Tmp_H":
                                                        ((Telerik.WinControls.UI.RadTrackBar)cNeed).Value = (float)(Convert.ToInt16(xmlDoc.GetElementsByTagName("otpResH")[0].InnerText)) / 10;
                                                        break;
                                                    case "radTrackBar_Tmp_M":
                                                        ((Telerik.WinControls.UI.RadTrackBar)cNeed).Value = (float)(Convert.ToInt16(xmlDoc.GetElementsByTagName("otpResM")[0].InnerText)) / 10;
                                                        break;
                                                    case "radTrackBar_Tmp_L":
                                                        ((Telerik.WinControls.UI.RadTrackBar)cNeed).Value = (float)(Convert.ToInt16(xmlDoc.GetElementsByTagName("otpResL")[0].InnerText)) / 10;
                                                        break;
                                                    // The otpVal values go to the track bars without
                                                    // scaling, so "40" sets 40.
                                                    case "radTrackBar_Val_H":
                                                        ((Telerik.WinControls.UI.RadTrackBar)cNeed).Value = (float)(Convert.ToInt16(xmlDoc.GetElementsByTagName("otpValH")[0].InnerText));
                                                        break;
                                                    case "radTrackBar_Val_L":
                                                        ((Telerik.WinControls.UI.RadTrackBar)cNeed).Value = (float)(Convert.ToInt16(xmlDoc.GetElementsByTagName("otpValL")[0].InnerText));
                                                        break;
                                                    // The labels show the parsed integer without
                                                    // dividing, so "855" appears as 855 next to a bar at
                                                    // 85.5. Parsing also normalizes the text, so "0855"
                                                    // is shown as 855.
                                                    case "OTP_TMP_U":
                                                        ((Label)cNeed).Text = Convert.ToInt16(xmlDoc.GetElementsByTagName("otpResU")[0].InnerText).ToString();
                                                        break;
                                                    case "OTP_TMP_H":
                                                        ((Label)cNeed).Text = Convert.ToInt16(xmlDoc.GetElementsByTagName("otpResH")[0].InnerText).ToString();
                                                        break;
                                                    case "OTP_TMP_M":
                                                        ((Label)cNeed).Text = Convert.ToInt16(xmlDoc.GetElementsByTagName("otpResM")[0].InnerText).ToString();
                                                        break;
                                                    case "OTP_TMP_L":
                                                        ((Label)cNeed).Text = Convert.ToInt16(xmlDoc.GetElementsByTagName("otpResL")[0].InnerText).ToString();
                                                        break;
                                                    case "OTP_VAL_H":
                                                        ((Label)cNeed).Text = Convert.ToInt16(xmlDoc.GetElementsByTagName("otpValH")[0].InnerText).ToString();
                                                        break;
                                                    case "OTP_VAL_L":
                                                        ((Label)cNeed).Text = Convert.ToInt16(xmlDoc.GetElementsByTagName("otpValL")[0].InnerText).ToString();
                                                        break;
                                                    default:

                                                        break;

                                               }

                                            }
                                            catch
                                            {

                                            }
                                        }
                                        // This runs after every child control has been visited.
                                        // Because each assignment catches its own exceptions, the
                                        // loop always reaches this call once Disable_EventHandle
                                        // has returned.
                                        frmOTP.Enable_EventHandle();
                                    }
                                }
                            }
                        }                        
                    }
                }
            }
        }
        #endregion
    }
}
