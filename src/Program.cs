/*
 * Starts the application on an STA thread with visual styles on and runs FrmMain's message loop
 * until that form closes.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication_AirSet
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
