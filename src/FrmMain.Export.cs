/*
 * Exports the current device settings to an XML file the user picks. The handler reads control
 * values by name from the forms hosted in panel_home and builds an in-memory XmlDocument rooted at
 * config. The first cfg group holds the general settings, and the handler collects it first. Its
 * dimMod, cloMod and otpMod values then decide whether timer-dimming groups (seven), CLO groups
 * (fourteen) and one OTP group are appended, in that order. Those three checks depend on the first
 * pass having already run. Nothing reaches the disk until the final Save.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Telerik.WinControls.UI;

namespace WindowsFormsApplication_AirSet

{
    public partial class FrmMain : Form
    {
//-------------------------------------------------------------------------
 
         private void bt_Export_Click(object sender, EventArgs e)
        {
             // The dialog is a form-level field, so the FileName read again by the final Save is
             // the path confirmed here. Cancelling or closing the dialog skips the whole export
             // and writes nothing.
             saveFileDialog.Filter = "(*.xml)|*.xml";
             if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                 // The whole document is built in memory and written only by the last Save. An
                 // exception while reading controls (for example a failed cast) therefore leaves
                 // no partial file behind.
                 XmlDocument xmlDoc = new XmlDocument();
                 XmlElement xmlelem0 = xmlDoc.CreateElement("config");
                 // XmlDocument accepts a single document element, so every later cfg group is
                 // appended under xmlelem0 rather than to the document itself.
                 xmlDoc.AppendChild(xmlelem0);

                 XmlElement xmlelem1 = xmlDoc.CreateElement("cfg");
                 // The first cfg is attached to the root right away, so it stays the first child
                 // of config even though its children are appended only after the control pass
                 // below. The variable xmlelem1 is later reassigned to each new cfg group. Earlier
                 // groups stay in the tree because each was appended before the reassignment.
                 xmlelem0.AppendChild(xmlelem1);
                 //<config><cfg>
                 XmlElement xmlelem2 = xmlDoc.CreateElement("model");
                 // The seven general-setting elements start empty and are filled when a matching
                 // control is found. A setting whose control is missing is written with no text.
                 // Their order in the file comes from the AppendChild calls after the loop, not
                 // from this creation order.
                 XmlElement xmlelem3 = xmlDoc.CreateElement("ioset");
                 XmlElement xmlelem4 = xmlDoc.CreateElement("dimMod");
                 XmlElement xmlelem5 = xmlDoc.CreateElement("dimOff");
                 XmlElement xmlelem6 = xmlDoc.CreateElement("dimOff_H");
                 XmlElement xmlelem7 = xmlDoc.CreateElement("cloMod");
                 XmlElement xmlelem8 = xmlDoc.CreateElement("otpMod");

                 // A foreach with an explicit Form type casts each child of panel_home. The panel
                 // must therefore host only Form instances, or the loop throws
                 // InvalidCastException.
                 foreach (Form  f in panel_home.Controls)
                 {
                     // Only the home form supplies the general settings, and only its direct
                     // children are tested. A control nested inside a panel on that form would not
                     // be reached by this loop.
                     if (f is FormHome)
                     {
                         // Each control is run through every test below rather than an else-if
                         // chain. If two children shared one of these names, the later one in the
                         // collection would overwrite the earlier value.
                         foreach (Control d in f.Controls)
                         {
                             //<model></model> open cfg for IC model selection
                             if (d.Name == "drv_name")
                             {
                                 // The model value is taken from the Text of whatever control is
                                 // named drv_name, with no type check. InnerText escapes markup
                                 // characters such as < and & when the file is written.
                                 xmlelem2.InnerText = d.Text;
                             }
                             //<ioset></ioset> output current setpoint
                             if (d is NumericUpDown && d.Name == "Iout_set") // output current
                             {
                                 // InnerXml parses its string as markup, but a decimal's text
                                 // holds only digits, a sign and a separator, so the result
                                 // matches InnerText here. decimal.ToString() follows the current
                                 // culture, so 0.5 becomes "0,5" under a culture that uses a
                                 // comma.
                                 xmlelem3.InnerXml = ((NumericUpDown)d).Value.ToString();
                             }
                             // dim_volt_Lo fills dimOff and dim_volt_Hi fills dimOff_H. The dimMod
                             // element created between them is set by the radio-button block
                             // instead.
                             if (d is NumericUpDown && d.Name == "dim_volt_Lo") // dim min voltage 
                             {
                                 xmlelem5.InnerXml = ((NumericUpDown)d).Value.ToString();
                             }
                             if (d is NumericUpDown && d.Name == "dim_volt_Hi") // dim max voltage 
                             {
                                 xmlelem6.InnerXml = ((NumericUpDown)d).Value.ToString();
                             }
                             //<dimMod></dimMod> PWM 12 1-10V 9/10 Timer p1/m2/f3
                             if (d is RadioButton && ((RadioButton)d).Checked == true)
                             {

                                 if (d.Name == "rBt_Dim_1V9") // 1-10V dimming Mode 1-9V
                                 {
                                     xmlelem4.InnerText = "9";
                                 }
                                 if (d.Name == "rBt_Dim_1V10") // 1-10V dimming Mode 1-10V
                                 {
                                     xmlelem4.InnerText = "10";
                                 }
                                 if (d.Name == "rBt_Dim_PWM") // PWM dimming Mode
                                 {
                                     xmlelem4.InnerText = "12";
                                 }
                                 // The timer button sets no code itself. It searches panel_home
                                 // again for the timer form and takes the code from that form's
                                 // checked button. If that form is absent or none of its three
                                 // buttons is checked, this branch leaves dimMod unchanged.
                                 if (d.Name == "rBt_Dim_TMR") //Timmer Dimming Mode
                                 {
                                     foreach (Form g in panel_home.Controls)
                                     {
                                         if (g is FormTmrDim)
                                         {
                                             foreach (Control h in g.Controls)
                                             {
                                                 if (h is RadioButton && ((RadioButton)h).Checked == true)
                                                 {
                                                     // rBt_M_F maps to 11, rBt_M_P to 14 and rBt_M_M to
                                                     // 15. These are the three values the timer section
                                                     // tests later, and each one selects which panel on
                                                     // the timer form supplies the values.
                                                     if (h.Name == "rBt_M_F")
                                                         xmlelem4.InnerText = "11";
                                                     if (h.Name == "rBt_M_P")
                                                         xmlelem4.InnerText = "14";
                                                     if (h.Name == "rBt_M_M")
                                                         xmlelem4.InnerText = "15";
                                                 }

                                             }
                                         }
                                     }
                                 }

                             }
                             //<cloMod></cloMod> CLO1/CLO0
                             if (d is RadToggleSwitch && d.Name == "rTS_CLO")
                             {
                                 if (((RadToggleSwitch)d).Value == true)
                                 {
                                     xmlelem7.InnerXml = "1";

                                 }
                                 else
                                 {
                                     xmlelem7.InnerXml = "0";

                                 }

                             }
                             //<otpMod></otpMod>   OTP1/OTP0
                             if (d is RadToggleSwitch && d.Name == "rTS_OTP")
                             {
                                 if (((RadToggleSwitch)d).Value == true)
                                 {
                                     xmlelem8.InnerXml = "1";

                                 }
                                 else
                                 {
                                     xmlelem8.InnerXml = "0";

                                 }

                             }

                         }
                     }

                 }
                 // These appends fix the file layout: model, ioset, dimOff, dimOff_H, dimMod,
                 // otpMod, cloMod. otpMod comes before cloMod here, although the sections below
                 // write the CLO groups before the OTP group. Reordering these calls changes the
                 // element positions in the saved file.
                 xmlelem1.AppendChild(xmlelem2);
                 xmlelem1.AppendChild(xmlelem3);
                 xmlelem1.AppendChild(xmlelem5);
                 xmlelem1.AppendChild(xmlelem6);
                 xmlelem1.AppendChild(xmlelem4);
                 xmlelem1.AppendChild(xmlelem8);
                 // After this the general cfg is complete. The three sections below read only the
                 // text of xmlelem4, xmlelem7 and xmlelem8 to decide which groups follow.
                 xmlelem1.AppendChild(xmlelem7);


                 // timmer dimming setting
                 if (xmlelem4.InnerText == "11" || xmlelem4.InnerText == "14" || xmlelem4.InnerText == "15") //timmer dimming selecte
                 {
                     // Seven groups are prepared. Groups 1 to 6 each pair a tmrDimNum index with a
                     // tmrDimLev level and a tmrDimHrs value. Group 7 pairs tmrDimNum 7 with
                     // tmrDimPwr and tmrDimMid. The sixth tmrDimHrs is filled from a fade-time
                     // control, not from a sixth time control.
                     XmlElement xmlelem90 = xmlDoc.CreateElement("tmrDimNum");// 1 level
                     XmlElement xmlelem91 = xmlDoc.CreateElement("tmrDimNum");// 2 level
                     XmlElement xmlelem92 = xmlDoc.CreateElement("tmrDimNum");// 3 level
                     XmlElement xmlelem93 = xmlDoc.CreateElement("tmrDimNum");// 4 level
                     XmlElement xmlelem94 = xmlDoc.CreateElement("tmrDimNum");// 5 level
                     XmlElement xmlelem95 = xmlDoc.CreateElement("tmrDimNum");// 6 level
                     XmlElement xmlelem96 = xmlDoc.CreateElement("tmrDimHrs");// 6 level tim
                     XmlElement xmlelem97 = xmlDoc.CreateElement("tmrDimHrs");// 6 level tim
                     XmlElement xmlelem98 = xmlDoc.CreateElement("tmrDimHrs");// 6 level tim
                     XmlElement xmlelem99 = xmlDoc.CreateElement("tmrDimHrs");// 6 level tim
                     XmlElement xmlelem9A= xmlDoc.CreateElement("tmrDimHrs");// 6 level tim
                     XmlElement xmlelem9B = xmlDoc.CreateElement("tmrDimHrs");// 6 level tim
                     XmlElement xmlelem1A = xmlDoc.CreateElement("tmrDimLev");// 1 level
                     XmlElement xmlelem1B = xmlDoc.CreateElement("tmrDimLev");// 2 level
                     XmlElement xmlelem1C = xmlDoc.CreateElement("tmrDimLev");// 3 level
                     XmlElement xmlelem1D = xmlDoc.CreateElement("tmrDimLev");// 4 level
                     XmlElement xmlelem1E = xmlDoc.CreateElement("tmrDimLev");// 5 level
                     XmlElement xmlelem1F = xmlDoc.CreateElement("tmrDimLev");// 6 level
                     XmlElement xmlelem18 = xmlDoc.CreateElement("tmrDimNum");// 13 level
                     XmlElement xmlelem19 = xmlDoc.CreateElement("tmrDimPwr");// 13 level
                     XmlElement xmlelem1G = xmlDoc.CreateElement("tmrDimMid");// 13 level

                     // The index values are constants, 1 to 6 for the level groups and 7 for the
                     // extra group, and do not depend on any control.
                     xmlelem90.InnerText = "1";
                     xmlelem91.InnerText = "2";
                     xmlelem92.InnerText = "3";
                     xmlelem93.InnerText = "4";
                     xmlelem94.InnerText = "5";
                     xmlelem95.InnerText = "6";
                     xmlelem18.InnerText = "7";

                     // Only the direct children of the timer form are scanned. The one panel
                     // matching the selected code is opened, and its own children are matched by
                     // name.
                     foreach (Form f in panel_home.Controls)
                     {
                         if (f is FormTmrDim)
                         {
                             foreach (Control d in f.Controls)
                             {
                                 // dimMod does not change during this loop, so exactly one of the
                                 // three mode branches can apply. Values typed into the other two
                                 // panels are not exported.
                                 if (xmlelem4.InnerText == "11")
                                 {
                                     // Fixed mode (code 11) reads TmDim_Lev1 to Lev6, TmDim_Tim1
                                     // to Tim5 and Fadetime. Each matched control is cast to
                                     // NumericUpDown, so a control of another type with one of
                                     // these names throws InvalidCastException.
                                     if (d.Name == "pl_Tmr_F")  //Timmer Dimming Mode F-fixed mode
                                     {
                                         foreach (Control c in d.Controls)
                                         {
                                             // Names are compared exactly and case-sensitively. A
                                             // renamed control falls through the switch, and its
                                             // element is left empty in the file.
                                             switch (c.Name)
                                             {
                                                 case "TmDim_Lev1":
                                                     xmlelem1A.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev2":
                                                     xmlelem1B.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev3":
                                                     xmlelem1C.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev4":
                                                     xmlelem1D.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev5":
                                                     xmlelem1E.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev6":
                                                     xmlelem1F.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim1":
                                                     xmlelem96.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim2":
                                                     xmlelem97.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim3":
                                                     xmlelem98.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim4":
                                                     xmlelem99.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim5":
                                                     xmlelem9A.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;                                                
                                                case "Fadetime":
                                                     xmlelem9B.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;

                                             }
                                         }
                                         // Fixed mode has no power-on or midnight control, so
                                         // group 7 gets "0" for both. These assignments sit inside
                                         // the panel check and happen only when pl_Tmr_F is found;
                                         // otherwise both stay empty.
                                         xmlelem19.InnerText = "0";
                                         xmlelem1G.InnerText = "0";

                                     }
                                 }
                                 // Code 14 reads the _Pcnt controls into the same level and time
                                 // elements. PwrOnTime_Pcnt supplies tmrDimPwr.
                                 if (xmlelem4.InnerText == "14")
                                 {
                                     if (d.Name == "pl_Tmr_P")
                                     {
                                         foreach (Control c in d.Controls)
                                         {
                                             switch (c.Name)
                                             {
                                                 case "TmDim_Lev1_Pcnt":
                                                     xmlelem1A.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev2_Pcnt":
                                                     xmlelem1B.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev3_Pcnt":
                                                     xmlelem1C.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev4_Pcnt":
                                                     xmlelem1D.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev5_Pcnt":
                                                     xmlelem1E.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev6_Pcnt":
                                                     xmlelem1F.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim1_Pcnt":
                                                     xmlelem96.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim2_Pcnt":
                                                     xmlelem97.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim3_Pcnt":
                                                     xmlelem98.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim4_Pcnt":
                                                     xmlelem99.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim5_Pcnt":
                                                     xmlelem9A.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;

                                                 case "Fadetime_Pcnt":
                                                     xmlelem9B.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "PwrOnTime_Pcnt":
                                                     xmlelem19.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;

                                             }
                                         }
                                         // This mode has no midnight setting, so tmrDimMid is set
                                         // to "0" once the panel has been read.
                                         xmlelem1G.InnerText = "0";
                                     }
                                 }
                                 // Code 15 reads the _Mid controls and is the only mode that fills
                                 // both tmrDimPwr and tmrDimMid from controls.
                                 if (xmlelem4.InnerText == "15")
                                 {
                                     if (d.Name == "pl_Tmr_M")
                                     {

                                         foreach (Control c in d.Controls)
                                         {
                                             switch (c.Name)
                                             {
                                                 case "TmDim_Lev1_Mid":
                                                     xmlelem1A.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev2_Mid":
                                                     xmlelem1B.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev3_Mid":
                                                     xmlelem1C.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev4_Mid":
                                                     xmlelem1D.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev5_Mid":
                                                     xmlelem1E.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Lev6_Mid":
                                                     xmlelem1F.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim1_Mid":
                                                     xmlelem96.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim2_Mid":
                                                     xmlelem97.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim3_Mid":
                                                     xmlelem98.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim4_Mid":
                                                     xmlelem99.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "TmDim_Tim5_Mid":
                                                     xmlelem9A.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;

                                                 case "Fadetime_Mid":
                                                     xmlelem9B.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 case "PwrOnTime_Mid":
                                                     xmlelem19.InnerText = ((NumericUpDown)c).Value.ToString();
                                                     break;
                                                 // MidNight_Set is a ComboBox, and its SelectedIndex
                                                 // is written, not its text. Selecting the third item
                                                 // writes "2"; with nothing selected the index is -1
                                                 // and "-1" is written.
                                                 case "MidNight_Set":
                                                     xmlelem1G.InnerText = ((ComboBox)c).SelectedIndex.ToString();
                                                     break;
                                             }
                                         }

                                     }
                                 }
                             }
                         }
                     }

                     // Each group is a new cfg, attached to config before its three children.
                     // Group n holds index n, level n and time n; for example group 1 holds "1",
                     // the first level value and the first time value.
                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem90);
                     xmlelem1.AppendChild(xmlelem1A);
                     xmlelem1.AppendChild(xmlelem96);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem91);
                     xmlelem1.AppendChild(xmlelem1B);
                     xmlelem1.AppendChild(xmlelem97);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem92);
                     xmlelem1.AppendChild(xmlelem1C);
                     xmlelem1.AppendChild(xmlelem98);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem93);
                     xmlelem1.AppendChild(xmlelem1D);
                     xmlelem1.AppendChild(xmlelem99);


                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem94);
                     xmlelem1.AppendChild(xmlelem1E);
                     xmlelem1.AppendChild(xmlelem9A);

                     // Group 6 pairs the sixth level with the fade time read into xmlelem9B, not
                     // with a sixth time control.
                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem95);
                     xmlelem1.AppendChild(xmlelem1F);
                     xmlelem1.AppendChild(xmlelem9B);

                     // Group 7 carries the extra values. With code 11 both are "0"; with code 14
                     // only tmrDimMid is "0".
                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem18);
                     xmlelem1.AppendChild(xmlelem19);
                     xmlelem1.AppendChild(xmlelem1G);

                 }
                 // The CLO groups are written only when cloMod was set to "1". For this text-only
                 // element, InnerXml returns that same text.
                 if (xmlelem7.InnerXml == "1") //CLO
                 {
                     // Fourteen groups are prepared, each with a cloNum index from 1 to 14, a
                     // cloLev and a cloHrs. These locals reuse the timer block's names but are
                     // separate variables scoped to this block.
                     XmlElement xmlelem90 = xmlDoc.CreateElement("cloNum");// 1 level
                     XmlElement xmlelem91 = xmlDoc.CreateElement("cloNum");// 2 level
                     XmlElement xmlelem92 = xmlDoc.CreateElement("cloNum");// 3 level
                     XmlElement xmlelem93 = xmlDoc.CreateElement("cloNum");// 4 level
                     XmlElement xmlelem94 = xmlDoc.CreateElement("cloNum");// 5 level
                     XmlElement xmlelem95 = xmlDoc.CreateElement("cloNum");// 6 level
                     XmlElement xmlelem96 = xmlDoc.CreateElement("cloNum");// 7 level
                     XmlElement xmlelem97 = xmlDoc.CreateElement("cloNum");// 8 level
                     XmlElement xmlelem98 = xmlDoc.CreateElement("cloNum");// 9 level
                     XmlElement xmlelem99 = xmlDoc.CreateElement("cloNum");// 10 level
                     XmlElement xmlelem9A = xmlDoc.CreateElement("cloNum");// 11 level
                     XmlElement xmlelem9B = xmlDoc.CreateElement("cloNum");// 12 level
                     XmlElement xmlelem9D = xmlDoc.CreateElement("cloNum");// 13 level
                     XmlElement xmlelem9E = xmlDoc.CreateElement("cloNum");// 14 level
                     xmlelem90.InnerText = "1";
                     xmlelem91.InnerText = "2";
                     xmlelem92.InnerText = "3";
                     xmlelem93.InnerText = "4";
                     xmlelem94.InnerText = "5";
                     xmlelem95.InnerText = "6";
                     xmlelem96.InnerText = "7";
                     xmlelem97.InnerText = "8";
                     xmlelem98.InnerText = "9";
                     xmlelem99.InnerText = "10";
                     xmlelem9A.InnerText = "11";
                     xmlelem9B.InnerText = "12";
                     xmlelem9D.InnerText = "13";
                     xmlelem9E.InnerText = "14";
                     // The cloHrs for group 1 is xmlelem9F, and groups 2 to 14 use xmlelem1A
                     // through xmlelem1K, so variable-name order does not follow group order. The
                     // appends below pair each one with its group.
                     XmlElement xmlelem9F = xmlDoc.CreateElement("cloHrs");// 1 level tim
                     XmlElement xmlelem1A = xmlDoc.CreateElement("cloHrs");// 2 level 
                     XmlElement xmlelem1B = xmlDoc.CreateElement("cloHrs");// 3 level
                     XmlElement xmlelem1C = xmlDoc.CreateElement("cloHrs");// 4 level 
                     XmlElement xmlelem1D = xmlDoc.CreateElement("cloHrs");// 5 level 
                     XmlElement xmlelem1E = xmlDoc.CreateElement("cloHrs");// 6 level
                     XmlElement xmlelem1F = xmlDoc.CreateElement("cloHrs");// 7 level 
                     XmlElement xmlelem18 = xmlDoc.CreateElement("cloHrs");// 8 level 
                     XmlElement xmlelem19 = xmlDoc.CreateElement("cloHrs");// 9 level
                     XmlElement xmlelem1G = xmlDoc.CreateElement("cloHrs");// 10 level 
                     XmlElement xmlelem1H = xmlDoc.CreateElement("cloHrs");// 11 level 
                     XmlElement xmlelem1I = xmlDoc.CreateElement("cloHrs");// 12 level
                     XmlElement xmlelem1J = xmlDoc.CreateElement("cloHrs");// 13 level 
                     XmlElement xmlelem1K = xmlDoc.CreateElement("cloHrs");// 14 level 
                     XmlElement xmlelem1M = xmlDoc.CreateElement("cloLev");// 1 level
                     XmlElement xmlelem1N = xmlDoc.CreateElement("cloLev");// 2 level 
                     XmlElement xmlelem1O= xmlDoc.CreateElement("cloLev");// 3 level
                     XmlElement xmlelem1P = xmlDoc.CreateElement("cloLev");// 4 level 
                     XmlElement xmlelem1Q = xmlDoc.CreateElement("cloLev");// 5 level 
                     XmlElement xmlelem1R = xmlDoc.CreateElement("cloLev");// 6 level
                     XmlElement xmlelem1S = xmlDoc.CreateElement("cloLev");// 7 level 
                     XmlElement xmlelem1T = xmlDoc.CreateElement("cloLev");// 8 level 
                     XmlElement xmlelem1U = xmlDoc.CreateElement("cloLev");// 9 level
                     XmlElement xmlelem1V = xmlDoc.CreateElement("cloLev");// 10 level 
                     XmlElement xmlelem1W = xmlDoc.CreateElement("cloLev");// 11 level 
                     XmlElement xmlelem1X = xmlDoc.CreateElement("cloLev");// 12 level
                     XmlElement xmlelem1Y = xmlDoc.CreateElement("cloLev");// 13 level 
                     XmlElement xmlelem1Z = xmlDoc.CreateElement("cloLev");// 14 level 
                     // Only the pl_CLO_CFG panel on the CLO form is read. CLO_C01 to CLO_C14 fill
                     // the levels and CLO_T01 to CLO_T13 fill the times, each cast to
                     // NumericUpDown.
                     foreach (Form f in panel_home.Controls)
                     {
                         if (f is FormCLO)
                         {
                             foreach (Control d in f.Controls)
                             {
                                 if (d.Name == "pl_CLO_CFG")
                                 {
                                     foreach (Control c in d.Controls)
                                     {
                                         switch (c.Name)
                                         {
                                             case "CLO_C01":
                                                 xmlelem1M.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C02":
                                                 xmlelem1N.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C03":
                                                 xmlelem1O.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C04":
                                                 xmlelem1P.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C05":
                                                 xmlelem1Q.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C06":
                                                 xmlelem1R.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C07":
                                                 xmlelem1S.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C08":
                                                 xmlelem1T.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C09":
                                                 xmlelem1U.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C10":
                                                 xmlelem1V.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C11":
                                                 xmlelem1W.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C12":
                                                 xmlelem1X.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C13":
                                                 xmlelem1Y.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_C14":
                                                 xmlelem1Z.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T01":
                                                 xmlelem9F.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T02":
                                                 xmlelem1A.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T03":
                                                 xmlelem1B.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T04":
                                                 xmlelem1C.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T05":
                                                 xmlelem1D.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T06":
                                                 xmlelem1E.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T07":
                                                 xmlelem1F.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T08":
                                                 xmlelem18.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T09":
                                                 xmlelem19.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T10":
                                                 xmlelem1G.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T11":
                                                 xmlelem1H.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T12":
                                                 xmlelem1I.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                             case "CLO_T13":
                                                 xmlelem1J.InnerText = ((NumericUpDown)c).Value.ToString();
                                                 break;
                                         }

                                     }
                                 }
                             }
                         }
                     }
                     // The fourteenth cloHrs is not read from any control in the switch above; it
                     // is written as the constant "65".
                     xmlelem1K.InnerText = "65";

                     // Each group holds cloNum n, cloLev n and cloHrs n. For example, group 2 gets
                     // "2", the value of CLO_C02 and the value of CLO_T02 (xmlelem1A).
                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem90);
                     xmlelem1.AppendChild(xmlelem1M);
                     xmlelem1.AppendChild(xmlelem9F);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem91);
                     xmlelem1.AppendChild(xmlelem1N);
                     xmlelem1.AppendChild(xmlelem1A);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem92);
                     xmlelem1.AppendChild(xmlelem1O);
                     xmlelem1.AppendChild(xmlelem1B);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem93);
                     xmlelem1.AppendChild(xmlelem1P);
                     xmlelem1.AppendChild(xmlelem1C);


                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem94);
                     xmlelem1.AppendChild(xmlelem1Q);
                     xmlelem1.AppendChild(xmlelem1D);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem95);
                     xmlelem1.AppendChild(xmlelem1R);
                     xmlelem1.AppendChild(xmlelem1E);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem96);
                     xmlelem1.AppendChild(xmlelem1S);
                     xmlelem1.AppendChild(xmlelem1F);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem97);
                     xmlelem1.AppendChild(xmlelem1T);
                     xmlelem1.AppendChild(xmlelem18);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem98);
                     xmlelem1.AppendChild(xmlelem1U);
                     xmlelem1.AppendChild(xmlelem19);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem99);
                     xmlelem1.AppendChild(xmlelem1V);
                     xmlelem1.AppendChild(xmlelem1G);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem9A);
                     xmlelem1.AppendChild(xmlelem1W);
                     xmlelem1.AppendChild(xmlelem1H);


                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem9B);
                     xmlelem1.AppendChild(xmlelem1X);
                     xmlelem1.AppendChild(xmlelem1I);

                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem9D);
                     xmlelem1.AppendChild(xmlelem1Y);
                     xmlelem1.AppendChild(xmlelem1J);

                     // The last group pairs index "14" and CLO_C14's level with the constant
                     // cloHrs set above.
                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem9E);
                     xmlelem1.AppendChild(xmlelem1Z);
                     xmlelem1.AppendChild(xmlelem1K);

                 }
                  // One OTP cfg group is written when otpMod is "1" and none otherwise.
                  if ( xmlelem8.InnerXml == "1") //OTP TMP setting
                 {
                     // All six OTP elements go into a single cfg, unlike the timer and CLO
                     // sections, which use one group per step. An element whose trackbar is not
                     // found stays empty.
                     XmlElement xmlelem9 = xmlDoc.CreateElement("otpResL");// 2 level
                     XmlElement xmlelem10 = xmlDoc.CreateElement("otpResM");// 3 level
                     XmlElement xmlelem11 = xmlDoc.CreateElement("otpResH");// 4 level
                     XmlElement xmlelem12 = xmlDoc.CreateElement("otpResU");// 4 level
                     XmlElement xmlelem13 = xmlDoc.CreateElement("otpValL");// 2 level
                     XmlElement xmlelem14 = xmlDoc.CreateElement("otpValH");// 2 level
                     foreach (Form f in panel_home.Controls)
                     {
                         if (f is FormOTP)
                         {
                             foreach (Control d in f.Controls)
                             {
                                 // The radTrackBar_Tmp_H value is multiplied by 10 and written to
                                 // all three of otpResL, otpResM and otpResH. A value of 8, for
                                 // example, gives "80" in each.
                                 if (d.Name == "radTrackBar_Tmp_H")
                                 {
                                     xmlelem9.InnerText = (((Telerik.WinControls.UI.RadTrackBar)d).Value * 10).ToString();
                                     xmlelem10.InnerText = (((Telerik.WinControls.UI.RadTrackBar)d).Value * 10).ToString();
                                     xmlelem11.InnerText = (((Telerik.WinControls.UI.RadTrackBar)d).Value * 10).ToString();
                                 }
                                 // radTrackBar_Tmp_U is scaled by 10 as well but goes only to
                                 // otpResU.
                                 if (d.Name == "radTrackBar_Tmp_U")
                                 {
                                     xmlelem12.InnerText = (((Telerik.WinControls.UI.RadTrackBar)d).Value * 10).ToString();
                                 }
                                 // radTrackBar_Val_H is written without scaling to both otpValL
                                 // and otpValH.
                                 if (d.Name == "radTrackBar_Val_H")
                                 {
                                     xmlelem13.InnerText = ((Telerik.WinControls.UI.RadTrackBar)d).Value.ToString();
                                     xmlelem14.InnerText = ((Telerik.WinControls.UI.RadTrackBar)d).Value.ToString();
                                 }
                             }
                         }
                     }
                     // The group's order is otpResL, otpResM, otpResH, otpResU, otpValL, otpValH.
                     xmlelem1 = xmlDoc.CreateElement("cfg");
                     xmlelem0.AppendChild(xmlelem1);
                     xmlelem1.AppendChild(xmlelem9);
                     xmlelem1.AppendChild(xmlelem10);
                     xmlelem1.AppendChild(xmlelem11);
                     xmlelem1.AppendChild(xmlelem12);
                     xmlelem1.AppendChild(xmlelem13);
                     xmlelem1.AppendChild(xmlelem14);
                 } 

                 // Save writes to the path chosen at the start and replaces any existing file
                 // there. Exceptions from the write are not caught in this handler and propagate
                 // out of it.
                 xmlDoc.Save(saveFileDialog.FileName);
                }
            }
        }
    }
