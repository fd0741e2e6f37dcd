/*
 * Edits and runs one stored process inside an MDI child form. A process is a sequence of steps
 * kept in the process tables and shown as draggable controls on a large scrolling panel, with
 * lines joining step inputs to the step outputs they name. Setting sId loads the process row, its
 * steps and their params into the shared oFileSequence model, builds one control per step, and
 * then adds the connection lines. Editing actions such as moving, resizing, properties, new, paste
 * and delete change that model or the database, and most end in RefreshScreen, which reloads by
 * assigning sId again. RunSequence executes steps in id order, and the source-control actions
 * compare the script from GetSaveCommand with the wiki master text. The database connection and
 * the wiki come from the MdiParent, which must be an MDISequence before any load or save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CSequence;
using System.Drawing;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using Microsoft.VisualBasic.PowerPacks;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Ini;

namespace Sequence {
    public partial class FrmSequence2 : Form {

        #region Variables
        /// <summary>
        /// Backing field for sFilename. In the code shown it is only read when the form loads, to
        /// build the window caption.
        /// </summary>
        private string m_sPath;
        /// <summary>
        /// Backing field for sId: the process ID as text. It is spliced unquoted into many SQL
        /// statements, so it is expected to hold a plain number.
        /// </summary>
        private string m_sId;
        /// <summary>
        /// The in-memory model of the open process. It holds the step list, the dirty flag and the
        /// run state (current step, IF/ELSE flag, FOR count, last error). The sId setter only adds
        /// steps whose id is not already in the list, so a full reload needs oSteps cleared first.
        /// </summary>
        private FileSequence oFileSequence = new FileSequence();
        /// <summary>
        /// Set by SourceControl. While it is false, UpdateIcon does nothing, so the icon and the
        /// check-in/check-out items keep their previous state.
        /// </summary>
        private bool bSCConnected = false;
        public enum eSourceControlState { CheckedIn, CheckedOutByMe, CheckedOutNotByMe, Unknown };
        /// <summary>
        /// Written only by UpdateIcon. checkOutToolStripMenuItem_Click branches on it, and while it
        /// is Unknown a check-out request does nothing.
        /// </summary>
        private eSourceControlState eSCState = eSourceControlState.Unknown;
        /// <summary>
        /// Location of the settings file. The constructor reads it, and
        /// historyToolStripMenuItem_Click opens it again.
        /// </summary>
        private string sIniFilePath = @"C:\Zalvetra\Sequence\Sequence.ini";
        /// <summary>
        /// Cursor position inside the pressed control when the left button went down. The drag
        /// handler subtracts it so the control keeps the same grab offset under the pointer.
        /// </summary>
        private Point MouseDownLocation;
        private long iRunNum = 0;
        /// <summary>
        /// The control a step context menu was last opened over. The sId setter sets it to panel1,
        /// and contextMenuStrip1_Opening updates it.
        /// </summary>
        private Control m_oConContextMenuStripSourceControl = null;

        /// <summary>
        /// Settings source for the wiki user, temp, log and backup folders, and the run number used
        /// in file names.
        /// </summary>
        public IniFile oIni = null;
        #endregion;
        

        #region Constructor
        /// <summary>
        /// Builds the controls and opens the settings file but loads no process. A caller must call
        /// SourceControl, if wanted, and then set sId or call OpenByName.
        /// </summary>
        public FrmSequence2() {
            InitializeComponent();
            oIni = new IniFile(sIniFilePath);
            
        }
        #endregion

        #region Source control
        /// <summary>
        /// Turns the Source Control submenu on only when the MDI parent returns a wiki object. The
        /// flag it sets gates UpdateIcon, so call this before assigning sId if the icon should
        /// reflect check-out status.
        /// </summary>
        public void SourceControl(string sCon) {
            if (GetWiki() != null) {
                bSCConnected = true;
                sourceControlToolStripMenuItem.Enabled = true;
            } else {
                bSCConnected = false;
                sourceControlToolStripMenuItem.Enabled = false;
            }
        }
        #endregion;

        #region Public Functions

        /// <summary>
        /// Finds a process ID by name and assigns it to sId, which triggers the full load. If no
        /// row matches or the query fails, sId is left unchanged and the error text goes to the
        /// message box. When several processes share the name, the first row read wins.
        /// </summary>
        public void OpenByName(string sName) {
            WriteMessage("Opening " + sName, "OpenByName");
            string sId = "";
            string sSql = @"
select * 
from t_api_qd_process 
where 
  t_api_qd_process.name='$Name$'
";
            // Single quotes are doubled so the name stays inside the SQL literal; a name A'B
            // becomes 'A''B'.
            sSql = sSql.Replace("$Name$", (sName ?? "").Replace("'", "''"));
            sSql = CSqlString.TestType(sSql, this.GetConnectionType());
            try {
                DbCommand oDbCommand = GetConnection().CreateCommand();
                oDbCommand.CommandText = sSql;
                oDbCommand.CommandType = CommandType.Text;
                DbDataReader oDataReader = oDbCommand.ExecuteReader();
                if (oDataReader.Read()) {
                    sId = oDataReader["ID"].ToString();
                };
                oDataReader.Close();
                oDataReader.Dispose();
                oDbCommand.Dispose();
            } catch (Exception ex) {
                WriteMessage(ex.ToString(), "OpenByName");
            }
            // Assigning only on success avoids clearing the current id and reloading when the
            // lookup finds nothing.
            if (sId != "") this.sId = sId;
        }

        /// <summary>
        /// Prepends the message so the newest entry is always at the top of rtbErrors. Refresh
        /// repaints at once, so messages appear even during long synchronous work such as a run.
        /// </summary>
        private void WriteMessage(string sMess, string sIn) {
            rtbErrors.Text = sMess + "\r\n" + rtbErrors.Text;
            rtbErrors.Refresh();
        }

        /// <summary>
        /// Expects text of the form name=value. Every input in every step whose name matches and
        /// whose stored value is exactly "?" gets the value, so RunSequence will no longer prompt
        /// for it. Text with no '=' or with more than one, such as a=b=c, splits into a count other
        /// than 2 and is ignored.
        /// </summary>
        public void SetParam(string sParm) {
            WriteMessage("Set Param - " + sParm, "SetParam");
            string[] arrParam = sParm.Split('=');
            if (arrParam.Length == 2) {
                foreach (CStep oStep in oFileSequence.oSteps) {
                    foreach (CInput oInput in oStep.lInputs) {
                        if (oInput.sName == arrParam[0] && oInput.sValue == "?") {
                            oInput.sValue = arrParam[1];
                        }
                    }
                }
            }
        }

        #endregion

        #region Properties
        public string sId {
            get {
                return m_sId;
            }
            // Assigning a non-empty id shows it, refreshes the source-control icon and loads the
            // process, its steps and their controls and lines. An empty string skips all loading.
            // Steps already in oFileSequence with the same id are kept as they are, not reread.
            set {
                m_sId = value;
                tstbId.Text = m_sId;
                if (m_sId.Length > 0) {
                    UpdateIcon();
                    m_oConContextMenuStripSourceControl = panel1;
                    if(oFileSequence == null) oFileSequence = new FileSequence();

                    // The left outer join returns one row even for a process with no steps. That
                    // row carries the name and an empty step ID, so it only sets tstbName.
                    string sSql = "select t_api_qd_process.name as process, t_api_qd_process_step.ID,t_api_qd_process_step.PROCESS_ID,";
                    sSql += "  t_api_qd_process_step.NAME,t_api_qd_process_step.QUERY_NAME,t_api_qd_process_step.STEP_MODE, ";
                    sSql += "  t_api_qd_process_step.TYPE as sType ";
                    sSql += "from t_api_qd_process ";
                    sSql += "  left outer join t_api_qd_process_step on  t_api_qd_process.id =  t_api_qd_process_step.process_id ";
                    sSql += "where t_api_qd_process.id = " + m_sId + " ";
                    sSql += "order by t_api_qd_process_step.ID";
                    sSql = CSqlString.TestType(sSql, this.GetConnectionType());

                    try {
                        DbCommand oDbCommand = GetConnection().CreateCommand();
                        oDbCommand.CommandText = sSql;
                        oDbCommand.CommandType = CommandType.Text;
                        DbDataReader oDataReader = oDbCommand.ExecuteReader();
                        while (oDataReader.Read()) {
                            tstbName.Text = oDataReader["PROCESS"].ToString();
                            if (oDataReader["ID"].ToString().Length > 0) {
                                // Existing steps are skipped by id. This is why RefreshScreen
                                // callers clear oSteps and panel1 first when they need fresh data
                                // from the database.
                                CStep oStep1 = oFileSequence.oSteps.Find(element => element.sId == oDataReader["ID"].ToString());
                                if (oStep1 == null) {
                                    // The step is built from the row, and then its params are
                                    // added before AddControl runs, because AddControl reads the
                                    // X, Y, Width and Height display values those params supply.
                                    CStep oStep2 = new CStep(oDataReader, GetConnection(), oFileSequence);
                                    AddParams(oStep2);
                                    oFileSequence.oSteps.Add(oStep2);
                                    AddControl(oStep2);
                                }
                            }
                        }
                        oDataReader.Close();
                        oDataReader.Dispose();
                        oDbCommand.Dispose();
                        oFileSequence.sName = tstbName.Text;
                    } catch (Exception ex) {
                        MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // Lines are added only after every step control exists, because GetY1 and
                    // GetY2 look up the usStep controls by name to get connector offsets.
                    AddLines();
                    UpdateLines();
                    // Loading fills the model, so the dirty flag is reset so the fresh load does
                    // not count as an unsaved change.
                    oFileSequence.bIsDirty = false;
                }

            }
        }

        private void AddParams(CStep oStep) {
            string sSql = @"
select id, name, PARAMS_VALUE, params_type 
from t_api_qd_process_step_params 
where process_id=$ProcessId$ and STEP_ID=$Id$
order by t_api_qd_process_step_params.id";
            // Both ids are substituted unquoted, so they must be numeric strings.
            sSql = sSql.Replace("$ProcessId$", oStep.sProcessId);
            sSql = sSql.Replace("$Id$", oStep.sId);
            sSql = CSqlString.TestType(sSql, this.GetConnectionType());
            try {
                DbCommand oDbCommand = GetConnection().CreateCommand();
                oDbCommand.CommandText = sSql;
                oDbCommand.CommandType = CommandType.Text;
                DbDataReader oDataReader = oDbCommand.ExecuteReader();
                while (oDataReader.Read()) {
                    string sId = oDataReader[0].ToString();
                    string sName = oDataReader[1].ToString();
                    string sValue = oDataReader[2].ToString();
                    string sType = oDataReader[3].ToString();
                    switch (sType) { 
                        case "I":
                            if(sName != null) {
                                CInput oInput = new CInput(sName, sValue, sId, oStep);
                                oStep.lInputs.Add(oInput);
                            }
                            break;
                        case "O":
                            if (sName != null) {
                                COutput oOutput = new COutput(sName, sValue, sId, oStep);
                                oStep.lOutputs.Add(oOutput);
                            }
                            break;
                        case "D":
                            if (sName != null) {
                                CDisplay oDisplay = new CDisplay(sName, sValue, sId, oStep);
                                oStep.lDisplay.Add(oDisplay);
                            }
                            break;
                    }
                }
                oDataReader.Close();
                oDataReader.Dispose();
                oDbCommand.Dispose();
            } catch (Exception ex) {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Builds a line for each input whose value has the form StepName&gt;OutputName, when both
        /// the named step and its output exist. For example, an input value of Q1&gt;XmlBody links
        /// this step to the XmlBody output of step Q1. Values with no '&gt;' or with more than one
        /// do not split into 2 parts and make no line. A line whose container name is already on
        /// the panel is not recreated; UpdateLines repositions existing ones.
        /// </summary>
        private void AddLines() {
            List<string> arrLineConnDone = new List<string>();
            int iLineCount = 0;
            foreach (CStep oStep in oFileSequence.oSteps) {
                foreach (CInput oInput in oStep.lInputs) {
                    string[] sInputs = oInput.sValue.Split('>');
                    if (sInputs.Count() == 2) {
                        CStep oOutStep = oFileSequence.oSteps.Find(element => element.sName == sInputs[0]);
                        if (oOutStep != null) {
                            COutput oOutput = oOutStep.lOutputs.Find(element => element.sName == sInputs[1]);
                            if (oOutput != null) {
                                int iX1 = GetX1(oStep);
                                int iX2 = GetX2(oOutStep);
                                int iY1 = GetY1(oStep, sInputs[1]);
                                int iY2 = GetY2(oOutStep, sInputs[1]);
                                // The name encodes both ends. Input 5 of step 3 joined to output 7
                                // of step 1 gives LineConnection_3.5-1.7, which is what the Find
                                // call below uses to detect a line that already exists.
                                string sLineName = "LineConnection_" + oStep.sId + "." + oInput.sID + "-" + oOutStep.sId + "." + oOutput.sID;
                                Control[] ctrl = this.panel1.Controls.Find(sLineName, false);
                                    LineShape lineShape1 = null;
                                    if (ctrl.Count() > 0) {
                                    } else {
                                        lineShape1 = new LineShape();
                                        // Each line gets its own ShapeContainer added to panel1,
                                        // so panel1.Controls holds line containers as well as step
                                        // controls. Code that scans the panel tells them apart by
                                        // name or type.
                                        ShapeContainer shapeContainer = new ShapeContainer();
                                        lineShape1.Parent = shapeContainer;
                                        lineShape1.X1 = iX1;
                                        lineShape1.X2 = iX2;
                                        lineShape1.Y1 = iY1;
                                        lineShape1.Y2 = iY2;
                                        LineConnection oLineConnection = new LineConnection();
                                        oLineConnection.oFrom = oStep;
                                        oLineConnection.oTo = oOutStep;
                                        oLineConnection.dynamicLine = lineShape1;
                                        oLineConnection.sFromConnect = oInput.sName;
                                        oLineConnection.sToConnect = oOutput.sName;
                                        shapeContainer.Name = sLineName;
                                        arrLineConnections.Add(oLineConnection);
                                        lineShape1.Visible = true;
                                        panel1.Controls.Add(shapeContainer);
                                        oLineConnection.iControlIndex = iLineCount;
                                    }
                                    // Counts existing lines as well as new ones, so iLineCount is
                                    // the total number of valid links, which the console line
                                    // reports.
                                    iLineCount++;
                            }
                        }
                    }
                }
            }
            Console.WriteLine("Number of lines = " + iLineCount.ToString() + " of " + panel1.Controls.Count + " Controls");
        }
        /// <summary>
        /// Empties the panel, including line containers, and then adds one control per step in list
        /// order.
        /// </summary>
        private void AddControls() {
            //note - not sorted
            panel1.Controls.Clear();

            foreach (CStep oSt in oFileSequence.oSteps) {
                AddControl(oSt);
            }
        }
        /// <summary>
        /// TextComment steps become a multiline TextBox named txtComment plus the id. Every other
        /// step becomes a usStep. Both kinds carry the step id in Tag. An existing control found by
        /// name is reused, but the event handlers below are attached on every call, whether or not
        /// the control was new. Other code relies on usStep names containing "usStep".
        /// </summary>
        private void AddControl(CStep oSt) {
            if (oSt.sType == "TextComment") {
                TextBox oTextBox = null;
                Control[] ctrl = this.panel1.Controls.Find("txtComment" + oSt.sId, false);
                if (ctrl.Count() > 0) oTextBox = (TextBox)ctrl[0];
                else {
                    oTextBox = new TextBox();
                    oTextBox.Name = "txtComment" + oSt.sId;
                    oTextBox.Tag = oSt.sId;
                    oTextBox.AutoSize = false;
                    oTextBox.Multiline = true;
                    panel1.Controls.Add(oTextBox);
                    oTextBox.ContextMenuStrip = contextMenuStrip1;
                    CInput oInput = oSt.lInputs.Find(element => element.sName == "Text");
                    // The comment text comes from the step's Text input, and only when the TextBox
                    // is first created.
                    if (oInput != null) oTextBox.Text = oInput.sValue;

                }
                oTextBox.TextChanged += new EventHandler(usStep_TextChanged);
                oTextBox.MouseMove += new MouseEventHandler(usStep_MouseMove);
                oTextBox.MouseUp += new MouseEventHandler(usStep_MouseUp);
                oTextBox.MouseDown += new MouseEventHandler(usStep_MouseDown);
                // Geometry comes from the display values, with defaults of 15, 15, 200 and 200.
                // Convert.ToInt32 needs whole-number text, which the drag and resize handlers
                // always write.
                oTextBox.Left = Convert.ToInt32(oSt.GetDisplayValue("X", "15"));
                oTextBox.Top = Convert.ToInt32(oSt.GetDisplayValue("Y", "15"));
                oTextBox.Width = Convert.ToInt32(oSt.GetDisplayValue("Width", "200"));
                oTextBox.Height = Convert.ToInt32(oSt.GetDisplayValue("Height", "200"));
                oTextBox.Visible = true;
            } else {
                usStep usStep1 = null;
                Control[] ctrl = this.panel1.Controls.Find(oSt.GetControlName(), false);
                if (ctrl.Count() > 0) usStep1 = (usStep)ctrl[0];
                else {
                    usStep1 = new usStep(oSt, contextMenuStrip1);
                    usStep1.Name = "usStep" + oSt.sId;
                    usStep1.Tag = oSt.sId;
                    panel1.Controls.Add(usStep1);
                }
                usStep1.MouseMove += new MouseEventHandler(usStep_MouseMove);
                usStep1.MouseUp += new MouseEventHandler(usStep_MouseUp);
                usStep1.MouseDown += new MouseEventHandler(usStep_MouseDown);
                usStep1.Left = Convert.ToInt32(oSt.GetDisplayValue("X", "15"));
                usStep1.Top = Convert.ToInt32(oSt.GetDisplayValue("Y", "15"));
                usStep1.Width = Convert.ToInt32(oSt.GetDisplayValue("Width", "200"));
                usStep1.Height = Convert.ToInt32(oSt.GetDisplayValue("Height", "200"));
                usStep1.Visible = true;
            }
        }

        /// <summary>
        /// Copies a comment TextBox's text back into its step's Text input on every keystroke. The
        /// exact type-name check means only plain TextBox senders are handled.
        /// </summary>
        private void usStep_TextChanged(object sender, EventArgs e) {
            if (sender.GetType().ToString() == "System.Windows.Forms.TextBox") {
                TextBox txtBox = (TextBox)sender;
                string sSenderId = txtBox.Tag.ToString();
                CStep oStep = oFileSequence.oSteps.Find(element => element.sId == sSenderId);
                if (oStep != null) {
                    oStep.SetInputValue("Text", txtBox.Text);
                }
            }
        }

        /// <summary>
        /// e.X is relative to the control, so the control moves by how far the pointer has moved
        /// from where it was pressed. For a press at (10,8), a move to (25,8) adds 15 to Left.
        /// </summary>
        private void usStep_MouseMove(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                if (sender.GetType().ToString() == "System.Windows.Forms.TextBox") {
                    TextBox txtBox = (TextBox)sender;
                    txtBox.Left = e.X + txtBox.Left - MouseDownLocation.X;
                    txtBox.Top = e.Y + txtBox.Top - MouseDownLocation.Y;
                } else {
                    usStep oUsStep = (usStep)sender;
                    oUsStep.Left = e.X + oUsStep.Left - MouseDownLocation.X;
                    oUsStep.Top = e.Y + oUsStep.Top - MouseDownLocation.Y;
                }
            }
        }

        /// <summary>
        /// Snaps the dropped control to a 5-pixel grid by integer division and stores the position
        /// as display values. A Top of 123 becomes 120. Division truncates toward zero, so -7
        /// becomes -5. This runs for any mouse button. Only the usStep branch redraws lines and the
        /// caption, and it finds its step by the control's Text rather than its Tag.
        /// </summary>
        private void usStep_MouseUp(object sender, MouseEventArgs e) {
            if (sender.GetType().ToString() == "System.Windows.Forms.TextBox") {
                TextBox txtBox = (TextBox)sender;
                string sSenderId = txtBox.Tag.ToString();
                CStep oStep = oFileSequence.oSteps.Find(element => element.sId == sSenderId);
                if (oStep != null) {
                    txtBox.Top = txtBox.Top / 5 * 5;
                    txtBox.Left = txtBox.Left / 5 * 5;
                    oStep.SetDisplayValue("Y", txtBox.Top.ToString());
                    oStep.SetDisplayValue("X", txtBox.Left.ToString());
                }
            } else {
                usStep usStep1 = (usStep)sender;
                CStep oStep = oFileSequence.FindStep(usStep1.Text);
                if (oStep != null) {
                    usStep1.Top = usStep1.Top / 5 * 5;
                    usStep1.Left = usStep1.Left / 5 * 5;
                    oStep.SetDisplayValue("Y", usStep1.Top.ToString());
                    oStep.SetDisplayValue("X", usStep1.Left.ToString());
                }
                UpdateLines();
                this.Text = oFileSequence.GetProcessName();
            }
        }

        /// <summary>
        /// Only a left press updates the stored grab offset, which matches the left-button check in
        /// the move handler.
        /// </summary>
        private void usStep_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                MouseDownLocation = e.Location;
            }
        }

        /// <summary>
        /// Recomputes each line's ends from the current display values. The steps are looked up
        /// again by id, so a line whose step has been removed from the model is left where it is.
        /// Visibility follows m_bShowLines, so toggling lines only takes effect after this runs.
        /// </summary>
        private void UpdateLines() {
            foreach (LineConnection oLineConn in arrLineConnections) {
                CStep oFrom = oFileSequence.oSteps.Find(element => element.sId == oLineConn.oFrom.sId);
                CStep oTo = oFileSequence.oSteps.Find(element => element.sId == oLineConn.oTo.sId);
                if (oFrom != null && oTo != null) {
                    int iX1 = GetX1(oFrom);
                    int iX2 = GetX2(oTo);
                    int iY1 = GetY1(oFrom, oLineConn.sFromConnect);
                    int iY2 = GetY2(oTo, oLineConn.sToConnect);
                    oLineConn.dynamicLine.X1 = iX1;
                    oLineConn.dynamicLine.X2 = iX2;
                    oLineConn.dynamicLine.Y1 = iY1;
                    oLineConn.dynamicLine.Y2 = iY2;
                    oLineConn.dynamicLine.Visible = m_bShowLines;
                }
            }
        }
        /// <summary>
        /// Input-side Y: the step's stored top plus the connector offset the usStep control reports
        /// for that name. Unlike GetY2, an exception here is not caught, for example when the
        /// control is missing or is a comment TextBox.
        /// </summary>
        private int GetY1(CStep oSt, string sName) {
            return Convert.ToInt16(oSt.GetDisplayValue("Y")) + ((usStep)panel1.Controls[oSt.GetControlName()]).GetInputOffset(sName);
        }
        /// <summary>
        /// Output-side Y, computed the same way as GetY1. Any failure is swallowed and gives 0,
        /// which puts that end of the line at the top of the panel.
        /// </summary>
        private int GetY2(CStep oSt, string sName) {
            int iRes = 0;
            try {
                iRes = Convert.ToInt16(oSt.GetDisplayValue("Y")) + ((usStep)panel1.Controls[oSt.GetControlName()]).GetOutputOffset(sName);
            } catch (Exception ex) { }
            return iRes;
        }
        /// <summary>
        /// Lines start at the input step's left edge.
        /// </summary>
        private int GetX1(CStep oSt) { return Convert.ToInt16(oSt.GetDisplayValue("X")); }
        /// <summary>
        /// Lines end at the output step's right edge. With X 100 and Width 200, the end is at 300.
        /// </summary>
        private int GetX2(CStep oSt) { return Convert.ToInt16(oSt.GetDisplayValue("X")) + Convert.ToInt16(oSt.GetDisplayValue("Width")); }
        /// <summary>
        /// Reapplies all four stored geometry values to a comment box. Parsing as double and then
        /// truncating turns text such as 12.7 into 12.
        /// </summary>
        public void SetCommentLocation(TextBox oTextBox, CStep oSt) {
            oTextBox.Width = (int)Convert.ToDouble(oSt.GetDisplayValue("Width", "100"));
            oTextBox.Height = (int)Convert.ToDouble(oSt.GetDisplayValue("Height", "100"));
            oTextBox.Top = (int)Convert.ToDouble(oSt.GetDisplayValue("Y", "15"));
            oTextBox.Left = (int)Convert.ToDouble(oSt.GetDisplayValue("X", "15"));
        }

        /// <summary>
        /// The four Move items nudge the focused control by 5 pixels. Any name without usStep,
        /// including an empty one, goes to ChangeTextBoxDisplay, which returns at once for an empty
        /// name.
        /// </summary>
        private void upToolStripMenuItem_Click(object sender, EventArgs e) {
            string sFocusName = GetFocusName();
            if (sFocusName.Contains("usStep")) ChangeStepDisplay(sFocusName, "Y", -5); else ChangeTextBoxDisplay(sFocusName, "Y", -5);
        }
        private void downToolStripMenuItem_Click(object sender, EventArgs e) {
            string sFocusName = GetFocusName();
            if (sFocusName.Contains("usStep")) ChangeStepDisplay(sFocusName, "Y", 5); else ChangeTextBoxDisplay(sFocusName, "Y", 5);
        }
        private void rightToolStripMenuItem_Click(object sender, EventArgs e) {
            string sFocusName = GetFocusName();
            if (sFocusName.Contains("usStep")) ChangeStepDisplay(sFocusName, "X", 5); else ChangeTextBoxDisplay(sFocusName, "X", 5);
        }
        private void leftToolStripMenuItem_Click(object sender, EventArgs e) {
            string sFocusName = GetFocusName();
            if (sFocusName.Contains("usStep")) ChangeStepDisplay(sFocusName, "X", -5); else ChangeTextBoxDisplay(sFocusName, "X", -5);
        }
        /// <summary>
        /// Ctrl+Shift+Down grows the focused control's height by 5.
        /// </summary>
        private void incHeightToolStripMenuItem_Click(object sender, EventArgs e) {
            string sFocusName = GetFocusName();
            if (sFocusName.Contains("usStep")) ChangeStepDisplay(sFocusName, "Height", 5); else ChangeTextBoxDisplay(sFocusName, "Height", 5);
        }
        private void saveToolStripMenuItem_Click(object sender, EventArgs e) {
            Save();
        }
        /// <summary>
        /// Adds iVal to one stored geometry value of a comment step and then reapplies all four. A
        /// missing value defaults to 100 here, so nudging a comment that has no stored Y puts it at
        /// 105.
        /// </summary>
        private void ChangeTextBoxDisplay(string sFocusName, string sDisplay, int iVal) {
            if (sFocusName != "") {
                TextBox txtBox = (TextBox)panel1.Controls[sFocusName];
                string sSenderId = txtBox.Tag.ToString();
                CStep oStep = oFileSequence.oSteps.Find(element => element.sId == sSenderId);
                if (oStep != null) {
                    oStep.SetDisplayValue(sDisplay, (Convert.ToDouble(oStep.GetDisplayValue(sDisplay, "100")) + iVal).ToString());
                    SetCommentLocation(txtBox, oStep);
                }
            }
        }
        /// <summary>
        /// Adds iVal to one stored geometry value of a usStep, with a default of 0. A Width of 200
        /// with iVal -5 becomes 195. The control then repositions itself, lines are redrawn and the
        /// caption is refreshed.
        /// </summary>
        private void ChangeStepDisplay(string sFocusName, string sDisplay, int iVal) {
            if (sFocusName != "") {
                usStep usStep = (usStep)this.panel1.Controls[sFocusName];
                string sSenderId = usStep.Tag.ToString();
                CStep oStep = oFileSequence.oSteps.Find(element => element.sId == sSenderId);
                if (oStep != null) {
                    oStep.SetDisplayValue(sDisplay, (Convert.ToDouble(oStep.GetDisplayValue(sDisplay, "0")) + iVal).ToString());
                    usStep.SetLocation();
                    UpdateLines();
                    usStep.Refresh();
                    this.Text = oFileSequence.GetProcessName();
                }
            }
        }

        /// <summary>
        /// Returns the name of the first panel control that has focus, or an empty string if none
        /// does. usStep controls report focus through their own bHasFocus flag; every other
        /// control, including line containers, uses Focused.
        /// </summary>
        private string GetFocusName() {
            string sFocusName = "";
            foreach (Control oPanelControl in panel1.Controls) {
                if (oPanelControl.Name.Contains("usStep")) {
                    usStep panelControl = (usStep)oPanelControl;
                    if (panelControl.bHasFocus) {
                        sFocusName = oPanelControl.Name;
                        break;
                    }
                } else {
                    if (oPanelControl.Focused) {
                        sFocusName = oPanelControl.Name;
                        break;
                    }
                }
            }
            return sFocusName;
        }
        /// <summary>
        /// The height and width items below act only on usStep or txtComment names, so for other
        /// names they do nothing.
        /// </summary>
        private void decHeightToolStripMenuItem_Click(object sender, EventArgs e) {
            string sFocusName = GetFocusName();
            if (sFocusName.Contains("usStep")) ChangeStepDisplay(sFocusName, "Height", -5); else if (sFocusName.Contains("txtComment")) ChangeTextBoxDisplay(sFocusName, "Height", -5);
        }
        private void incWidthToolStripMenuItem_Click(object sender, EventArgs e) {
            string sFocusName = GetFocusName();
            if (sFocusName.Contains("usStep")) ChangeStepDisplay(sFocusName, "Width", 5); else if (sFocusName.Contains("txtComment")) ChangeTextBoxDisplay(sFocusName, "Width", 5);
        }
        private void decWidthToolStripMenuItem_Click(object sender, EventArgs e) {
            string sFocusName = GetFocusName();
            if (sFocusName.Contains("usStep")) ChangeStepDisplay(sFocusName, "Width", -5); else if (sFocusName.Contains("txtComment")) ChangeTextBoxDisplay(sFocusName, "Width", -5);
        }
        private void cboSteps_SelectedIndexChanged(object sender, EventArgs e) {
        }
        private void cmdRun_Click(object sender, EventArgs e) {
        }
        private void button1_Click(object sender, EventArgs e) {
        }
        private void button2_Click(object sender, EventArgs e) {
        }
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e) {
        }
        private void textBox1_KeyDown(object sender, KeyEventArgs e) {
        }
        private void textBox1_KeyUp(object sender, KeyEventArgs e) {
        }
        private void toolStripButton1_Click(object sender, EventArgs e) {
            ShowProperties();
        }

        /// <summary>
        /// Saves first so the dialog starts from stored data, then edits the focused step in a
        /// modal FrmProperties. Only when the dialog sets bToSave is the step replaced by the
        /// dialog's copy and its control redrawn. With no usStep focused, only the save happens.
        /// </summary>
        private void ShowProperties() {
            CheckToSave();
            FrmProperties oFrmProperties = new FrmProperties();
            oFrmProperties.m_connection = GetConnection();
            CStep oStep = FindFocusStep();
            if (oStep != null) {
                oFrmProperties.LoadData(oStep);
                oFrmProperties.ShowDialog(this);
                if (oFrmProperties.bToSave) {
                    oStep = oFrmProperties.m_oStep;
                    usStep objUsStep = (usStep)panel1.Controls[oStep.GetControlName()];
                    objUsStep.Display(oStep, contextMenuStrip1);
                    oFileSequence.bIsDirty = true;
                    this.Text = oFileSequence.GetProcessName();
                }
            }
        }

        /// <summary>
        /// Saves unconditionally, whatever bIsDirty says. Every action that calls it writes every
        /// step to the database.
        /// </summary>
        private void CheckToSave() {
                    Save();
        }
        /// <summary>
        /// Scans every usStep without stopping early, so if several report focus, the last one in
        /// panel order wins. Comment TextBoxes are never returned, so run, delete, copy and
        /// properties do not apply to them.
        /// </summary>
        private CStep FindFocusStep() {
            CStep oStep = null;
            foreach (Control oPanelControl in panel1.Controls) {
                if (oPanelControl.GetType() == typeof(usStep)) {
                    if (((usStep)oPanelControl).bHasFocus) {
                        oStep = oFileSequence.FindStep(oPanelControl.Text);
                    }
                }
            }
            return oStep;
        }

        /// <summary>
        /// Runs the whole sequence. It first clears previous results and asks once for every input
        /// marked "?". It then executes steps by numeric id from 1 up to the highest id, skipping
        /// missing ids. The button's tooltip doubles as the run state: a click during the run sets
        /// it back to Run, and Application.DoEvents lets that click through so the loop ends after
        /// the current step.
        /// </summary>
        public void RunSequence() {
            toolStripButton2.ToolTipText = "Cancel";
            CLog oLog = new CLog(oIni, rtbErrors);
            CheckToSave();
            Cursor.Current = Cursors.WaitCursor;
            ClearCalValue();
            oFileSequence.bIfElseFlag = false;
            List<string> arrInputs = new List<string>();
            foreach (CStep oSt in oFileSequence.oSteps) {
                foreach (CInput oInp in oSt.lInputs) {
                    // Prompts are named Step.Input so GetInputs can route each answer back to the
                    // right input.
                    if (oInp.sValue == "?") arrInputs.Add(oSt.sName + "." + oInp.sName);
                }
            }
            GetInputs(arrInputs);
            if (oFileSequence.oSteps.Count > 0) {
                oFileSequence.iCurrentStep = 1;
                // Step ids must parse as integers. For ids 1, 2 and 4, iLastId is 4 and id 3 is
                // simply passed over.
                int iLastId = oFileSequence.oSteps.Max(element => Convert.ToInt32(element.sId));
                bool bFinished = false;
                while (!bFinished) {
                    if (oFileSequence.iCurrentStep <= iLastId) {
                        CStep oStep = oFileSequence.oSteps.Find(element => element.sId == oFileSequence.iCurrentStep.ToString());
                        if (oStep != null) {
                            string sControlName = oStep.GetControlName();
                            // Only steps whose control name contains usStep are executed.
                            if (sControlName.Contains("usStep")) {
                                if (ToRunStep(oStep)) {
                                    oLog.StartStep(oStep);
                                    string sDebug = "";
                                    HighlightCurrentStep(oStep, sControlName);
                                    // A true result from Calculate ends the run early. The step is
                                    // highlighted before and after Calculate so its shown values
                                    // update.
                                    bFinished = oStep.Calculate(oLog.InFileName(), oLog.OutFileName(), ref sDebug);
                                    HighlightCurrentStep(oStep, sControlName);
                                    oLog.EndStep(oStep, sDebug);
                                } else oLog.WriteMessage("    Step '" + oStep.sName + "' skipped due to if step");
                            }
                        }
                        oFileSequence.iCurrentStep++;
                        Application.DoEvents();
                    } else {
                        this.Text = "Finished...";
                        bFinished = true;
                    }
                    // Catches a cancel click processed by DoEvents, which resets the tooltip to
                    // Run.
                    if (toolStripButton2.ToolTipText == "Run") bFinished = true;
                }
                oLog.Finish(oFileSequence);
                Cursor.Current = Cursors.Default;
            }
            toolStripButton2.ToolTipText = "Run";
        }
        /// <summary>
        /// Focuses the step's control and shows its id and name in the caption. The cast assumes a
        /// usStep control.
        /// </summary>
        private void HighlightCurrentStep(CStep oSt, string sControlName) {
            Control oCtrl = panel1.Controls[sControlName];
            this.ActiveControl = oCtrl;
            this.Text = "Step (" + oSt.sId + ") " + oSt.sName;
            if (((usStep)oCtrl).ShowType == usStep.eShowType.Values) ((usStep)oCtrl).ShowType = usStep.eShowType.Values; //re-show
            Application.DoEvents();
        }
        /// <summary>
        /// Starts a run when idle. During a run, DoEvents delivers the next click here, and the
        /// else branch flips the tooltip that RunSequence polls.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e) {
            if (toolStripButton2.ToolTipText == "Run") {
                toolStripButton2.ToolTipText = "Cancel";
                RunSequence();
            } else {
                toolStripButton2.ToolTipText = "Run";
                Application.DoEvents();
            }
        }
        /// <summary>
        /// After an IF sets bIfElseFlag, only IF, ELSE and END IF steps run, so the steps between
        /// are skipped until one of those clears the flag.
        /// </summary>
        private bool ToRunStep(CStep oStep) {
            bool bToRun = true;
            if (oFileSequence.bIfElseFlag) {
                if (oStep.sType != "IF" && oStep.sType != "ELSE" && oStep.sType != "END IF") bToRun = false;
            }
            return bToRun;
        }
        /// <summary>
        /// Shows a dialog for the listed prompts and expects results as Step.Input, a tab, and the
        /// value, for example Q1.Code then a tab then ABC. The value goes to sCalValue, so the
        /// stored "?" stays and is asked for again next run. A result with an extra tab or dot does
        /// not split into 2 parts and is dropped.
        /// </summary>
        private void GetInputs(List<string> arrInputs) {
            if (arrInputs.Count() > 0) {
                FrmGetValues oFrmGetValues = new FrmGetValues(arrInputs);
                oFrmGetValues.ShowDialog();
                if (oFrmGetValues.arrResults != null) {
                    foreach (string sRes in oFrmGetValues.arrResults) {
                        string[] sRes1 = sRes.Split('\t');
                        if (sRes1.Count() == 2) {
                            string[] sStepName = sRes1[0].Split('.');
                            if (sStepName.Count() == 2) {
                                CStep oStep = oFileSequence.oSteps.Find(element => element.sName == sStepName[0]);
                                if (oStep != null) {
                                    CInput oInput = oStep.lInputs.Find(element => element.sName == sStepName[1]);
                                    if (oInput != null) oInput.sCalValue = sRes1[1];
                                }
                            }
                        }
                    }
                }
            }
        }
        private void textBox1_TextChanged(object sender, EventArgs e) {
        }
        private void cboScale_SelectedIndexChanged(object sender, EventArgs e) {
        }
        /// <summary>
        /// Clears run results and repaints the form.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e) {
            ClearCalValue();
            this.Invalidate();
        }
        /// <summary>
        /// Resets per-run state: calculated flags, first-pass FOR flags, every input and output
        /// result, the FOR counter, the last error and the IF/ELSE flag.
        /// </summary>
        private void ClearCalValue() {
            foreach (CStep oSt in oFileSequence.oSteps) {
                oSt.bCalculated = false;
                oSt.m_bFirstTimeInFor = true;
                foreach (COutput oOut in oSt.lOutputs) oOut.sCalValue = "";
                foreach (CInput oInp in oSt.lInputs) oInp.sCalValue = "";
            }
            oFileSequence.iForCount = 0;
            oFileSequence.sLastError = "";
            oFileSequence.bIfElseFlag = false;
        }
        /// <summary>
        /// The tooltip holds the current mode. Each click switches every usStep between showing
        /// names and showing run values and swaps the button image.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e) {
            if (toolStripButton4.ToolTipText == "Show Name") {
                toolStripButton4.ToolTipText = "Show Values";
                toolStripButton4.Image = Properties.Resources.Properties;
                foreach (Control cCtl in panel1.Controls) {
                    if (cCtl.GetType() == typeof(usStep)) ((usStep)cCtl).ShowType = usStep.eShowType.Values;
                }
            } else {
                toolStripButton4.ToolTipText = "Show Name";
                toolStripButton4.Image = Properties.Resources.Values;
                foreach (Control cCtl in panel1.Controls) {
                    if (cCtl.GetType() == typeof(usStep)) ((usStep)cCtl).ShowType = usStep.eShowType.Names;
                }
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e) {
        }

        /// <summary>
        /// Connection, connection type and wiki all come from the MDI parent, so these calls throw
        /// if the form has no MDISequence parent.
        /// </summary>
        public DbConnection GetConnection() {
            return ((MDISequence)this.MdiParent).GetConnection();
        }
        public string GetConnectionType() {
            return ((MDISequence)this.MdiParent).GetConnectionType();
        }
        public CWikiSourceControl GetWiki() {
            return ((MDISequence)this.MdiParent).GetWiki();
        }

        private void FrmSequence_Load(object sender, EventArgs e) {
            this.Text = "Sequence -" + m_sPath;
        }

        public string sFilename {
            get { return m_sPath; }
            set { m_sPath = value; }
        }

        /// <summary>
        /// Sets the icon and menu state from the wiki status for this id. If the status user equals
        /// the wiki user in the settings, the process counts as checked out by me. Any other value
        /// except "-" or empty counts as checked out by someone else. With no status found, the
        /// state becomes Unknown and the menu items keep their enabled state.
        /// </summary>
        private void UpdateIcon() {
            if (bSCConnected) {
                CWikiSourceControl oWikiSourceControl = GetWiki();
                CWikiSourceControl.CSCStatus oStatus = oWikiSourceControl.FindById(this.tstbId.Text);
                if (oStatus != null) {
                    string sUserName = oIni.IniReadValue("Wiki", "User", "");
                    if (oStatus.sCheckedOutTo == sUserName) {
                        this.Icon = Sequence.Properties.Resources.IconCheckedOutTo;
                        eSCState = eSourceControlState.CheckedOutByMe;
                        checkInToolStripMenuItem.Enabled = true;
                        // Check-out is enabled exactly when check-in is not.
                        checkOutToolStripMenuItem.Enabled = !checkInToolStripMenuItem.Enabled;
                    } else if (oStatus.sCheckedOutTo != "-" && oStatus.sCheckedOutTo != "") {
                        this.Icon = Sequence.Properties.Resources.IconCheckedOutNotMe;
                        eSCState = eSourceControlState.CheckedOutNotByMe;
                        checkInToolStripMenuItem.Enabled = false;
                        checkOutToolStripMenuItem.Enabled = false;
                    } else {
                        this.Icon = Sequence.Properties.Resources.Sequence;
                        eSCState = eSourceControlState.CheckedIn;
                        checkInToolStripMenuItem.Enabled = false;
                        checkOutToolStripMenuItem.Enabled = !checkInToolStripMenuItem.Enabled;
                    }
                } else {
                    this.Icon = Sequence.Properties.Resources.Sequence;
                    eSCState = eSourceControlState.Unknown;
                }
            }
        }

        #endregion

        /// <summary>
        /// Shell-opens whatever tstbPath holds and logs any failure with the path.
        /// </summary>
        private void toolStripButton5_Click(object sender, EventArgs e) {
            ProcessStartInfo pInfo = new ProcessStartInfo(tstbPath.Text);
            pInfo.UseShellExecute = true;
            pInfo.WorkingDirectory = tstbPath.Text;
            pInfo.FileName = tstbPath.Text;
            pInfo.Verb = "OPEN";
            try {
                Process.Start(pInfo);
            } catch (Exception ex) {
                WriteMessage(ex.Message + " (" + tstbPath.Text + ")", "toolStripButton5_Click");
            }

        }
        /// <summary>
        /// Saves, then empties the panel and the step list so the reload through sId rebuilds every
        /// step and control from the database.
        /// </summary>
        private void toolStripButton6_Click(object sender, EventArgs e) {
            CheckToSave();
            Cursor.Current = Cursors.WaitCursor;
            panel1.Controls.Clear();
            oFileSequence.oSteps.Clear();
            RefreshScreen();
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Assigning sId its current value reruns the whole load in the setter. Steps already in
        /// oSteps are kept, so only new ids are added.
        /// </summary>
        private void RefreshScreen() {
            sId = tstbId.Text;
            this.Text = oFileSequence.GetProcessName();
            panel1.Refresh();
        }

        /// <summary>
        /// Runs a non-query. Errors are only logged, with the SQL text, so callers carry on, for
        /// example refreshing after a failed insert.
        /// </summary>
        private void RunSql(string sSql) {
            try {
                sSql = CSqlString.TestType(sSql, this.GetConnectionType());
                DbCommand oDbCommand = GetConnection().CreateCommand();
                oDbCommand.CommandText = sSql;
                oDbCommand.CommandType = CommandType.Text;
                oDbCommand.ExecuteNonQuery();
                oDbCommand.Dispose();
            } catch (Exception ex) {
                WriteMessage(ex.Message + " (" + sSql + ")", "RunSql");
            }
        }

        /// <summary>
        /// Maps a step type name to the numeric TYPE column. QueryDefUpdate and UpdateQueryDef both
        /// give 2. Any other name trips a debug assertion and returns an empty string.
        /// </summary>
        public string GetTypeNumber(string sType) {
            string sRes = "";
            switch (sType) {
                case "Constants":
                    sRes = "0";
                    break;
                case "QueryDef":
                    sRes = "1";
                    break;
                case "QueryDefUpdate":
                    sRes = "2";
                    break;
                case "UpdateQueryDef":
                    sRes = "2";
                    break;
                case "UpdateAlisWebService":
                    sRes = "3";
                    break;
                case "AlisWebService":
                    sRes = "4";
                    break;
                case "IF":
                    sRes = "5";
                    break;
                case "ELSE":
                    sRes = "6";
                    break;
                case "END IF":
                    sRes = "7";
                    break;
                case "FOR":
                    sRes = "8";
                    break;
                case "END FOR":
                    sRes = "9";
                    break;
                case "QueryDefProcess":
                    sRes = "10";
                    break;
                case "FOR LIST":
                    sRes = "11";
                    break;
                case "END FOR LIST":
                    sRes = "12";
                    break;
                case "Calculation":
                    sRes = "13";
                    break;
                case "ChildUpdateQueryDef":
                    sRes = "14";
                    break;
                case "TextComment":
                    sRes = "15";
                    break;
                case "Input":
                    sRes = "16";
                    break;
                case "Output":
                    sRes = "17";
                    break;
                case "Map":
                    sRes = "18";
                    break;
                default:
                    System.Diagnostics.Debug.Assert(false);
                    break;
            }
            return sRes;
        }
        /// <summary>
        /// Saves, then inserts one step and its four display params in a single PL/SQL block. The
        /// step id is the process's highest id plus one, and each param then reads max(ID) again,
        /// so all four attach to the new row. Position snaps to 5 pixels and Y is stored 30 lower;
        /// iTop 143 and iLeft 208 give X 205 and Y 170. RefreshScreen then adds the new id to the
        /// model.
        /// </summary>
        private void NewStep(int iTop, int iLeft, string sName, string sType) {
            CheckToSave();
            string sTypeNum = GetTypeNumber(sType);
            iTop = iTop / 5 * 5;
            iLeft = iLeft / 5 * 5;
            string sSql = @"Begin
Insert into T_API_QD_PROCESS_STEP (PROCESS_ID,ID,NAME,TYPE,QUERY_NAME, STEP_MODE ) values (" + sId + ",(select Nvl(max(ID),0)+1 from T_API_QD_PROCESS_STEP where PROCESS_ID=" + sId + "),'" + sName + "'," + sTypeNum + ",'" + sName + "','None');\r\n";
            sSql += @"insert into  T_API_QD_PROCESS_STEP_PARAMS (PROCESS_ID,STEP_ID,ID,PARAMS_TYPE, NAME, PARAMS_VALUE ) values (" + sId + ",(select Nvl(max(ID),0) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + sId + "),1,'D','X','" + iLeft.ToString() + "');\r\n";
            sSql += @"insert into  T_API_QD_PROCESS_STEP_PARAMS (PROCESS_ID,STEP_ID,ID,PARAMS_TYPE, NAME, PARAMS_VALUE ) values (" + sId + ",(select Nvl(max(ID),0) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + sId + "),2,'D','Y','" + (iTop + 30).ToString() + "');\r\n";
            sSql += @"insert into  T_API_QD_PROCESS_STEP_PARAMS (PROCESS_ID,STEP_ID,ID,PARAMS_TYPE, NAME, PARAMS_VALUE ) values (" + sId + ",(select Nvl(max(ID),0) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + sId + "),3,'D','Height','110');\r\n";
            sSql += @"insert into  T_API_QD_PROCESS_STEP_PARAMS (PROCESS_ID,STEP_ID,ID,PARAMS_TYPE, NAME, PARAMS_VALUE ) values (" + sId + ",(select Nvl(max(ID),0) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + sId + @"),4,'D','Width','200');
End;";
            RunSql(sSql);
            RefreshScreen();
        }

        private void tsbNew_Click(object sender, EventArgs e) {
        }

        private void tsbSave_Click(object sender, EventArgs e) {
            Save();
        }

        /// <summary>
        /// Builds a full replace script: delete the process, its steps and their params, then
        /// reinsert the process row followed by each step's own SQL. Check-in, compare, update,
        /// export, clone and the close backup all use this text.
        /// </summary>
        public string GetSaveCommand() {
            string sSql = "delete from T_API_QD_PROCESS where ID=" + tstbId.Text + ";\r\n";
            sSql += "delete from T_API_QD_PROCESS_STEP where PROCESS_ID=" + tstbId.Text + ";\r\n";
            sSql += "delete from T_API_QD_PROCESS_STEP_PARAMS where PROCESS_ID=" + tstbId.Text + ";\r\n";
            sSql += "insert into T_API_QD_PROCESS (ID,NAME) values(" + tstbId.Text + ",'" + tstbName.Text.Replace("'", "''") + "' );\r\n";
            foreach (CStep oStep in oFileSequence.oSteps)
                sSql += oStep.ToSql();
            return sSql;
        }

        /// <summary>
        /// A process with no id is first inserted with the next free ID and then reopened by name,
        /// which fills sId and loads it; an existing one just gets its name updated. Each step then
        /// saves itself, and any error it records is logged. Finally the dirty flag is cleared.
        /// </summary>
        public void Save() {
            Cursor.Current = Cursors.WaitCursor;
            string sSql;
            if (tstbId.Text == "") {
                sSql = "insert into T_API_QD_PROCESS (ID,NAME) values((select Nvl(max(ID),0)+1 from T_API_QD_PROCESS), '" + tstbName.Text.Replace("'", "''") + "' )";
                sSql = CSqlString.TestType(sSql, this.GetConnectionType());
                RunSql(sSql);
                OpenByName(tstbName.Text);
            } else {
                sSql = "Update T_API_QD_PROCESS set NAME='" + tstbName.Text.Replace("'", "''") + "' where ID=" + tstbId.Text;
                sSql = CSqlString.TestType(sSql, this.GetConnectionType());
                RunSql(sSql);
            }
            foreach (CStep oStep in oFileSequence.oSteps) {
                oStep.sErrorMessage = "";
                oStep.Save();
                if (oStep.sErrorMessage != "") WriteMessage(oStep.sErrorMessage, "Save");
            }
            oFileSequence.bIsDirty = false;
            this.Text = oFileSequence.GetProcessName();
            Cursor.Current = Cursors.Default;
        }

        private void OnError(object s, EventArgs e) {
        }

        /// <summary>
        /// Context menu 2 is attached to both panel1 and rtbErrors. This item acts on the control
        /// the menu was opened over, expected to be the message box.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e) {
            ToolStripMenuItem oToolStripMenuItem = (ToolStripMenuItem)sender;
            if (oToolStripMenuItem != null) {
                ContextMenuStrip oContextMenuStrip = oToolStripMenuItem.Owner as ContextMenuStrip;
                if (oContextMenuStrip != null) {
                    RichTextBox oCtrl = (RichTextBox)oContextMenuStrip.SourceControl;
                    if (oCtrl != null) oCtrl.SelectAll();
                }
            }
        }
        /// <summary>
        /// Copies the selected message text, and only when something is selected. Clipboard errors
        /// are ignored.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e) {
            ToolStripMenuItem oToolStripMenuItem = (ToolStripMenuItem)sender;
            if (oToolStripMenuItem != null) {
                ContextMenuStrip oContextMenuStrip = oToolStripMenuItem.Owner as ContextMenuStrip;
                if (oContextMenuStrip != null) {
                    try {
                        RichTextBox oCtrl = (RichTextBox)oContextMenuStrip.SourceControl;
                        if (oCtrl != null) if (oCtrl.SelectedText != "") Clipboard.SetText(oCtrl.SelectedText);
                    } catch (Exception ex) { }
                }
            }
        }
        /// <summary>
        /// Over the message box this pastes text. Over the panel it accepts only clipboard text
        /// starting with the 33-character prefix insert into T_API_QD_PROCESS_STEP, as produced by
        /// step Copy. The $ProcessId$ and $StepId$ placeholders become the open process and the
        /// next step id, the text runs as one block, and then the screen reloads.
        /// </summary>
        private void toolStripMenuItem3_Click(object sender, EventArgs e) {
            try {
                ToolStripMenuItem oToolStripMenuItem = (ToolStripMenuItem)sender;
                if (oToolStripMenuItem != null) {
                    ContextMenuStrip oContextMenuStrip = oToolStripMenuItem.Owner as ContextMenuStrip;
                    if (oContextMenuStrip != null) {
                        Control oCtrl = (Control)oContextMenuStrip.SourceControl;
                        if (oCtrl != null) {
                            if (oCtrl.GetType() == rtbErrors.GetType())
                                ((RichTextBox)oCtrl).Paste();
                            else if (oCtrl.GetType() == panel1.GetType()) {
                                //paste step
                                string sClip = Clipboard.GetText();
                                if (sClip.Length > 33) {
                                    if (sClip.Substring(0, 33) == "insert into T_API_QD_PROCESS_STEP") {
                                        string sNextId = GetNextStepId();
                                        sClip = sClip.Replace("$ProcessId$", tstbId.Text);
                                        sClip = sClip.Replace("$StepId$", sNextId);
                                        sClip = "Begin\r\n" + sClip.Replace("\n", "\r\n") + "End;\r\n";
                                        RunSql(sClip);
                                        RefreshScreen();
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) { }
        }
        /// <summary>
        /// Takes the id of the last step in list order, plus one, not the maximum. For ids 1, 2, 5
        /// it gives 6, and for an empty list it gives 1. Loads order steps by ID, so after a load
        /// the last step is the highest.
        /// </summary>
        private string GetNextStepId() {
            string sRes = "0";
            foreach (CStep o in oFileSequence.oSteps) sRes = o.sId;
            return (Convert.ToInt32(sRes) + 1).ToString();
        }

        /// <summary>
        /// Creates steps in memory from a service-call XML file; nothing is saved until Save. A
        /// QueryDef method gives one step whose inputs are the Query Param children. Any other
        /// method gives an UpdateQueryDef step, and each nested child element with more than one
        /// attribute becomes a ChildUpdateQueryDef sub step, linked through an input that names the
        /// child's XmlBody output. iX and iY are grid cells.
        /// </summary>
        private bool AddStepFromFile(string sFilename, int iX, int iY) {
            bool bRes = false;
            if (iX < 0) iX = 0;
            if (iY < 0) iY = 0;
            string sName = "";
            string sType = "-";
            string sQdName = "";
            string sMode = "";
            string sStepId = GetNextStepId();
            List<string> arrInputs = new List<string>();
            XmlDocument oXdoc = new XmlDocument();
            try {
                string sXml = "";
                using (StreamReader oStreamReader = new StreamReader(sFilename)) {
                    sXml = oStreamReader.ReadToEnd();
                    // The declaration and xsi:nil markers are removed before parsing, and any text
                    // before <Root> is cut. A file that already starts with <Root> has iStart 0
                    // and is kept whole.
                    sXml = sXml.Replace(@"<?xml version=""1.0"" encoding=""UTF8""?>", "");
                    sXml = sXml.Replace(@"xsi:nil=""true""", "");
                    int iStart = sXml.IndexOf("<Root>");
                    if (iStart > 0) {
                        sXml = sXml.Substring(iStart);
                    }
                }
                oXdoc.LoadXml(sXml);
                XmlNode oXnMethodName = oXdoc.SelectSingleNode(@"/Root/XMLHeader/MethodName/text()");
                if (oXnMethodName == null) {
                    WriteMessage("Incorrect xml file format (no value at /Root/XMLHeader/MethodName)", "AddStepFromFile");
                } else {
                    XmlNode oXnListOrName = null;
                    if (oXnMethodName.Value == "QueryDef") {
                        oXnListOrName = oXdoc.SelectSingleNode("/Root/XMLBody/Queries/Query/@Name");
                        // A QueryDef file without a Query Name attribute throws here, and the
                        // outer catch logs it.
                        sQdName = oXnListOrName.Value;
                        string[] sq = sQdName.Split('.');
                        // The step is named after the last dotted part, so a.b.Orders becomes
                        // Orders. Each existing step with the same name appends a 1 while the list
                        // is scanned, so the result depends on list order.
                        sName = sq[sq.Count() - 1];
                        sType = "QueryDef";
                        foreach (CStep oSt in oFileSequence.oSteps) {
                            if (oSt.sName == sName) sName += "1";
                        }
                        XmlNode oXnParams = oXdoc.SelectSingleNode("/Root/XMLBody/Queries/Query/Param");
                        if (oXnParams != null) {
                            XmlNodeList oXnList = oXnParams.ChildNodes;
                            foreach (XmlNode oXnParam in oXnList) {
                                arrInputs.Add(oXnParam.Name + "\t" + oXnParam.InnerText);
                            }
                        }
                    } else {
                        oXnListOrName = oXdoc.SelectSingleNode("/Root/XMLBody/Updates/Update/@Name");
                        if (oXnListOrName != null) sQdName = oXnListOrName.Value;
                        oXnListOrName = oXdoc.SelectSingleNode("/Root/XMLBody/Updates/Update/@Mode");
                        if (oXnListOrName != null) sMode = oXnListOrName.Value;
                        string[] sq = sQdName.Split('.');
                        sName = sq[sq.Count() - 1];
                        sType = "UpdateQueryDef";
                        foreach (CStep oSt in oFileSequence.oSteps) {
                            if (oSt.sName == sName) sName += "1";
                        }
                        XmlNode oXnUpdate = oXdoc.SelectSingleNode("/Root/XMLBody/Updates/Update");
                        if (oXnUpdate != null) {
                            XmlNodeList oXnList = oXnUpdate.ChildNodes;
                            foreach (XmlNode oXnParam in oXnList) {
                                // Children carrying more than one attribute are nested updates and
                                // become sub steps. Plain children become literal inputs.
                                if (oXnParam.Attributes.Count > 1) {
                                    string sChildName = oXnParam.Attributes["Name"].Value;
                                    string sChildMode = oXnParam.Attributes["Mode"].Value;
                                    string sChildType = oXnParam.Name;
                                    XmlNodeList oXnListChild = oXnParam.ChildNodes;
                                    string sCreatedName = AddSubStep(iX, iY, sStepId, sChildType, sChildMode, sChildName, oXnListChild);
                                    // Each sub step takes the current id, so the parent's id moves
                                    // up by one for every sub step created.
                                    sStepId = (Convert.ToUInt32(sStepId) + 1).ToString();
                                    arrInputs.Add("@" + oXnParam.Name + "\t" + sCreatedName + ">XmlBody");
                                } else {
                                    arrInputs.Add(oXnParam.Name + "\t" + oXnParam.InnerText);
                                }
                            }
                        }
                    }
                    // In the update branch this tests the Mode lookup. If the Update element has
                    // no Mode attribute, no parent step is added, although any sub steps were
                    // already added.
                    if (oXnListOrName != null) {
                        CStep oStep = new CStep(oFileSequence, GetConnection());

                        // Input ids are numbered from 5 upward in file order.
                        int i = 5;
                        foreach (string s in arrInputs) {
                            string[] s1 = s.Split('\t');
                            s1[0] = s1[0].Replace("'", "''");
                            s1[1] = s1[1].Replace("'", "''");
                            CInput oInput = new CInput(s1[0], s1[1], i.ToString(), oStep);
                            oStep.lInputs.Add(oInput);
                            i++;
                        }
                        oStep.sType = sType;
                        oStep.sMode = sMode;
                        oStep.sId = sStepId;
                        oStep.sProcessId = sId;
                        // Grid cells become pixels at 21 across and 12 down from a 15-pixel
                        // margin; iX 3 and iY 2 give X 78 and Y 39.
                        oStep.SetDisplayValue("X", (15 + (iX) * 21).ToString());
                        oStep.SetDisplayValue("Y", (15 + ((iY)) * 12).ToString());
                        oStep.SetDisplayValue("Height", "110");
                        oStep.SetDisplayValue("Width", "200");
                        oStep.sName = sName;
                        oStep.sQueryName = sQdName;
                        oFileSequence.oSteps.Add(oStep);
                        AddControl(oStep);
                        bRes = true;
                    }
                }
            } catch (Exception ex) {
                WriteMessage(ex.Message, "AddStepFromFile-Error");
            }
            return bRes;
        }

        /// <summary>
        /// Builds one child update step from a nested XML element. Each child node becomes an
        /// input, and a single XmlBody output holds the element name. It is placed one grid cell up
        /// and to the left of the parent. Its name is the last dotted part made unique by
        /// UnqueName, and that name is returned for the parent's link input.
        /// </summary>
        private string AddSubStep(int iX, int iY, string sStepId, string sName, string sMode, string sQdName, XmlNodeList oXnList) {
            CStep oStep = new CStep(oFileSequence, GetConnection());
            int i = 5;
            foreach (XmlNode oXn in oXnList) {
                CInput oInput = new CInput(oXn.Name, oXn.InnerText, i.ToString(), oStep);
                oStep.lInputs.Add(oInput);
                i++;
            }
            COutput oOutput = new COutput("XmlBody", sName, i.ToString(), oStep);
            oStep.lOutputs.Add(oOutput);
            string[] sSplit = sName.Split('.');
            oStep.sType = "ChildUpdateQueryDef";
            oStep.sMode = sMode;
            oStep.sId = sStepId;
            oStep.sProcessId = sId;
            oStep.SetDisplayValue("X", (15 + (iX - 1) * 21).ToString());
            oStep.SetDisplayValue("Y", (15 + ((iY - 1)) * 12).ToString());
            oStep.SetDisplayValue("Height", "110");
            oStep.SetDisplayValue("Width", "200");
            oStep.sName = oFileSequence.UnqueName(sSplit[sSplit.Count() - 1]);
            oStep.sQueryName = sQdName;
            oFileSequence.oSteps.Add(oStep);
            AddControl(oStep);
            return oStep.sName;
        }

        private void contextMenuStrip2_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
        }

        /// <summary>
        /// Runs only the focused step. It asks for this step's "?" inputs and copies literal
        /// values, those without '&gt;', into their results. Linked inputs keep whatever result an
        /// earlier run left. The in and out file names combine the settings temp folder, the run
        /// number, the process id and the step id. Each output is then logged.
        /// </summary>
        private void runStepToolStripMenuItem_Click(object sender, EventArgs e) {
            CStep oStep = FindFocusStep();
            if (oStep == null) {
                WriteMessage("Select a step", "runStepToolStripMenuItem_Click-01");
                return;
            }
            
            List<string> arrInputs = new List<string>();
            WriteMessage("Started as " + System.DateTime.Now.ToString(), "runStepToolStripMenuItem_Click-02");
            foreach (CInput oInput in oStep.lInputs) {
                if (oInput.sValue == "?") arrInputs.Add(oStep.sName + "." + oInput.sName);
            }
            GetInputs(arrInputs);
            foreach (CInput oInput in oStep.lInputs) {
                if (oInput.sValue != "?" && oInput.sValue.IndexOf('>') < 0) oInput.sCalValue = oInput.sValue;
            }
            if (oStep != null) {
                string sInFilename = oIni.IniReadValue("Settings", "TempFolder", "C:\\Zalvetra\\Sequence\\Temp\\") + oIni.IniReadValue("Settings", "RunNum", "0") + "-" + oStep.sProcessId + "-" + oStep.sId + "-In.xml";
                string sOutFilename = oIni.IniReadValue("Settings", "TempFolder", "C:\\Zalvetra\\Sequence\\Temp\\") + oIni.IniReadValue("Settings", "RunNum", "0") + "-" + oStep.sProcessId + "-" + oStep.sId + "-Out.xml";
                oStep.Calculate(sInFilename, sOutFilename);
                Control oCtrl = panel1.Controls[oStep.GetControlName()];
                if (((usStep)oCtrl).ShowType == usStep.eShowType.Values) ((usStep)oCtrl).ShowType = usStep.eShowType.Values; //re-show
                // bIfElseFlag set means the IF evaluated to false, so the logged value is its
                // negation.
                if (oStep.sType == "IF") WriteMessage("    If returned " + (!oFileSequence.bIfElseFlag).ToString(), "runStepToolStripMenuItem_Click-03");
            }
            foreach (COutput oOutp in oStep.lOutputs) {
                WriteMessage("    " + oOutp.sName + " : " + oOutp.sCalValue, "runStepToolStripMenuItem_Click-04" + oOutp.sID);
            }
            WriteMessage("Finished as " + System.DateTime.Now.ToString(), "runStepToolStripMenuItem_Click-05");
        }
        /// <summary>
        /// Shows stored results for the focused step's id and process id.
        /// </summary>
        private void showResultsToolStripMenuItem_Click(object sender, EventArgs e) {
            CStep oStep = FindFocusStep();
            if (oStep == null) {
                WriteMessage("Select a step", "showResultsToolStripMenuItem_Click");
                return;
            }
            Results oResults = new Results(oStep.sId, oStep.sProcessId);
            oResults.ShowDialog(this);
        }

        /// <summary>
        /// Only file drops are accepted, as a copy; anything else keeps the default no-drop effect.
        /// </summary>
        private void panel1_DragEnter(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Converts the cursor position to panel coordinates and then to grid cells, which
        /// AddStepFromFile turns back into pixels. A drop at (120,75) gives cell (5,5) and position
        /// X 120, Y 75. Only names ending in xml, in any case, are imported, and several files
        /// dropped together land in the same cell.
        /// </summary>
        private void panel1_DragDrop(object sender, DragEventArgs e) {
            string[] filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
            Point oC = panel1.PointToClient(System.Windows.Forms.Cursor.Position);
            foreach (string sFilename in filePaths) {
                if (sFilename.Substring(sFilename.Length - 3, 3).ToLower() == "xml") {
                    int iX = (oC.X - 15) / 21;
                    int iY = (oC.Y - 15) / 12;
                    AddStepFromFile(sFilename, iX, iY);
                }
            }
        }

        /// <summary>
        /// Saves, removes the focused step's control and model entry when exactly one control
        /// matches, deletes its rows and params from the database, and then reloads.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e) {
            CStep oStep = FindFocusStep();
            if (oStep == null) {
                WriteMessage("Select a step", "deleteToolStripMenuItem_Click");
                return;
            }
            CheckToSave();
            Control[] ctrl = this.panel1.Controls.Find(oStep.GetControlName(), false);
            if (ctrl.Count() == 1) {
                panel1.Controls.Remove(ctrl[0]);
                oFileSequence.oSteps.Remove(oStep);
            }

            string sSql = "Begin\r\ndelete from  t_api_qd_process_step where process_id=" + this.sId + " and id = " + oStep.sId + ";\r\n";
            sSql += "delete from  t_api_qd_process_step_params where process_id=" + this.sId + " and step_id = " + oStep.sId + ";\r\n";
            sSql += "delete from  t_api_qd_process_step where process_id=" + this.sId + " and id = " + oStep.sId + ";\r\n";
            sSql += "end;\r\n";
            RunSql(sSql);
            RefreshScreen();
        }

        /// <summary>
        /// FrmReorder works on the model by ref and may renumber step ids. When it sets bToSave,
        /// each control takes its step's new id, all stored steps and params are deleted, Save
        /// writes them back under the new ids, and the form reloads from scratch.
        /// </summary>
        private void reorderToolStripMenuItem_Click(object sender, EventArgs e) {
            FrmReorder oReorder = new FrmReorder(ref oFileSequence);
            oReorder.ShowDialog(this);
            if (oReorder.bToSave) {
                foreach (CStep oStep in oFileSequence.oSteps) {
                    usStep oUsStep = panel1.Controls[oStep.GetControlName()] as usStep;
                    if(oUsStep != null) oUsStep.UpdateId(oStep.sId);
                }
                string sSql = @"Begin 
";
                sSql += "delete from T_API_QD_PROCESS_STEP where PROCESS_ID=" + tstbId.Text + ";\r\n";
                sSql += "delete from T_API_QD_PROCESS_STEP_PARAMS where PROCESS_ID=" + tstbId.Text + ";\r\n";
                sSql += "end;";
                RunSql(sSql);
                this.Save();
                oFileSequence.oSteps.Clear();
                panel1.Controls.Clear();
                this.RefreshScreen();
            }
        }

        private void saveToolStripMenuItem1_Click(object sender, EventArgs e) {
            Save();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e) {
            ShowProperties();
        }

        /// <summary>
        /// Opens the wiki history page built from the settings path, the library and the process
        /// name, in the shell's default handler.
        /// </summary>
        private void historyToolStripMenuItem_Click(object sender, EventArgs e) {
            if (GetWiki() == null) {
                WriteMessage("Disconnected from Source control !!", "historyToolStripMenuItem_Click");
            } else {
                IniFile oIni = new IniFile(sIniFilePath);
                string sPath = oIni.IniReadValue("Wiki", "Path", "http://wiki.example/mediawiki");
                string sLibrary = oIni.IniReadValue("Wiki", "Library", "Sequence");
                sPath = sPath + "/index.php/" + sLibrary + "." + oFileSequence.sName;
                Process.Start(new ProcessStartInfo(sPath) { WindowStyle = ProcessWindowStyle.Maximized });
            }
        }

        /// <summary>
        /// Sends the full replace script from GetSaveCommand as the new master under the configured
        /// user, then refreshes the icon and menu state.
        /// </summary>
        private void checkInToolStripMenuItem_Click(object sender, EventArgs e) {
            if (GetWiki() == null) {
                WriteMessage("Disconnected from Source control !!", "historyToolStripMenuItem_Click");
            } else {
                Cursor.Current = Cursors.WaitCursor;
                string user = oIni.IniReadValue("Wiki", "User", "Unknown");
                string sSavedData = GetSaveCommand();
                CWikiSourceControl oWikiSourceControl = GetWiki();
                oWikiSourceControl.CheckIn(tstbName.Text, tstbId.Text, sSavedData, user);
                this.UpdateIcon();
                Cursor.Current = Cursors.Default;
            }
        }
        private string GetUserName() {
            return oIni.IniReadValue("Wiki", "User", "");
        }
        /// <summary>
        /// Acts only from the CheckedIn state. It compares the wiki master script with the local
        /// one after removing every line break. If they match, it checks out directly. If they
        /// differ and the user answers Yes, the master script is run so the database matches it,
        /// then it checks out and reloads. No checks out and keeps the local rows. Other states
        /// only log who holds the lock.
        /// </summary>
        private void checkOutToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor.Current = Cursors.WaitCursor;
            if (GetWiki() == null) {
                WriteMessage("Disconnected from Source control !!", "historyToolStripMenuItem_Click");
            } else {
                CWikiSourceControl oWikiSourceControl = GetWiki();
                if (this.eSCState == eSourceControlState.CheckedIn) {
                    string sSavedData = oWikiSourceControl.GetText(tstbName.Text);
                    string sLocalData = GetSaveCommand();
                    sLocalData = sLocalData.Replace("\r\n", "");
                    sLocalData = sLocalData.Replace("\r", "");
                    sLocalData = sLocalData.Replace("\n", "");
                    string sMasterData = sSavedData.Replace("\r\n", "");
                    sMasterData = sMasterData.Replace("\r", "");
                    sMasterData = sMasterData.Replace("\n", "");
                    int iComp = sMasterData.CompareTo(sLocalData);
                    if (iComp == 0) {
                        oWikiSourceControl.CheckOut(tstbId.Text, tstbName.Text, GetUserName());
                        this.UpdateIcon();
                    } else {
                        this.UpdateIcon();
                        DialogResult oRes = MessageBox.Show("Your version is different to the master version\r\nDo you want to update your version with the master", "Source control", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (oRes == DialogResult.Yes) {
                            string sUpdateSql = "Begin\r\n" + sSavedData.Replace("\n", "\r\n") + "End;\r\n";
                            RunSql(sUpdateSql);
                            oWikiSourceControl.CheckOut(tstbId.Text, tstbName.Text, GetUserName());
                            this.UpdateIcon();
                            oFileSequence.oSteps.Clear();
                            panel1.Controls.Clear();
                            this.RefreshScreen();
                        } else if (oRes == DialogResult.No) {
                            oWikiSourceControl.CheckOut(tstbId.Text, tstbName.Text, GetUserName());
                            this.UpdateIcon();
                        }
                    }
                } else if (this.eSCState == eSourceControlState.CheckedOutByMe) {
                    WriteMessage("Already checked out by you (" + GetUserName() + ")", "checkOutToolStripMenuItem_Click-03");
                } else if (this.eSCState == eSourceControlState.CheckedOutNotByMe) {
                    CWikiSourceControl.CSCStatus oStatus = oWikiSourceControl.FindById(this.tstbId.Text);
                    WriteMessage("Checked out by " + oStatus.sCheckedOutTo + " at " + oStatus.sTimeDate, "checkOutToolStripMenuItem_Click-04");
                }
            }
            Cursor.Current = Cursors.Default;
        }

        private void sourceControlToolStripMenuItem_Click(object sender, EventArgs e) {
        }

        /// <summary>
        /// Imports a chosen file into grid cell (10,10), which is X 225 and Y 135.
        /// </summary>
        private void importToolStripMenuItem_Click(object sender, EventArgs e) {
            OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
            OpenFileDialog1.Filter = "Service call Files (XML files *In.xml)|*In.xml|All Files (*.*)|*.*";

            // Determine if the user selected a file.
            if (OpenFileDialog1.ShowDialog(this) == DialogResult.OK) {
                AddStepFromFile(OpenFileDialog1.FileName, 10, 10);
            }
        }

        private void SaveFile(string sFrom, string sTo) {
        }

        /// <summary>
        /// Shows the input XML the focused step would send, without running it.
        /// </summary>
        private void showXMLToolStripMenuItem_Click(object sender, EventArgs e) {
            CStep oStep = FindFocusStep();
            if (oStep == null) {
                WriteMessage("Select a step", "showXMLToolStripMenuItem_Click");
                return;
            }
            Results oResults = new Results("", oStep.CreateInput(), "");
            oResults.ShowDialog(this);
        }

        /// <summary>
        /// Records the control the step menu was opened over.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e) {
            m_oConContextMenuStripSourceControl = ((ContextMenuStrip)sender).SourceControl;
        }

        private void runSequenceToolStripMenuItem_Click(object sender, EventArgs e) {
            RunSequence();
        }

        private void sequenceResultsToolStripMenuItem_Click(object sender, EventArgs e) {
            CStep oStep = FindFocusStep();
            if (oStep == null) {
                WriteMessage("Select a step", "sequenceResultsToolStripMenuItem_Click");
                return;
            }
            Results oResults = new Results(oStep.sId, oStep.sProcessId);
            oResults.ShowDialog(this);
        }

        private void newStepToolStripMenuItem_Click(object sender, EventArgs e) {

        }

        private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {

        }

        /// <summary>
        /// One drawn link: oFrom is the step with the input, oTo the step with the output, and the
        /// two connector names let UpdateLines recompute the Y offsets.
        /// </summary>
        private class LineConnection {
            public CStep oFrom;
            public CStep oTo;
            public LineShape dynamicLine;
            public int iControlIndex;
            public string sFromConnect;
            public string sToConnect;
        }

        /// <summary>
        /// Entries are added by AddLines and repositioned by UpdateLines.
        /// </summary>
        List<LineConnection> arrLineConnections = new List<LineConnection>();
        Boolean m_bShowLines = true;

        /// <summary>
        /// Writes the wiki master and the local script, the local one with LF line endings, to
        /// temporary files and opens them side by side in an external merge tool.
        /// </summary>
        private void compareToolStripMenuItem_Click(object sender, EventArgs e) {
            if (GetWiki() == null) {
                WriteMessage("Disconnected from Source control !!", "historyToolStripMenuItem_Click");
            } else {
                string sMasterData = GetWiki().GetText(tstbName.Text);
                string sData = GetSaveCommand();
                sData = sData.Replace("\r\n", "\n");
                using (StreamWriter writer = new StreamWriter(@"C:\Temp\Master.sql", false)) {
                    writer.Write(sMasterData);
                }
                using (StreamWriter writer = new StreamWriter(@"C:\Temp\Local.sql", false)) {
                    writer.Write(sData + "\n");
                }
                Process.Start(new ProcessStartInfo("Winmerge.exe") { WindowStyle = ProcessWindowStyle.Maximized, Arguments = @"C:\Temp\Master.sql C:\Temp\Local.sql" });
            }
        }
        /// <summary>
        /// Like check-out but without taking a lock. If the master differs from the local script,
        /// ignoring line breaks, and the user agrees, the master script is run and the form
        /// reloads.
        /// </summary>
        private void updateToolStripMenuItem_Click(object sender, EventArgs e) {
            if (GetWiki() == null) {
                WriteMessage("Disconnected from Source control !!", "historyToolStripMenuItem_Click");
            } else {
                Cursor.Current = Cursors.WaitCursor;
                string sMasterData = GetWiki().GetText(tstbName.Text);
                string sMasterData1 = sMasterData.Replace("\r\n", "");
                sMasterData1 = sMasterData1.Replace("\r", "");
                sMasterData1 = sMasterData1.Replace("\n", "");
                string sLocalData = GetSaveCommand();
                sLocalData = sLocalData.Replace("\r\n", "");
                sLocalData = sLocalData.Replace("\r", "");
                sLocalData = sLocalData.Replace("\n", "");
                if (sMasterData1.CompareTo(sLocalData) != 0) {
                    DialogResult oRes = MessageBox.Show("Your version is different to the master version\r\nDo you want to update your version with the master", "Source control", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (oRes == DialogResult.Yes) {
                        string sUpdateSql = "Begin\r\n" + sMasterData.Replace("\n", "\r\n") + "End;\r\n";
                        RunSql(sUpdateSql);
                        oFileSequence.oSteps.Clear();
                        panel1.Controls.Clear();
                        this.RefreshScreen();
                    }
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes the replace script to the chosen folder, named after the process. Cancelling
        /// leaves SelectedPath empty, so nothing is written.
        /// </summary>
        private void exportToolStripMenuItem_Click(object sender, EventArgs e) {
            FolderBrowserDialog oFolderBrowserDialog1 = new FolderBrowserDialog();
            oFolderBrowserDialog1.ShowDialog(this);
            if (oFolderBrowserDialog1.SelectedPath.Length > 0) {
                string sSql = GetSaveCommand();
                using (StreamWriter writer = new StreamWriter(oFolderBrowserDialog1.SelectedPath + "\\" + tstbName.Text + ".sql", false)) {
                    writer.Write(sSql);
                }
            }
        }
        /// <summary>
        /// Returns the highest process ID plus one, or -1 on error. An empty table gives a null
        /// max, which fails to convert and so also gives -1.
        /// </summary>
        private string GetNextId() {
            string sRes = "-1";
            string sSql = @"
select max(ID) 
from t_api_qd_process 
";
            sSql = CSqlString.TestType(sSql, this.GetConnectionType());
            DbCommand oDbCommand = null;
            DbDataReader oDataReader = null;
            try {
                oDbCommand = GetConnection().CreateCommand();
                oDbCommand.CommandText = sSql;
                oDbCommand.CommandType = CommandType.Text;
                oDataReader = oDbCommand.ExecuteReader();
                if (oDataReader.Read()) {
                    sRes = (Convert.ToInt32(oDataReader[0].ToString()) + 1).ToString();
                };
                oDataReader.Close();

            } catch (Exception ex) {
                WriteMessage(ex.ToString(), "GetNextId");
            } finally {
                if (oDataReader != null) oDataReader.Close();
                if (oDbCommand != null) oDbCommand.Dispose();
            }
            return sRes;
        }
        /// <summary>
        /// Same as GetNextId but limited to one process's steps; the process id is substituted
        /// unquoted.
        /// </summary>
        private string GetStepNextId(string sProcessId) {
            string sRes = "-1";
            string sSql = @"
select max(ID) 
from T_API_QD_PROCESS_STEP where PROCESS_ID=$PROCESS_ID$
";
            sSql = sSql.Replace("$PROCESS_ID$", sProcessId);
            sSql = CSqlString.TestType(sSql, this.GetConnectionType());
            try {
                DbCommand oDbCommand = GetConnection().CreateCommand();
                oDbCommand.CommandText = sSql;
                oDbCommand.CommandType = CommandType.Text;
                DbDataReader oDataReader = oDbCommand.ExecuteReader();
                if (oDataReader.Read()) {
                    sRes = (Convert.ToInt32(oDataReader[0].ToString()) + 1).ToString();
                };
                oDataReader.Close();

            } catch (Exception ex) {
                WriteMessage(ex.ToString(), "GetStepNextId");
            }
            return sRes;
        }
        /// <summary>
        /// Makes a copy by text replacement on the save script: each (id, and ID=id; becomes the
        /// next process ID, and every occurrence of the quoted name gains Clone. With id 12 and
        /// next id 13, values(12, becomes values(13,. The copy is written to the database but not
        /// opened.
        /// </summary>
        private void cloneToolStripMenuItem_Click(object sender, EventArgs e) {
            string sClone = GetSaveCommand();
            string sNextId = GetNextId();
            sClone = sClone.Replace("(" + sId + ",", "(" + sNextId + ",");
            sClone = sClone.Replace("ID=" + sId + ";", "ID=" + sNextId + ";");
            sClone = sClone.Replace(tstbName.Text.Replace("'", "''"), tstbName.Text.Replace("'", "''") + "Clone");
            sClone = "Begin\r\n" + sClone.Replace("\n", "\r\n") + "End;\r\n";
            RunSql(sClone);
        }

        /// <summary>
        /// Puts the focused step's copy SQL on the clipboard. Both paste handlers expect it to
        /// start with the step insert prefix and to contain the id placeholders.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e) {
            CStep oStep = FindFocusStep();
            if (oStep == null) {
                WriteMessage("Select a step", "copyToolStripMenuItem_Click");
                return;
            }
            Clipboard.Clear();
            Clipboard.SetText(oStep.ToCopySql());
        }

        /// <summary>
        /// Same paste path as the panel branch of toolStripMenuItem3_Click, for the step menu.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e) {
            string sClip = Clipboard.GetText();
            if (sClip.Length > 33) {
                if (sClip.Substring(0, 33) == "insert into T_API_QD_PROCESS_STEP") {
                    string sNextId = GetNextStepId();
                    sClip = sClip.Replace("$ProcessId$", tstbId.Text);
                    sClip = sClip.Replace("$StepId$", sNextId);
                    sClip = "Begin\r\n" + sClip.Replace("\n", "\r\n") + "End;\r\n";
                    RunSql(sClip);
                    RefreshScreen();
                }
            }
        }

        /// <summary>
        /// Opens the HTML log for the current run number from the settings log folder. Failures are
        /// ignored.
        /// </summary>
        private void toolStripButton5_Click_1(object sender, EventArgs e) {
            long iRunNum = Convert.ToInt64(oIni.IniReadValue("Settings", "RunNum", "0"));
            String sLogPath = oIni.IniReadValue("Settings", "LogFolder", @"C:\Zalvetra\Sequence\Logs\");
            string sNewFile = sLogPath + @"Run-" + iRunNum.ToString() + ".html";
            ProcessStartInfo pInfo = new ProcessStartInfo(sNewFile);
            pInfo.WindowStyle = ProcessWindowStyle.Maximized;
            try {
                Process.Start(pInfo);
            } catch (Exception ex) {
            }
        }


        /// <summary>
        /// The tooltip names the next action. The new setting is applied through a save and reload,
        /// which ends in UpdateLines.
        /// </summary>
        private void toolStripButton7_Click(object sender, EventArgs e) {
            if (this.toolStripButton7.ToolTipText == "Show Lines") {
                this.toolStripButton7.ToolTipText = "Hide Lines";
                m_bShowLines = true;
            } else {
                this.toolStripButton7.ToolTipText = "Show Lines";
                m_bShowLines = false;
            }
            CheckToSave();
            Cursor.Current = Cursors.WaitCursor;
            RefreshScreen();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Moves every step control 120 pixels down and stores the new Y. Lines are not redrawn and
        /// nothing is saved here.
        /// </summary>
        private void allDownToolStripMenuItem_Click(object sender, EventArgs e) {
            foreach (CStep oStep in oFileSequence.oSteps) {
                panel1.Controls[oStep.GetControlName()].Top += 120;
                oStep.SetDisplayValue("Y", panel1.Controls[oStep.GetControlName()].Top.ToString());
            }
        }

        /// <summary>
        /// Returns New, or the first free name of New1, New2 and so on among in-memory steps.
        /// NewStep reloads after each insert, so the IF item's second call sees New taken and gets
        /// New1.
        /// </summary>
        private string MakeUniqueNewName() {
            string sName = "New";
            int iLoop = 1;
            CStep oStepFound = oFileSequence.oSteps.Find(element => element.sName == sName);
            while (oStepFound != null) {
                sName = "New" + iLoop.ToString();
                oStepFound = oFileSequence.oSteps.Find(element => element.sName == sName);
                iLoop++;
            }
            return sName;
        }

        /// <summary>
        /// The new-step items place the step at the context menu's Top and Left, which NewStep
        /// snaps to the grid.
        /// </summary>
        private void qDStepToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "QueryDef");
        }

        /// <summary>
        /// Adds an IF step and its END IF 300 pixels to the right.
        /// </summary>
        private void ifStepToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "IF");
            NewStep(iTop, iLeft + 300, MakeUniqueNewName(), "END IF");
        }

        /// <summary>
        /// Adds a FOR step and its END FOR 300 pixels to the right.
        /// </summary>
        private void whileToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "FOR");
            NewStep(iTop, iLeft + 300, MakeUniqueNewName(), "END FOR");
        }

        private void queryDefUpdateToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "QueryDefUpdate");
        }

        private void queryDefProcessToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "QueryDefProcess");
        }

        private void calculationToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "Calculation");
        }

        private void constantToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "Constants");
        }

        private void textCommentToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "TextComment");
        }

        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {

        }

        private void inputToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "Input");
        }

        private void outputToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "Output");
        }

        /// <summary>
        /// Looks up a process ID by exact name, doubling single quotes. It returns an empty string
        /// when nothing matches or on error.
        /// </summary>
        private string GetProcessId(string sQueryName) {
            string sRes = "";
            string sSql = @"
select ID from T_API_QD_PROCESS 
where name = '$sQueryName$'";
            sSql = sSql.Replace("$sQueryName$", (sQueryName ?? "").Replace("'", "''"));
            try {
                DbCommand oDbCommand = GetConnection().CreateCommand();
                oDbCommand.CommandText = sSql;
                oDbCommand.CommandType = CommandType.Text;
                DbDataReader oDataReader = oDbCommand.ExecuteReader();
                if (oDataReader.Read()) {
                    sRes = oDataReader[0].ToString();
                };
                oDataReader.Close();
            } catch (Exception ex) {
                WriteMessage(ex.ToString(), "GetProcessId");
            }
            return sRes;
        }

        /// <summary>
        /// For a QueryDefProcess step, opens the process its query name refers to through the main
        /// form.
        /// </summary>
        private void openProcessToolStripMenuItem_Click(object sender, EventArgs e) {
            CStep oStep = FindFocusStep();
            if (oStep == null) {
                WriteMessage("Select a step", "openProcessToolStripMenuItem_Click");
                return;
            }
            if (oStep.sType == "QueryDefProcess") {
                string sNewSequenceId = GetProcessId(oStep.sQueryName);
                Program.mf.OpenProcess(sNewSequenceId);
            }

        }

        /// <summary>
        /// On every close, writes the replace script with LF line endings to AutoBackup plus the id
        /// plus .sql in the configured backup folder.
        /// </summary>
        private void FrmSequence2_FormClosing(object sender, FormClosingEventArgs e) {
            WriteMessage("Auto backup", "");
            string sSql = GetSaveCommand();
            sSql = sSql.Replace("\r\n", "\n");
            string sPath = oIni.IniReadValue("Settings", "AutoBackupFolder");
            using (StreamWriter writer = new StreamWriter(sPath + @"AutoBackup" + sId + ".sql", false)) {
                writer.Write(sSql + "\n");
            }
        }

        /// <summary>
        /// Adds a FOR LIST step and its END FOR LIST 300 pixels to the right.
        /// </summary>
        private void fORLISTToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "FOR LIST");
            NewStep(iTop, iLeft + 300, MakeUniqueNewName(), "END FOR LIST");
        }

        private void mapToolStripMenuItem_Click(object sender, EventArgs e) {
            int iTop = contextMenuStrip2.Top;
            int iLeft = contextMenuStrip2.Left;
            NewStep(iTop, iLeft, MakeUniqueNewName(), "Map");
        }
    }
}
