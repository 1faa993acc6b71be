using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsApplication_AirSet;
using Xunit;

namespace DriverProgrammer.Tests
{
    /// <summary>
    /// Drives FrmMain as a user would: starts it beside a Config.xml, presses its buttons, answers
    /// its dialogs and pumps its message loop while the form's own timers run a job.
    /// </summary>
    static class Ui
    {
        public static readonly string ConfigFile = AppDomain.CurrentDomain.BaseDirectory + "Config.xml";

        /// <summary>Starts the program's main window; mode "cable" or "nfc", or no Config.xml.</summary>
        public static FrmMain Start(string mode = null, string lang = "ENG")
        {
            if (mode == null)
                File.Delete(ConfigFile);
            else
                File.WriteAllText(ConfigFile, "<config><cfg><lang>" + lang + "</lang><mode>" + mode + "</mode></cfg></config>");
            FrmMain main = new FrmMain();
            main.Show();
            return main;
        }

        static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "../../../../.."));

        /// <summary>
        /// Starts the NFC programmer Gen.V2 stand-in behind /dev/ttyUSB0, with a factory tag; it
        /// keeps its stored profile in profileFile.
        /// </summary>
        public static Process StartProgrammerV2(string profileFile)
        {
            File.Delete("/dev/ttyUSB0");
            Process programmer = Process.Start("bash", Repo + "/stubs/NfcProgrammerV2/run.sh " + profileFile);
            WaitFor(() => File.Exists("/dev/ttyUSB0"), "/dev/ttyUSB0");
            return programmer;
        }

        public static void Stop(Process programmer)
        {
            Process.Start("kill", programmer.Id.ToString()).WaitForExit();
            programmer.WaitForExit();
        }

        public static void Close(FrmMain main)
        {
            main.Close();
            main.Dispose();
            File.Delete(ConfigFile);
        }

        /// <summary>Pumps messages until the condition holds; fails after the timeout.</summary>
        public static void WaitFor(Func<bool> condition, string what, int timeoutMs = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public static void Pump(int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static string Status(FrmMain main)
        {
            return Get<Label>(main, "label_STATUS").Text;
        }

        public static void WaitStatus(FrmMain main, string status, int timeoutMs = 20000)
        {
            WaitFor(() => Status(main) == status, "status \"" + status + "\" (shows \"" + Status(main) + "\")", timeoutMs);
        }

        public static ToolStripButton Button(FrmMain main, string name)
        {
            return Get<ToolStripButton>(main, name);
        }

        public static void Press(FrmMain main, string name)
        {
            Button(main, name).PerformClick();
        }

        /// <summary>An NFC READ: waits for its first pass, then STOP and the buttons back.</summary>
        public static void ReadAndStop(FrmMain main)
        {
            Press(main, "tBtn_Read");
            WaitStatus(main, "Read LED driver parameters OK");
            Press(main, "tBtn_Stop");
            WaitFor(() => Button(main, "tBtn_Read").Enabled, "the buttons back");
        }

        /// <summary>A control of a sub-form of main, by name, however deep it sits.</summary>
        public static T Find<T>(FrmMain main, string form, string name) where T : Control
        {
            return (T)Get<Form>(main, form).Controls.Find(name, true).Single();
        }

        public static void SetNum(FrmMain main, string form, string name, decimal value)
        {
            Find<NumericUpDown>(main, form, name).Value = value;
        }

        public static decimal Num(FrmMain main, string form, string name)
        {
            return Find<NumericUpDown>(main, form, name).Value;
        }

        /// <summary>
        /// Runs action, which opens a modal dialog; answer gets that dialog once it shows.
        /// </summary>
        public static void WithDialog(Action action, Action<Form> answer)
        {
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            bool answered = false;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => !before.Contains(f) && f.Visible && f.Modal);
                if (dialog == null || answered) return;
                answered = true;
                timer.Stop();
                answer(dialog);
            };
            timer.Start();
            action();
            timer.Stop();
            Assert.True(answered, "no dialog was shown");
        }

        /// <summary>Answers a file dialog with a path, as a user typing it and pressing OK.</summary>
        public static void FileDialog(Action action, string path)
        {
            WithDialog(action, dialog =>
            {
                Control name = AllControls(dialog).Last(c => c.GetType() == typeof(ComboBox));
                name.Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            });
        }

        static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c)) yield return d;
            }
        }
    }
}
