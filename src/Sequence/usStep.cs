/*
 * Draws a step as a box. A grey title bar, light steel blue when focused, holds an icon for the
 * type and "name (type)". Below it comes one row per input and then one per output. SetLocation
 * places and sizes the box from the step's X, Y, Width and Height display values, with defaults.
 * GetInputOffset and GetOutputOffset give the vertical middle of a named row. They use the same
 * height constants as the drawing, so the two must change together. A click clears the focus flag
 * on sibling boxes and sets it on this one. ShowType switches the rows between stored and
 * calculated values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CSequence;

namespace Sequence {
    // A step's box on the sequence panel: its name and type, then a row for each input and output
    public class usStep : UserControl {
        public enum eShowType { Names, Values };
        private const int iTitleHeight = 22;
        private const int iRowHeight = 15;
        private CStep m_oStep;
        private Font m_oTitleFont;
        private eShowType m_eShowType = eShowType.Names;
        /// <summary>
        /// MouseDown keeps this true for at most one sibling at a time.
        /// </summary>
        public bool bHasFocus = false;

        public usStep(CStep oStep, ContextMenuStrip oContextMenuStrip) {
            this.DoubleBuffered = true;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.BackColor = Color.White;
            this.Font = new Font(FontFamily.GenericSansSerif, 8);
            m_oTitleFont = new Font(Font, FontStyle.Bold);
            this.MouseDown += new MouseEventHandler(usStep_MouseDown);
            Display(oStep, oContextMenuStrip);
        }

        public eShowType ShowType {
            get { return m_eShowType; }
            set {
                m_eShowType = value;
                Invalidate();
                // Update repaints at once instead of waiting for the next paint.
                Update();
            }
        }

        public void Display(CStep oStep, ContextMenuStrip oContextMenuStrip) {
            m_oStep = oStep;
            this.Text = oStep.sName;
            this.ContextMenuStrip = oContextMenuStrip;
            Invalidate();
        }

        public void SetLocation() {
            // Values are read as doubles and truncated, so "15.7" places the box at 15.
            this.Left = (int)Convert.ToDouble(m_oStep.GetDisplayValue("X", "15"));
            this.Top = (int)Convert.ToDouble(m_oStep.GetDisplayValue("Y", "15"));
            this.Width = (int)Convert.ToDouble(m_oStep.GetDisplayValue("Width", "200"));
            this.Height = (int)Convert.ToDouble(m_oStep.GetDisplayValue("Height", "110"));
        }

        public void UpdateId(string sId) {
            this.Name = "usStep" + sId;
            // Tag carries the step id.
            this.Tag = sId;
        }

        public int GetInputOffset(string sName) {
            return RowOffset(m_oStep.lInputs.FindIndex(element => element.sName == sName));
        }

        public int GetOutputOffset(string sName) {
            int iIndex = m_oStep.lOutputs.FindIndex(element => element.sName == sName);
            // Outputs are drawn after all inputs; with 2 inputs, output index 1 is row 3, giving
            // 22 + 45 + 7 = 74.
            return RowOffset(iIndex < 0 ? -1 : m_oStep.lInputs.Count + iIndex);
        }

        // The middle of the row; the title's for a name that is not there
        private int RowOffset(int iRow) {
            // Row 0 gives 22 + 0 + 7 = 29 (15 / 2 is 7 in integer division), and a missing name
            // gives 11.
            return iRow < 0 ? iTitleHeight / 2 : iTitleHeight + iRow * iRowHeight + iRowHeight / 2;
        }

        private void usStep_MouseDown(object sender, MouseEventArgs e) {
            if (Parent != null) {
                foreach (Control oControl in Parent.Controls) {
                    if (oControl is usStep && ((usStep)oControl).bHasFocus) {
                        ((usStep)oControl).bHasFocus = false;
                        oControl.Invalidate();
                    }
                }
            }
            bHasFocus = true;
            Focus();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Image oImage = TypeImage();
            g.FillRectangle(bHasFocus ? Brushes.LightSteelBlue : Brushes.Gainsboro, 0, 0, Width, iTitleHeight);
            int iX = 3;
            if (oImage != null) {
                g.DrawImage(oImage, 3, 3, 16, 16);
                // The image is disposed right after drawing; TypeImage is called again on every
                // paint.
                oImage.Dispose();
                iX = 22;
            }
            g.DrawString(m_oStep.sName + " (" + m_oStep.sType + ")", m_oTitleFont, Brushes.Black, iX, 4);
            int iRow = 0;
            foreach (CInput oInput in m_oStep.lInputs)
                DrawRow(g, iRow++, "> " + oInput.sName, m_eShowType == eShowType.Names ? oInput.sValue : oInput.sCalValue);
            foreach (COutput oOutput in m_oStep.lOutputs)
                DrawRow(g, iRow++, "< " + oOutput.sName, m_eShowType == eShowType.Names ? oOutput.sValue : oOutput.sCalValue);
        }

        private void DrawRow(Graphics g, int iRow, string sName, string sValue) {
            g.DrawString(sName + " = " + sValue, Font, Brushes.Black, 3, iTitleHeight + iRow * iRowHeight);
        }

        private Image TypeImage() {
            switch (m_oStep.sType) {
                case "QueryDef":
                case "QueryDefUpdate":
                case "UpdateQueryDef":
                case "ChildUpdateQueryDef":
                case "QueryDefProcess":
                    return Sequence.Properties.Resources.QueryDef;
                case "AlisWebService":
                case "UpdateAlisWebService":
                    return Sequence.Properties.Resources.AlisWebService;
                case "IF":
                case "ELSE":
                case "END IF":
                    return Sequence.Properties.Resources.IF;
                case "Constants":
                    return Sequence.Properties.Resources.Constant;
            }
            // Other types get no icon, and their title text starts at x 3 instead of 22.
            return null;
        }
    }
}
