/*
 * Lists the sequence's step names and moves the selected one up or down one place. OK rebuilds the
 * shared sequence's step list in the listed order and renumbers the step ids from 1. It then sets
 * bToSave. Cancel changes nothing, because only the list box is touched until OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CSequence;

namespace Sequence {
    // Puts the steps in another order; OK renumbers them 1..n in that order
    public class FrmReorder : Form {
        public bool bToSave = false;
        public ListBox lstSteps = new ListBox();
        private FileSequence m_oFileSequence;

        public FrmReorder(ref FileSequence oFileSequence) {
            m_oFileSequence = oFileSequence;
            this.Text = "Reorder";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(400, 330);
            lstSteps.SetBounds(10, 10, 290, 310);
            foreach (CStep oStep in oFileSequence.oSteps) lstSteps.Items.Add(oStep.sName);
            this.Controls.Add(lstSteps);
            AddButton("cmdUp", "Up", 10, cmdUp_Click);
            AddButton("cmdDown", "Down", 40, cmdDown_Click);
            // OK and Cancel close the dialog through their DialogResult.
            AddButton("cmdOk", "OK", 260, cmdOk_Click).DialogResult = DialogResult.OK;
            AddButton("cmdCancel", "Cancel", 290, null).DialogResult = DialogResult.Cancel;
        }

        private Button AddButton(string sName, string sText, int iTop, EventHandler oClick) {
            Button oButton = new Button() { Name = sName, Text = sText, Left = 310, Top = iTop, Width = 80 };
            if (oClick != null) oButton.Click += oClick;
            this.Controls.Add(oButton);
            return oButton;
        }

        private void Move(int iBy) {
            int iIndex = lstSteps.SelectedIndex;
            // Nothing moves with no selection, or past either end; Up on the first item does
            // nothing.
            if (iIndex < 0 || iIndex + iBy < 0 || iIndex + iBy >= lstSteps.Items.Count) return;
            object oItem = lstSteps.Items[iIndex];
            lstSteps.Items.RemoveAt(iIndex);
            lstSteps.Items.Insert(iIndex + iBy, oItem);
            lstSteps.SelectedIndex = iIndex + iBy;
        }

        private void cmdUp_Click(object sender, EventArgs e) {
            Move(-1);
        }

        private void cmdDown_Click(object sender, EventArgs e) {
            Move(1);
        }

        private void cmdOk_Click(object sender, EventArgs e) {
            List<CStep> oSteps = new List<CStep>();
            // Steps are matched back by name; skipping those already taken lets steps that share a
            // name each be picked once, in their old relative order.
            foreach (object oItem in lstSteps.Items) oSteps.Add(m_oFileSequence.oSteps.Find(s => s.sName == oItem.ToString() && !oSteps.Contains(s)));
            // Ids become "1", "2" and so on in list order; steps listed B, A, C get B=1, A=2, C=3.
            for (int i = 0; i < oSteps.Count; i++) oSteps[i].sId = (i + 1).ToString();
            m_oFileSequence.oSteps.Clear();
            m_oFileSequence.oSteps.AddRange(oSteps);
            bToSave = true;
            this.Close();
        }
    }
}
