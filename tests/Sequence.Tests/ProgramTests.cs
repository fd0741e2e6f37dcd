/*
 * End-to-end tests that drive the sequence editor by calling its menu and button handlers
 * directly, then check the window's state and the rows stored in the process tables. Most tests
 * build their data through Env, often a three-step process from Demo under a fresh ID. They do
 * their UI work inside Ui.Run and query the database afterwards. Every window hangs off one shared
 * MDI parent created by Mdi, and the helpers reach controls and private fields by name, so
 * renaming a designer field or handler breaks the lookup. Dialog handlers are always set before
 * the click that shows the dialog.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CSequence;
using Microsoft.VisualBasic.PowerPacks;
using Xunit;

namespace Sequence.Tests
{
    // The program as a user drives it: Program/MDISequence, FrmSequence2 and its menus' handlers
    public class ProgramTests
    {
        /// <summary>
        /// Creates the parent with no arguments on first use and keeps it in Program.mf, so all
        /// tests share it along with every child window they opened; the command-line test builds
        /// its own parent instead.
        /// </summary>
        public static MDISequence Mdi()
        {
            if (Program.mf == null)
            {
                Program.mf = new MDISequence(new string[0]);
                Program.mf.Show();
            }
            return Program.mf;
        }

        /// <summary>
        /// Matches on the ID box text; Last takes the newest window when a process is open twice in
        /// the shared parent, and throws if none matches. The cast assumes every child is an
        /// FrmSequence2.
        /// </summary>
        public static FrmSequence2 Window(string sId)
        {
            return Mdi().MdiChildren.Cast<FrmSequence2>().Last(f => Ui.GetField<ToolStripTextBox>(f, "tstbId").Text == sId);
        }

        /// <summary>
        /// Relies on the new window already being among the children once OpenProcess returns.
        /// </summary>
        public static FrmSequence2 Open(int iProcess)
        {
            Mdi().OpenProcess(iProcess.ToString());
            return Window(iProcess.ToString());
        }

        // Const (Constants) -> Get (QueryDef, input Const>Policy) and a text comment
        public static int Demo(string sPrefix = "Demo")
        {
            // Lays out Const at X 15 and Get at X 300; Y is kept if set and is 15 otherwise, so
            // both sit at Y 15 and Note at Y 200. Each box is 200 by 110. Get's input points at
            // Const>Policy, which gives the tests a connecting line and the value P1. The process
            // is named prefix plus ID.
            using (DbConnection oConnection = Env.Open())
            {
                int iProcess = Env.NewProcessId();
                FileSequence oSeq = new FileSequence(oConnection);
                Env.Step(oSeq, oConnection, iProcess, "Const", "Constants").Out("Policy", "P1").SetDisplayValue("X", "15");
                Env.Step(oSeq, oConnection, iProcess, "Get", "QueryDef", "GetPolicy").In("PolicyNo", "Const>Policy").Out("Found", "/Root/GetPolicy/Row/PolicyNo/text()").SetDisplayValue("X", "300");
                Env.Step(oSeq, oConnection, iProcess, "Note", "TextComment").In("Text", "hello").SetDisplayValue("Y", "200");
                foreach (CStep oStep in oSeq.oSteps) { oStep.SetDisplayValue("Y", oStep.GetDisplayValue("Y", "15")); oStep.SetDisplayValue("Width", "200"); oStep.SetDisplayValue("Height", "110"); }
                Env.SaveProcess(oConnection, iProcess, sPrefix + iProcess, oSeq);
                return iProcess;
            }
        }

        /// <summary>
        /// Step boxes are named usStep plus the step ID and comment boxes txtComment plus the ID;
        /// the indexer gives null for an unknown name, which the delete test checks.
        /// </summary>
        public static Control Box(FrmSequence2 oFrm, string sName)
        {
            return Ui.GetField<Panel>(oFrm, "panel1").Controls[sName];
        }

        /// <summary>
        /// A mouse-down at (5,5) inside the box is how a step gets selected for delete, copy, run
        /// step and the other step actions.
        /// </summary>
        public static void Select(FrmSequence2 oFrm, string sName)
        {
            Ui.Mouse(Box(oFrm, sName), "MouseDown", 5, 5);
        }

        /// <summary>
        /// Errors, run progress and prompts such as Select a step all land in this box.
        /// </summary>
        public static string Messages(FrmSequence2 oFrm)
        {
            return Ui.GetField<RichTextBox>(oFrm, "rtbErrors").Text;
        }

        /// <summary>
        /// The live list in the window's FileSequence, so UI changes show here without a reload.
        /// </summary>
        public static List<CStep> Steps(FrmSequence2 oFrm)
        {
            return Ui.GetField<FileSequence>(oFrm, "oFileSequence").oSteps;
        }

        /// <summary>
        /// Scalar results come back as strings, so counts and IDs are compared as text.
        /// </summary>
        public static string Db(string sSql)
        {
            using (DbConnection oConnection = Env.Open()) return Env.Scalar(oConnection, sSql);
        }

        /// <summary>
        /// The parent must open its connection, report its type and connect the wiki when it is
        /// shown.
        /// </summary>
        [Fact]
        public void Start_connects_to_the_database()
        {
            Ui.Run(() =>
            {
                Assert.Equal(System.Data.ConnectionState.Open, Mdi().GetConnection().State);
                Assert.Equal("PostgreSQL", Mdi().GetConnectionType());
                Assert.True(Mdi().GetWiki().bConnected);
            });
        }

        /// <summary>
        /// Open by name asks for the name in FrmGetValues; the window that opens must hold the
        /// three saved steps in order and show that name.
        /// </summary>
        [Fact]
        public void Open_by_name_from_the_file_menu()
        {
            int iProcess = Demo();
            Ui.Run(() =>
            {
                Ui.OnDialog<FrmGetValues>(f => { f.Controls["txtValue0"].Text = "Demo" + iProcess; ((Button)f.Controls["cmdOk"]).PerformClick(); });
                Ui.Click(Mdi(), "openToolStripMenuItem_Click");
                FrmSequence2 oFrm = Window(iProcess.ToString());
                Assert.Equal(new[] { "Const", "Get", "Note" }, Steps(oFrm).Select(s => s.sName));
                Assert.Equal("Demo" + iProcess, Ui.GetField<ToolStripTextBox>(oFrm, "tstbName").Text);
            });
        }

        /// <summary>
        /// The only input is ?, and the arguments name the process and give PolicyNo=P7. After the
        /// child appears, the input must be P7 and so must Get's output, which shows the command
        /// line also ran the process. This separate parent is closed at the end.
        /// </summary>
        [Fact]
        public void Command_line_opens_sets_the_input_and_runs()
        {
            int iProcess;
            using (DbConnection oConnection = Env.Open())
            {
                iProcess = Env.NewProcessId();
                FileSequence oSeq = new FileSequence(oConnection);
                Env.Step(oSeq, oConnection, iProcess, "Get", "QueryDef", "GetPolicy").In("PolicyNo", "?").Out("Found", "/Root/GetPolicy/Row/PolicyNo/text()");
                Env.SaveProcess(oConnection, iProcess, "Cmd" + iProcess, oSeq);
            }
            Ui.Run(() =>
            {
                MDISequence oMdi = new MDISequence(new[] { "Cmd" + iProcess, "PolicyNo=P7" });
                oMdi.Show();
                for (int i = 0; i < 50 && oMdi.MdiChildren.Length == 0; i++) Application.DoEvents(); // Shown runs the command line
                FrmSequence2 oFrm = (FrmSequence2)oMdi.MdiChildren[0];
                Assert.Equal("P7", Steps(oFrm)[0].lInputs[0].sValue);
                Assert.Equal("P7", Steps(oFrm)[0].lOutputs[0].sCalValue);
                oMdi.Close();
            });
        }

        /// <summary>
        /// The second save must update the process made by the first, and the Constant item added
        /// afterwards must be stored without another save. The result is one process row and one
        /// step row, and the shown ID is the highest with that name.
        /// </summary>
        [Fact]
        public void New_process_saved()
        {
            string sName = "New" + Env.NewProcessId();
            string sId = "";
            Ui.Run(() =>
            {
                Ui.Click(Mdi(), "newToolStripMenuItem_Click");
                // Assumes New adds its window last.
                FrmSequence2 oFrm = (FrmSequence2)Mdi().MdiChildren.Last();
                Ui.GetField<ToolStripTextBox>(oFrm, "tstbName").Text = sName;
                Ui.Click(oFrm, "tsbSave_Click");
                sId = Ui.GetField<ToolStripTextBox>(oFrm, "tstbId").Text;
                Ui.Click(oFrm, "tsbSave_Click");
                Ui.Click(oFrm, "constantToolStripMenuItem_Click");
            });
            Assert.Equal(Db("select max(ID) from T_API_QD_PROCESS where NAME='" + sName + "'"), sId);
            Assert.Equal("1", Db("select count(*) from T_API_QD_PROCESS where NAME='" + sName + "'"));
            Assert.Equal("1", Db("select count(*) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + sId));
        }

        /// <summary>
        /// The line runs from Get's left edge (300) to Const's right edge (15 + 200 = 215), at
        /// Get's top of 15 plus its PolicyNo input offset. toolStripButton7 toggles lines, and the
        /// second check looks the line up again instead of reusing oShape. toolStripButton4 toggles
        /// the boxes between values and names.
        /// </summary>
        [Fact]
        public void Display_boxes_comment_lines_and_values()
        {
            int iProcess = Demo();
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Control[] arrControls = Ui.GetField<Panel>(oFrm, "panel1").Controls.Cast<Control>().ToArray();
                usStep oGet = (usStep)Box(oFrm, "usStep2");
                Assert.Equal("Get", oGet.Text);
                Assert.Equal(300, oGet.Left);
                Assert.Equal("hello", Box(oFrm, "txtComment3").Text);
                ShapeContainer oLine = arrControls.OfType<ShapeContainer>().Single();
                Assert.StartsWith("LineConnection_2.", oLine.Name);
                LineShape oShape = Ui.GetField<List<LineShape>>(oLine, "lShapes").Single();
                Assert.Equal(new[] { 300, 215 }, new[] { oShape.X1, oShape.X2 });
                Assert.Equal(15 + oGet.GetInputOffset("PolicyNo"), oShape.Y1);

                Ui.Click(oFrm, "toolStripButton7_Click");
                Assert.False(oShape.Visible);
                Ui.Click(oFrm, "toolStripButton7_Click");
                Assert.True(Ui.GetField<List<LineShape>>(Ui.GetField<Panel>(oFrm, "panel1").Controls.OfType<ShapeContainer>().Single(), "lShapes").Single().Visible);

                Ui.Click(oFrm, "toolStripButton4_Click");
                Assert.Equal(usStep.eShowType.Values, ((usStep)Box(oFrm, "usStep2")).ShowType);
                Ui.Click(oFrm, "toolStripButton4_Click");
                Assert.Equal(usStep.eShowType.Names, ((usStep)Box(oFrm, "usStep2")).ShowType);
            });
        }

        /// <summary>
        /// IF, while and FOR LIST each add a matching end step, so twelve clicks give 15 steps. The
        /// last is New14, and the text comment, twelfth in line, gets txtComment12. The count is
        /// read with no save click, so adding a step must store it.
        /// </summary>
        [Fact]
        public void Each_new_step_item_inserts_its_steps()
        {
            int iProcess = Env.NewProcessId();
            Db("insert into T_API_QD_PROCESS (ID,NAME) values (" + iProcess + ",'Empty" + iProcess + "')");
            string[] arrItems = { "qDStep", "queryDefUpdate", "queryDefProcess", "ifStep", "while", "fORLIST", "calculation", "constant", "textComment", "input", "output", "map" };
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                foreach (string sItem in arrItems) Ui.Click(oFrm, sItem + "ToolStripMenuItem_Click");
                Assert.Equal(new[] { "QueryDef", "QueryDefUpdate", "QueryDefProcess", "IF", "END IF", "FOR", "END FOR", "FOR LIST", "END FOR LIST", "Calculation", "Constants", "TextComment", "Input", "Output", "Map" },
                    Steps(oFrm).Select(s => s.sType));
                Assert.Equal("New14", Steps(oFrm)[14].sName);
                Assert.NotNull(Box(oFrm, "txtComment12"));
            });
            Assert.Equal("15", Db("select count(*) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + iProcess));
        }

        /// <summary>
        /// Step 1's four display rows are shifted to IDs 5 to 8. Renaming the step and adding an
        /// input Extra must mark the title with *, show the new name and store both after saving.
        /// No parameter ID of step 1 may appear twice.
        /// </summary>
        [Fact]
        public void Properties_change_is_saved()
        {
            int iProcess = Demo();
            Db("update T_API_QD_PROCESS_STEP_PARAMS set ID=ID+4 where PARAMS_TYPE='D' and STEP_ID=1 and PROCESS_ID=" + iProcess); // displays 5 to 8
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Select(oFrm, "usStep1");
                Ui.OnDialog<FrmProperties>(f =>
                {
                    f.txtName.Text = "Renamed";
                    f.dgvParams.Rows.Add("Input", "Extra", "v");
                    ((Button)f.Controls["cmdOk"]).PerformClick();
                });
                Ui.Click(oFrm, "toolStripButton1_Click");
                Assert.EndsWith("*", oFrm.Text);
                Assert.Equal("Renamed", Box(oFrm, "usStep1").Text);
                Ui.Click(oFrm, "saveToolStripMenuItem_Click");
            });
            Assert.Equal("Renamed", Db("select NAME from T_API_QD_PROCESS_STEP where ID=1 and PROCESS_ID=" + iProcess));
            Assert.Equal("v", Db("select PARAMS_VALUE from T_API_QD_PROCESS_STEP_PARAMS where NAME='Extra' and PROCESS_ID=" + iProcess));
            Assert.Equal("0", Db("select count(*) from (select ID from T_API_QD_PROCESS_STEP_PARAMS where STEP_ID=1 and PROCESS_ID=" + iProcess + " group by ID having count(*) > 1) d"));
        }

        /// <summary>
        /// The drag is 23 right and 11 down from (15,15), and the box must land at (35,25).
        /// Widening then gives 205, and down moves Y from 25 to 30. After allDown and a save, X 35,
        /// Y 150 and Width 205 are expected.
        /// </summary>
        [Fact]
        public void Move_size_and_save()
        {
            int iProcess = Demo();
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Control oBox = Box(oFrm, "usStep1");
                Ui.Mouse(oBox, "MouseDown", 10, 10);
                Ui.Mouse(oBox, "MouseMove", 33, 21);
                Ui.Mouse(oBox, "MouseUp", 33, 21);
                Assert.Equal(new[] { 35, 25 }, new[] { oBox.Left, oBox.Top });
                Ui.Click(oFrm, "incWidthToolStripMenuItem_Click");
                Ui.Click(oFrm, "downToolStripMenuItem_Click");
                Assert.Equal(new[] { 205, 30 }, new[] { oBox.Width, oBox.Top });
                Ui.Click(oFrm, "allDownToolStripMenuItem_Click");
                Ui.Click(oFrm, "tsbSave_Click");
            });
            Assert.Equal("35", Db("select PARAMS_VALUE from T_API_QD_PROCESS_STEP_PARAMS where PARAMS_TYPE='D' and NAME='X' and STEP_ID=1 and PROCESS_ID=" + iProcess));
            Assert.Equal("150", Db("select PARAMS_VALUE from T_API_QD_PROCESS_STEP_PARAMS where PARAMS_TYPE='D' and NAME='Y' and STEP_ID=1 and PROCESS_ID=" + iProcess));
            Assert.Equal("205", Db("select PARAMS_VALUE from T_API_QD_PROCESS_STEP_PARAMS where PARAMS_TYPE='D' and NAME='Width' and STEP_ID=1 and PROCESS_ID=" + iProcess));
        }

        /// <summary>
        /// Delete needs a selection; once Get is deleted, Const and Note must remain stored in ID
        /// order without a save click.
        /// </summary>
        [Fact]
        public void Delete_a_step_and_select_a_step_first()
        {
            int iProcess = Demo();
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Ui.Click(oFrm, "deleteToolStripMenuItem_Click");
                Assert.StartsWith("Select a step", Messages(oFrm));
                Select(oFrm, "usStep2");
                Ui.Click(oFrm, "deleteToolStripMenuItem_Click");
                Assert.Null(Box(oFrm, "usStep2"));
            });
            Assert.Equal("Const,Note", Db("select string_agg(NAME, ',' order by ID) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + iProcess));
        }

        /// <summary>
        /// Pasting the copied Get must add box 4 named Get-Copy and store its Const&gt;Policy input
        /// under step ID 4 at once.
        /// </summary>
        [Fact]
        public void Copy_then_paste_a_step()
        {
            int iProcess = Demo();
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Select(oFrm, "usStep2");
                Ui.Click(oFrm, "copyToolStripMenuItem_Click");
                Ui.Click(oFrm, "pasteToolStripMenuItem_Click");
                Assert.Equal("Get-Copy", Box(oFrm, "usStep4").Text);
            });
            Assert.Equal("Const>Policy", Db("select PARAMS_VALUE from T_API_QD_PROCESS_STEP_PARAMS where PARAMS_TYPE='I' and STEP_ID=4 and PROCESS_ID=" + iProcess));
        }

        /// <summary>
        /// With two steps named Get, moving Const down must give the ID order Get, Const, Get. All
        /// 15 parameter rows must be kept (5 + 6 + 4), and Get's input must move to ID 1. Down on
        /// the first Get box must change only that step's Y, by 5.
        /// </summary>
        [Fact]
        public void Reorder_renumbers_and_saves()
        {
            int iProcess = Demo();
            Db("update T_API_QD_PROCESS_STEP set NAME='Get' where ID=3 and PROCESS_ID=" + iProcess); // the comment has the name of step 2
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Ui.OnDialog<FrmReorder>(f =>
                {
                    f.lstSteps.SelectedIndex = 0;
                    ((Button)f.Controls["cmdDown"]).PerformClick();
                    ((Button)f.Controls["cmdOk"]).PerformClick();
                });
                Ui.Click(oFrm, "reorderToolStripMenuItem_Click");
                CStep oGet = Steps(oFrm).Find(s => s.sName == "Get"), oConst = Steps(oFrm).Find(s => s.sName == "Const");
                string[] arrY = { oGet.GetDisplayValue("Y", ""), oConst.GetDisplayValue("Y", "") };
                Ui.Mouse(Ui.GetField<Panel>(oFrm, "panel1").Controls.OfType<usStep>().First(b => b.Text == "Get"), "MouseDown", 5, 5);
                Ui.Click(oFrm, "downToolStripMenuItem_Click");
                Assert.Equal(new[] { (Convert.ToInt32(arrY[0]) + 5).ToString(), arrY[1] }, new[] { oGet.GetDisplayValue("Y", ""), oConst.GetDisplayValue("Y", "") });
            });
            Assert.Equal("Get,Const,Get", Db("select string_agg(NAME, ',' order by ID) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + iProcess));
            Assert.Equal("15", Db("select count(*) from T_API_QD_PROCESS_STEP_PARAMS where PROCESS_ID=" + iProcess));
            Assert.Equal("Const>Policy", Db("select PARAMS_VALUE from T_API_QD_PROCESS_STEP_PARAMS where PARAMS_TYPE='I' and STEP_ID=1 and PROCESS_ID=" + iProcess));
        }

        /// <summary>
        /// The malformed file must only add a message naming Broken. The others add FindClient,
        /// then Benefit as a ChildUpdateQueryDef, then Policy reading Benefit&gt;XmlBody, so the
        /// child comes before its parent. After saving there are the three Demo steps plus these
        /// three.
        /// </summary>
        [Fact]
        public void Import_request_files_dropped_on_the_panel()
        {
            int iProcess = Demo();
            string sDir = Path.Combine(Path.GetTempPath(), "import" + iProcess);
            Directory.CreateDirectory(sDir);
            File.WriteAllText(Path.Combine(sDir, "QueryIn.xml"), Env.QueryDefXml("Pkg.FindClient", "<Surname>Smith</Surname><First>Jo</First>"));
            File.WriteAllText(Path.Combine(sDir, "UpdateIn.xml"), "<?xml version=\"1.0\" encoding=\"UTF8\"?><Root><XMLHeader><MethodName>Update</MethodName></XMLHeader><XMLBody><Updates><Update Mode=\"Add\" Name=\"Pkg.Policy\"><PolicyNo>P1</PolicyNo><Benefit Mode=\"Add\" Name=\"Pkg.Benefit\"><Code>B1</Code></Benefit></Update></Updates></XMLBody></Root>");
            File.WriteAllText(Path.Combine(sDir, "BadIn.xml"), "<Root><Broken>");
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                foreach (string sFile in new[] { "QueryIn.xml", "UpdateIn.xml", "BadIn.xml" })
                    Ui.Call(oFrm, "panel1_DragDrop", null, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { Path.Combine(sDir, sFile) }), 0, 100, 100, DragDropEffects.Copy, DragDropEffects.Copy));
                Assert.Contains("Broken", Messages(oFrm));
                List<CStep> lSteps = Steps(oFrm);
                Assert.Equal(new[] { "FindClient", "Benefit", "Policy" }, lSteps.Skip(3).Select(s => s.sName));
                Assert.Equal("Smith", lSteps[3].GetInputValue("Surname"));
                Assert.Equal("ChildUpdateQueryDef", lSteps[4].sType);
                Assert.Equal("B1", lSteps[4].GetInputValue("Code"));
                Assert.Equal("Benefit>XmlBody", lSteps[5].GetInputValue("@Benefit"));
                Ui.Click(oFrm, "tsbSave_Click");
            });
            Assert.Equal("6", Db("select count(*) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + iProcess));
        }

        /// <summary>
        /// The apostrophe in the name must be doubled inside the export's SQL literals. The export
        /// script starts by deleting the process row, and Clone must save a copy named with Clone
        /// appended that has all three steps.
        /// </summary>
        [Fact]
        public void Export_and_clone()
        {
            int iProcess = Demo("O'Exp");
            string sDir = Path.Combine(Path.GetTempPath(), "export" + iProcess);
            Directory.CreateDirectory(sDir);
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Ui.OnDialog(f =>
                {
                    // Finds a FolderBrowserDialog among the shown form's instance fields and
                    // returns false when it has none.
                    FolderBrowserDialog oDialog = f.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                        .Select(x => x.GetValue(f)).OfType<FolderBrowserDialog>().FirstOrDefault();
                    if (oDialog == null) return false;
                    oDialog.SelectedPath = sDir;
                    f.DialogResult = DialogResult.OK;
                    return true;
                });
                Ui.Click(oFrm, "exportToolStripMenuItem_Click");
                Ui.Click(oFrm, "cloneToolStripMenuItem_Click");
            });
            string sSql = File.ReadAllText(Path.Combine(sDir, "O'Exp" + iProcess + ".sql"));
            Assert.StartsWith("delete from T_API_QD_PROCESS where ID=" + iProcess + ";", sSql);
            // The name appears here with its apostrophe doubled.
            Assert.Contains("insert into T_API_QD_PROCESS (ID,NAME) values(" + iProcess + ",'O''Exp" + iProcess + "' );", sSql);
            Assert.Contains("'Get',1 ,'GetPolicy'", sSql);
            string sClone = Db("select ID from T_API_QD_PROCESS where NAME='O''Exp" + iProcess + "Clone'");
            Assert.Equal("3", Db("select count(*) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + sClone));
        }

        /// <summary>
        /// toolStripButton3 must clear calculated outputs, and toolStripButton6 must reload so that
        /// a step inserted straight into the table appears as usStep4.
        /// </summary>
        [Fact]
        public void Refresh_and_clear()
        {
            int iProcess = Demo();
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Steps(oFrm)[0].lOutputs[0].sCalValue = "old";
                Ui.Click(oFrm, "toolStripButton3_Click");
                Assert.Equal("", Steps(oFrm)[0].lOutputs[0].sCalValue);
                Db("insert into T_API_QD_PROCESS_STEP (PROCESS_ID,ID,NAME,TYPE,QUERY_NAME,STEP_MODE) values (" + iProcess + ",4,'Changed',0,'','None')");
                Ui.Click(oFrm, "toolStripButton6_Click");
                Assert.Equal("Changed", Box(oFrm, "usStep4").Text);
            });
        }

        /// <summary>
        /// The parent's QueryDefProcess step names the child process; Open Process on it must open
        /// the child in its own window.
        /// </summary>
        [Fact]
        public void Open_process_of_a_querydef_process_step()
        {
            int iChild = Demo("Child");
            int iProcess = Env.NewProcessId();
            using (DbConnection oConnection = Env.Open())
            {
                FileSequence oSeq = new FileSequence(oConnection);
                Env.Step(oSeq, oConnection, iProcess, "Call", "QueryDefProcess", "Child" + iChild);
                Env.SaveProcess(oConnection, iProcess, "Parent" + iProcess, oSeq);
            }
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Select(oFrm, "usStep1");
                Ui.Click(oFrm, "openProcessToolStripMenuItem_Click");
                Assert.Equal("Child" + iChild, Ui.GetField<ToolStripTextBox>(Window(iChild.ToString()), "tstbName").Text);
            });
        }

        /// <summary>
        /// Closing must also write an SQL backup named AutoBackup plus the ID that holds the typed
        /// text. Its path is the folder setting plus the file name by plain concatenation, so the
        /// setting must end with a separator.
        /// </summary>
        [Fact]
        public void Comment_text_saved_and_auto_backup_on_close()
        {
            int iProcess = Demo();
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                Box(oFrm, "txtComment3").Text = "typed";
                Ui.Click(oFrm, "tsbSave_Click");
                oFrm.Close();
            });
            Assert.Equal("typed", Db("select PARAMS_VALUE from T_API_QD_PROCESS_STEP_PARAMS where NAME='Text' and PROCESS_ID=" + iProcess));
            string sBackup = File.ReadAllText(Env.oIni.IniReadValue("Settings", "AutoBackupFolder") + "AutoBackup" + iProcess + ".sql");
            Assert.Contains("'Text','typed');", sBackup);
        }

        /// <summary>
        /// Show XML with no step selected writes Select a step. The menu handlers are called
        /// directly: the first must select all and the second copy to the clipboard. With the caret
        /// at the end, the third must leave the line there twice.
        /// </summary>
        [Fact]
        public void Message_box_menu()
        {
            int iProcess = Demo();
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = Open(iProcess);
                RichTextBox rtbErrors = Ui.GetField<RichTextBox>(oFrm, "rtbErrors");
                Ui.Click(oFrm, "showXMLToolStripMenuItem_Click");
                ContextMenuStrip oMenu = rtbErrors.ContextMenuStrip;
                typeof(ContextMenuStrip).GetField("source_control", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(oMenu, rtbErrors); // as a right click on it does
                Ui.Call(oFrm, "toolStripMenuItem1_Click", Ui.GetField<ToolStripMenuItem>(oFrm, "toolStripMenuItem1"), EventArgs.Empty);
                Assert.Equal(rtbErrors.Text, rtbErrors.SelectedText);
                Ui.Call(oFrm, "toolStripMenuItem2_Click", Ui.GetField<ToolStripMenuItem>(oFrm, "toolStripMenuItem2"), EventArgs.Empty);
                Assert.Equal(rtbErrors.Text, Clipboard.GetText());
                rtbErrors.Select(rtbErrors.TextLength, 0);
                Ui.Call(oFrm, "toolStripMenuItem3_Click", Ui.GetField<ToolStripMenuItem>(oFrm, "toolStripMenuItem3"), EventArgs.Empty);
                Assert.Equal("Select a step\nSelect a step\n", rtbErrors.Text.Replace("\r", ""));
            });
        }
    }
}
