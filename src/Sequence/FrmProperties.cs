/*
 * Edits one step. LoadData must be called before the form is shown: it keeps the step and copies
 * its name, query name and mode into the fields. It also adds a grid row for each input, then one
 * for each output. OK writes the fields back and rebuilds the step's input and output lists from
 * the grid, then sets bToSave. Cancel leaves the step as it was. Display parameters never appear
 * in the grid and are kept unchanged.
 */
using System;
using System.Data.Common;
using System.Windows.Forms;
using CSequence;

namespace Sequence {
    // Edits a step: its name, query name, mode, inputs and outputs; OK writes them to the step
    public class FrmProperties : Form {
        public DbConnection m_connection = null;
        public CStep m_oStep = null;
        /// <summary>
        /// Becomes true only after OK has written the changes into the step.
        /// </summary>
        public bool bToSave = false;
        public TextBox txtName = new TextBox();
        public TextBox txtQueryName = new TextBox();
        public ComboBox cboMode = new ComboBox();
        public DataGridView dgvParams = new DataGridView();

        public FrmProperties() {
            this.Text = "Properties";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(600, 420);
            int iTop = 10;
            foreach (Control oControl in new Control[] { txtName, txtQueryName, cboMode }) {
                // Each label's text is picked by which control it stands beside.
                this.Controls.Add(new Label() { Text = oControl == txtName ? "Name" : oControl == txtQueryName ? "Query name" : "Mode", Left = 10, Top = iTop + 3, Width = 90 });
                oControl.SetBounds(100, iTop, 490, 22);
                this.Controls.Add(oControl);
                iTop += 28;
            }
            // The box keeps the default drop-down style, so a mode outside this list can also be
            // typed.
            cboMode.Items.AddRange(new object[] { "None", "Debug", "Schema", "Add", "Change", "Delete" });
            dgvParams.SetBounds(10, iTop, 580, 300);
            dgvParams.Columns.Add("Kind", "Input/Output");
            dgvParams.Columns.Add("ParamName", "Name");
            dgvParams.Columns.Add("ParamValue", "Value");
            dgvParams.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Controls.Add(dgvParams);
            Button cmdOk = new Button() { Name = "cmdOk", Text = "OK", Left = 430, Top = 390, DialogResult = DialogResult.OK };
            Button cmdCancel = new Button() { Name = "cmdCancel", Text = "Cancel", Left = 515, Top = 390, DialogResult = DialogResult.Cancel };
            cmdOk.Click += new EventHandler(cmdOk_Click);
            this.Controls.Add(cmdOk);
            this.Controls.Add(cmdCancel);
            // No AcceptButton is set, so Enter does not press OK.
            this.CancelButton = cmdCancel;
        }

        public void LoadData(CStep oStep) {
            m_oStep = oStep;
            txtName.Text = oStep.sName;
            txtQueryName.Text = oStep.sQueryName;
            cboMode.Text = oStep.sMode;
            dgvParams.Rows.Clear();
            foreach (CInput oInput in oStep.lInputs) dgvParams.Rows.Add("Input", oInput.sName, oInput.sValue);
            foreach (COutput oOutput in oStep.lOutputs) dgvParams.Rows.Add("Output", oOutput.sName, oOutput.sValue);
        }

        private void cmdOk_Click(object sender, EventArgs e) {
            m_oStep.sName = txtName.Text;
            m_oStep.sQueryName = txtQueryName.Text;
            m_oStep.sMode = cboMode.Text;
            // All inputs and outputs are replaced, so each one gets a new ID and old IDs are not
            // kept.
            m_oStep.lInputs.Clear();
            m_oStep.lOutputs.Clear();
            // New IDs start at 5, or one past the highest display ID if that is higher; displays
            // "1" to "7" give 8, and inputs and outputs then share one counter in grid order.
            int iId = 5;
            foreach (CDisplay oDisplay in m_oStep.lDisplay) iId = Math.Max(iId, Convert.ToInt32(oDisplay.sID) + 1); // after the display ids
            foreach (DataGridViewRow oRow in dgvParams.Rows) {
                string sName = Convert.ToString(oRow.Cells[1].Value);
                // The grid's empty new-entry row and rows without a name are dropped; an empty
                // value is kept.
                if (oRow.IsNewRow || sName == "") continue;
                string sValue = Convert.ToString(oRow.Cells[2].Value);
                // A kind starting with "O" or "o" makes an output, and any other kind, even an
                // empty one, makes an input.
                if (Convert.ToString(oRow.Cells[0].Value).StartsWith("O", StringComparison.OrdinalIgnoreCase))
                    m_oStep.lOutputs.Add(new COutput(sName, sValue, (iId++).ToString(), m_oStep));
                else
                    m_oStep.lInputs.Add(new CInput(sName, sValue, (iId++).ToString(), m_oStep));
            }
            bToSave = true;
            this.Close();
        }
    }
}
