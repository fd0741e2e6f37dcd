/*
 * Shows a step's request XML in the top box and its reply XML in the bottom box. One constructor
 * builds a file name from the settings: TempFolder, then RunNum, process id and step id joined by
 * "-". It then reads that name plus "-In.xml" and "-Out.xml"; with RunNum 3, process 12 and step 4
 * that is "3-12-4-In.xml". The other constructor takes the XML directly.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ini;

namespace Sequence {
    // Shows a step's request (In) and reply (Out) XML
    public class Results : Form {
        private string sIniFilePath = @"C:\Zalvetra\Sequence\Sequence.ini";
        public TextBox txtIn = new TextBox();
        public TextBox txtOut = new TextBox();

        // The step's last In and Out XML, from the files that Run Step writes
        public Results(string sStepId, string sProcessId) {
            IniFile oIni = new IniFile(sIniFilePath);
            string sFile = oIni.IniReadValue("Settings", "TempFolder", "C:\\Zalvetra\\Sequence\\Temp\\") + oIni.IniReadValue("Settings", "RunNum", "0") + "-" + sProcessId + "-" + sStepId;
            Init("Results of step " + sStepId, ReadFile(sFile + "-In.xml"), ReadFile(sFile + "-Out.xml"));
        }

        public Results(string sTitle, string sInXml, string sOutXml) {
            Init(sTitle, sInXml, sOutXml);
        }

        private static string ReadFile(string sFile) {
            try {
                return File.ReadAllText(sFile);
            } catch (IOException ex) {
                // A missing file or folder is an IOException, so its message is shown in the box
                // instead of the XML.
                return ex.Message;
            }
        }

        private void Init(string sTitle, string sInXml, string sOutXml) {
            // An empty title gives "XML".
            this.Text = sTitle == "" ? "XML" : sTitle;
            this.Size = new System.Drawing.Size(800, 600);
            this.StartPosition = FormStartPosition.CenterParent;
            SplitContainer oSplit = new SplitContainer() { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            foreach (TextBox oTextBox in new TextBox[] { txtIn, txtOut }) {
                oTextBox.Multiline = true;
                oTextBox.ScrollBars = ScrollBars.Both;
                oTextBox.WordWrap = false;
                oTextBox.Dock = DockStyle.Fill;
            }
            txtIn.Text = sInXml;
            txtOut.Text = sOutXml;
            oSplit.Panel1.Controls.Add(txtIn);
            oSplit.Panel2.Controls.Add(txtOut);
            this.Controls.Add(oSplit);
        }
    }
}
