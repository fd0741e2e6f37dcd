/*
 * Sets up visual styles, keeps the main window in the static field mf, and runs the message loop
 * until that window closes.
 */
using System;
using System.Windows.Forms;

namespace Sequence {
    public static class Program {
        public static MDISequence mf;

        [STAThread]
        public static void Main(string[] args) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            mf = new MDISequence(args);
            Application.Run(mf);
        }
    }
}
