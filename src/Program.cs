/*
 * Starts the Windows Forms application on an STA thread with visual styles on and runs MainForm
 * until it closes.
 */
using System;
using System.Windows.Forms;


namespace DalviVik
{
    static class Program
    {
        /// <summary>
        /// Uygulamanın ana girdi noktası.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
