/*
 * Hosts the sequence child windows as the application's main window. The constructor reads the
 * connection string from the settings file and derives the database type from it. It then opens an
 * ODBC connection, and on failure shows the error and leaves the connection null. If a Wiki path
 * is set, it connects source control, and on failure warns and drops it. Each child window made by
 * NewSequence gets the connection string. Command-line arguments are handled once the window is
 * first shown.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Windows.Forms;
using CSequence;
using Ini;

namespace Sequence {
    public class MDISequence : Form {
        private string sIniFilePath = @"C:\Zalvetra\Sequence\Sequence.ini";
        /// <summary>
        /// Null when opening failed, so GetConnection can return null.
        /// </summary>
        private DbConnection m_connection = null;
        /// <summary>
        /// Set even when the connection fails: PostgreSQL if the string contains "postgres" in any
        /// case, otherwise Oracle.
        /// </summary>
        private string m_sConnectionType = "";
        private CWikiSourceControl m_oWiki = null;
        private string[] m_arrArgs;

        public MDISequence(string[] arrArgs) {
            // Null arguments become an empty array so the Shown handler can test Length.
            m_arrArgs = arrArgs ?? new string[0];
            this.Text = "Sequence";
            this.IsMdiContainer = true;
            this.Size = new System.Drawing.Size(1024, 768);
            this.Icon = Sequence.Properties.Resources.Sequence;
            MenuStrip oMenu = new MenuStrip();
            ToolStripMenuItem oFile = new ToolStripMenuItem("&File");
            oFile.DropDownItems.Add(new ToolStripMenuItem("&New", null, newToolStripMenuItem_Click) { Name = "newToolStripMenuItem" });
            oFile.DropDownItems.Add(new ToolStripMenuItem("&Open", Sequence.Properties.Resources.Open, openToolStripMenuItem_Click) { Name = "openToolStripMenuItem" });
            oMenu.Items.Add(oFile);
            this.MainMenuStrip = oMenu;
            this.Controls.Add(oMenu);

            IniFile oIni = new IniFile(sIniFilePath);
            string sConnectionString = oIni.IniReadValue("Settings", "ConnectionString");
            m_sConnectionType = CSqlString.GetConnectionType(sConnectionString);
            try {
                m_connection = new OdbcConnection(sConnectionString);
                m_connection.Open();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message + " (" + sConnectionString + ")", "Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (oIni.IniReadValue("Wiki", "Path") != "") {
                m_oWiki = new CWikiSourceControl();
                // The library name defaults to "Sequence" when not set.
                if (!m_oWiki.Connect(oIni.IniReadValue("Wiki", "Path"), oIni.IniReadValue("Wiki", "User"), oIni.IniReadValue("Wiki", "Password"), oIni.IniReadValue("Wiki", "Library", "Sequence"))) {
                    MessageBox.Show(m_oWiki.sLastError, "Source control", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_oWiki = null;
                }
            }
            this.Shown += new EventHandler(MDISequence_Shown);
        }

        public DbConnection GetConnection() {
            return m_connection;
        }

        public string GetConnectionType() {
            return m_sConnectionType;
        }

        public CWikiSourceControl GetWiki() {
            return m_oWiki;
        }

        public void OpenProcess(string sId) {
            // The id is set after the child window has been shown.
            NewSequence().sId = sId;
        }

        private FrmSequence2 NewSequence() {
            FrmSequence2 oFrmSequence = new FrmSequence2();
            oFrmSequence.MdiParent = this;
            oFrmSequence.Show();
            // An empty string is passed when there is no connection.
            oFrmSequence.SourceControl(m_connection == null ? "" : m_connection.ConnectionString);
            return oFrmSequence;
        }

        // Sequence.exe <process name> [Input=Value ...]
        private void MDISequence_Shown(object sender, EventArgs e) {
            // Shown fires after the main window first appears, so a child opened here shows inside
            // it.
            if (m_arrArgs.Length > 0) {
                FrmSequence2 oFrmSequence = NewSequence();
                oFrmSequence.OpenByName(m_arrArgs[0]);
                for (int i = 1; i < m_arrArgs.Length; i++) oFrmSequence.SetParam(m_arrArgs[i]);
                // "Sequence.exe Proc A=1" opens the process and runs it, while "Sequence.exe Proc"
                // only opens it.
                if (m_arrArgs.Length > 1) oFrmSequence.RunSequence();
            }
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e) {
            NewSequence();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e) {
            FrmGetValues oFrmGetValues = new FrmGetValues(new List<string> { "Process name" });
            oFrmGetValues.ShowDialog(this);
            if (oFrmGetValues.arrResults != null) {
                // The only result is "Process name", a tab, then the value, so splitting on the
                // tab gives the typed name.
                NewSequence().OpenByName(oFrmGetValues.arrResults[0].Split('\t')[1]);
            }
        }
    }
}
