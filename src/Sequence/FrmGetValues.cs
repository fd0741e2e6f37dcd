/*
 * Builds a dialog with one label and one text box for each name, stacked 28 pixels apart, and
 * sizes the window to fit them. OK fills arrResults in the order of the names, each entry as the
 * name, a tab and the typed value. Cancel or closing the window leaves arrResults null, which is
 * how the caller tells the two apart.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sequence {
    // Asks a value for each name; OK gives arrResults as "name\tvalue", Cancel leaves it null
    public class FrmGetValues : Form {
        /// <summary>
        /// Stays null unless OK is clicked.
        /// </summary>
        public List<string> arrResults = null;
        private List<string> m_arrNames;
        private List<TextBox> m_arrValues = new List<TextBox>();

        public FrmGetValues(List<string> arrNames) {
            m_arrNames = arrNames;
            this.Text = "Values";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            // For three names iTop ends at 94, so the buttons sit at 99 and the client area is 134
            // high.
            int iTop = 10;
            foreach (string sName in arrNames) {
                this.Controls.Add(new Label() { Text = sName, Left = 10, Top = iTop + 3, Width = 200 });
                TextBox oTextBox = new TextBox() { Name = "txtValue" + m_arrValues.Count, Left = 215, Top = iTop, Width = 250 };
                m_arrValues.Add(oTextBox);
                this.Controls.Add(oTextBox);
                iTop += 28;
            }
            Button cmdOk = new Button() { Name = "cmdOk", Text = "OK", Left = 300, Top = iTop + 5, DialogResult = DialogResult.OK };
            Button cmdCancel = new Button() { Name = "cmdCancel", Text = "Cancel", Left = 385, Top = iTop + 5, DialogResult = DialogResult.Cancel };
            cmdOk.Click += new EventHandler(cmdOk_Click);
            this.Controls.Add(cmdOk);
            this.Controls.Add(cmdCancel);
            this.AcceptButton = cmdOk;
            this.CancelButton = cmdCancel;
            this.ClientSize = new System.Drawing.Size(480, iTop + 40);
        }

        private void cmdOk_Click(object sender, EventArgs e) {
            arrResults = new List<string>();
            // m_arrValues lines up with m_arrNames index for index, because the constructor's loop
            // builds one text box per name in order.
            for (int i = 0; i < m_arrNames.Count; i++) arrResults.Add(m_arrNames[i] + "\t" + m_arrValues[i].Text);
            this.Close();
        }
    }
}
