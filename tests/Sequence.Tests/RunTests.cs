/*
 * Runs stored processes from their windows and checks step outputs, the message text, the HTML run
 * log and the request files it links to. Store saves the steps a caller builds under a fresh ID
 * and lays them out. Run answers the input prompt when given an answer and clicks the run button,
 * and Output reads a step's first calculated output. Windows, selection and messages come from the
 * ProgramTests helpers, so these windows share its MDI parent. The queue test changes the settings
 * file and writes both changed keys back in a finally block.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CSequence;
using Xunit;

namespace Sequence.Tests
{
    // Running a sequence from its window: Run/Cancel, Run Step, Show XML, Show Results, View Logs
    public class RunTests
    {
        /// <summary>
        /// Lays the steps out five to a row, with X at 15 plus 210 per column and Y at 15 plus 120
        /// per row, so index 7 lands at (435,135); each box is 200 by 110. The process is named
        /// prefix plus ID, which is how a QueryDefProcess step refers to it.
        /// </summary>
        private static int Store(Action<FileSequence, DbConnection, int> oSteps, string sPrefix = "Run")
        {
            using (DbConnection oConnection = Env.Open())
            {
                int iProcess = Env.NewProcessId();
                FileSequence oSeq = new FileSequence(oConnection);
                oSteps(oSeq, oConnection, iProcess);
                foreach (CStep oStep in oSeq.oSteps)
                {
                    int i = oSeq.oSteps.IndexOf(oStep);
                    oStep.SetDisplayValue("X", (15 + i % 5 * 210).ToString());
                    oStep.SetDisplayValue("Y", (15 + i / 5 * 120).ToString());
                    oStep.SetDisplayValue("Width", "200");
                    oStep.SetDisplayValue("Height", "110");
                }
                Env.SaveProcess(oConnection, iProcess, sPrefix + iProcess, oSeq);
                return iProcess;
            }
        }

        /// <summary>
        /// The answer is only registered when a prompt is expected; the returned text is the whole
        /// message box, not just this run's lines.
        /// </summary>
        private static string Run(FrmSequence2 oFrm, string sAnswer = null)
        {
            if (sAnswer != null)
                Ui.OnDialog<FrmGetValues>(f => { f.Controls["txtValue0"].Text = sAnswer; ((Button)f.Controls["cmdOk"]).PerformClick(); });
            Ui.Click(oFrm, "toolStripButton2_Click");
            return ProgramTests.Messages(oFrm);
        }

        /// <summary>
        /// Regex.Escape makes the count literal, so characters such as ' or ( are not read as
        /// pattern syntax.
        /// </summary>
        private static int Count(string sText, string sPart)
        {
            return Regex.Matches(sText, Regex.Escape(sPart)).Count;
        }

        /// <summary>
        /// Takes the first step with that name and its first output; an unknown name throws.
        /// </summary>
        private static string Output(FrmSequence2 oFrm, string sStep)
        {
            return ProgramTests.Steps(oFrm).Find(s => s.sName == sStep).lOutputs[0].sCalValue;
        }

        /// <summary>
        /// The prompt is answered with P7, and the sub process appends ! to its Name. If compares
        /// P7 with NOPE, so Skipped is passed over and the else branch sets Taken to P7-ok. FOR
        /// runs Loop 3 times. FOR LIST reads two tab-separated lines, so Join runs twice and ends
        /// at b2. Map looks up key b and gives second. Upd sends Child's Benefit and reads P7 back,
        /// and Call passes P7-ok to the sub process and gets P7-ok!.
        /// </summary>
        [Fact]
        public void Run_over_soap_covers_every_step_type()
        {
            string sList = Path.Combine(Path.GetTempPath(), "list" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(sList, "a\t1\nb\t2\n");
            int iSub = Store((q, c, p) =>
            {
                Env.Step(q, c, p, "Start2", "Input").In("Name", "?").Out("Name", "Input>Name");
                Env.Step(q, c, p, "End2", "Calculation").In("A", "Start2>Name").In("Op", "+").In("B", "!").Out("Greeting", "");
            }, "Sub");
            int iProcess = Store((q, c, p) =>
            {
                Env.Step(q, c, p, "Start", "Input").In("PolicyNo", "?").Out("PolicyNo", "Input>PolicyNo");
                Env.Step(q, c, p, "Const", "Constants").Out("Key", "b");
                Env.Step(q, c, p, "Get", "QueryDef", "GetPolicy").In("PolicyNo", "Start>PolicyNo").Out("Found", "/Root/GetPolicy/Row/PolicyNo/text()");
                Env.Step(q, c, p, "If", "IF").In("A", "Get>Found").In("Op", "==").In("B", "NOPE").Out("Result", "");
                Env.Step(q, c, p, "Skipped", "Constants").Out("X", "never");
                Env.Step(q, c, p, "Else", "ELSE");
                Env.Step(q, c, p, "Taken", "Calculation").In("A", "Get>Found").In("Op", "+").In("B", "-ok").Out("R", "");
                Env.Step(q, c, p, "EndIf", "END IF");
                Env.Step(q, c, p, "For", "FOR").In("Count", "3");
                Env.Step(q, c, p, "Loop", "Constants").Out("X", "1");
                Env.Step(q, c, p, "EndFor", "END FOR");
                Env.Step(q, c, p, "List", "FOR LIST").In("File", sList).Out("Letter", "").Out("Number", "");
                Env.Step(q, c, p, "Join", "Calculation").In("A", "List>Letter").In("Op", "+").In("B", "List>Number").Out("R", "");
                Env.Step(q, c, p, "EndList", "END FOR LIST");
                Env.Step(q, c, p, "Map", "Map").In("Key", "Const>Key").In("a", "first").In("b", "second").Out("Value", "");
                Env.Step(q, c, p, "Child", "ChildUpdateQueryDef", "Pkg.Benefit", "Add").In("Code", "Get>Found").Out("XmlBody", "Benefit");
                Env.Step(q, c, p, "Upd", "QueryDefUpdate", "SetPolicy", "Change").In("PolicyNo", "Start>PolicyNo").In("@Benefit", "Child>XmlBody").Out("Saved", "/Root/SetPolicy/Benefit/Code/text()");
                Env.Step(q, c, p, "Call", "QueryDefProcess", "Sub" + iSub).In("Name", "Taken>R").Out("Greeting", "");
            });
            // The run must take the next RunNum, store it back in the settings and use it to name
            // the HTML log.
            long iRunNum = Convert.ToInt64(Env.oIni.IniReadValue("Settings", "RunNum", "0")) + 1;
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = ProgramTests.Open(iProcess);
                string sMessages = Run(oFrm, "P7");
                Assert.Equal("P7", Output(oFrm, "Get"));
                Assert.Equal("P7-ok", Output(oFrm, "Taken"));
                Assert.Equal("", Output(oFrm, "Skipped"));
                Assert.Contains("Step 'Skipped' skipped due to if step", sMessages);
                Assert.Equal(3, Count(sMessages, "Running step 'Loop'"));
                Assert.Equal(2, Count(sMessages, "Running step 'Join'"));
                Assert.Equal("b2", Output(oFrm, "Join"));
                Assert.Equal("second", Output(oFrm, "Map"));
                Assert.Equal("P7", Output(oFrm, "Upd"));
                Assert.Equal("P7-ok!", Output(oFrm, "Call"));
                Assert.Contains("Started (RunNum:" + iRunNum + ")", sMessages);
                Assert.Contains("Greeting , P7-ok!", sMessages);
            });
            Assert.Equal(iRunNum.ToString(), Env.oIni.IniReadValue("Settings", "RunNum"));
            // Every Input.xml or Output.xml link in the log must resolve against the log's folder.
            // Loop must have three rows and Skipped none, and the request sent by Upd must contain
            // the Benefit built by Child, with id 0.
            string sHtmlFile = Path.GetFullPath(Env.oIni.IniReadValue("Settings", "LogFolder") + "Run-" + iRunNum + ".html");
            string sHtml = File.ReadAllText(sHtmlFile);
            MatchCollection oLinks = Regex.Matches(sHtml, @"<a href=""([^""]+)"">(Input|Output).xml");
            Assert.NotEmpty(oLinks);
            foreach (Match oLink in oLinks) Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(sHtmlFile), oLink.Groups[1].Value)), oLink.Groups[1].Value);
            Assert.Equal(3, Count(sHtml, "<TD>Loop</TD>"));
            Assert.Equal(0, Count(sHtml, "<TD>Skipped</TD>"));
            string sInXml = Regex.Match(sHtml, @"<TD>Upd</TD>.*?<a href=""([^""]+)"">Input.xml", RegexOptions.Singleline).Groups[1].Value;
            Assert.Contains("<Benefit Mode=\"Add\" Name=\"Pkg.Benefit\" id=\"0\">", File.ReadAllText(sInXml));
        }

        /// <summary>
        /// The first process must run fully over the queue. The second starts with an update while
        /// the queue manager is QM.DOWN. That run must still finish, report the manager on the
        /// console and leave After empty, and running Get alone must give nothing either.
        /// </summary>
        [Fact]
        public void Run_over_mq_and_with_the_queue_manager_down()
        {
            int iProcess = Store((q, c, p) =>
            {
                Env.Step(q, c, p, "Get", "QueryDef", "GetPolicy").In("PolicyNo", "M1").Out("Found", "/Root/GetPolicy/Row/PolicyNo/text()");
                Env.Step(q, c, p, "Upd", "QueryDefUpdate", "SetPolicy", "Change").In("PolicyNo", "Get>Found").Out("Saved", "/Root/SetPolicy/PolicyNo/text()");
                Env.Step(q, c, p, "After", "Constants").Out("Done", "yes");
            });
            int iDown = Store((q, c, p) =>
            {
                Env.Step(q, c, p, "Upd", "QueryDefUpdate", "SetPolicy", "Change").In("PolicyNo", "M2").Out("Saved", "/Root/SetPolicy/PolicyNo/text()");
                Env.Step(q, c, p, "After", "Constants").Out("Done", "yes");
                Env.Step(q, c, p, "Get", "QueryDef", "GetPolicy").In("PolicyNo", "M1").Out("Found", "/Root/GetPolicy/Row/PolicyNo/text()");
            });
            // Saved so the finally block can restore the manager name.
            string sManager = Env.oIni.IniReadValue("MQ", "QueueManager");
            try
            {
                Env.oIni.IniWriteValue("Settings", "Communication", "MQ");
                Ui.Run(() =>
                {
                    FrmSequence2 oFrm = ProgramTests.Open(iProcess);
                    Run(oFrm);
                    Assert.Equal("M1", Output(oFrm, "Upd"));
                    Assert.Equal("yes", Output(oFrm, "After"));

                    Env.oIni.IniWriteValue("MQ", "QueueManager", "QM.DOWN");
                    FrmSequence2 oDown = ProgramTests.Open(iDown);
                    // The queue error goes to the console, so Console.Out is captured for this run
                    // only and restored even if the run throws.
                    TextWriter oConsole = Console.Out;
                    StringWriter oReport = new StringWriter();
                    Console.SetOut(oReport);
                    try { Run(oDown); } finally { Console.SetOut(oConsole); }
                    Assert.Contains("Queue manager 'QM.DOWN' is not running", oReport.ToString());
                    Assert.Contains("Finished at", ProgramTests.Messages(oDown));
                    Assert.Equal("", Output(oDown, "After"));
                    Select(oDown, "usStep3");
                    Ui.Click(oDown, "runStepToolStripMenuItem_Click");
                    Assert.Equal("", Output(oDown, "Get"));
                });
            }
            finally
            {
                Env.oIni.IniWriteValue("Settings", "Communication", "WebServices");
                Env.oIni.IniWriteValue("MQ", "QueueManager", sManager);
            }
        }

        private static void Select(FrmSequence2 oFrm, string sName) { ProgramTests.Select(oFrm, sName); }
        private static System.Collections.Generic.List<CStep> Steps(FrmSequence2 oFrm) { return ProgramTests.Steps(oFrm); }

        /// <summary>
        /// A second click on the run button, queued with Ui.Soon at 300 while the 200-pass loop
        /// runs, must cancel the run. Loop must have run at least once but fewer than 200 times,
        /// and the run must still report Finished at.
        /// </summary>
        [Fact]
        public void Cancel_stops_a_run()
        {
            int iProcess = Store((q, c, p) =>
            {
                Env.Step(q, c, p, "For", "FOR").In("Count", "200");
                Env.Step(q, c, p, "Loop", "Constants").Out("X", "1");
                Env.Step(q, c, p, "EndFor", "END FOR");
            });
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = ProgramTests.Open(iProcess);
                Ui.Soon(() => Ui.Click(oFrm, "toolStripButton2_Click"), 300);
                string sMessages = Run(oFrm);
                Assert.InRange(Count(sMessages, "Running step 'Loop'"), 1, 199);
                Assert.Contains("Finished at", sMessages);
            });
        }

        /// <summary>
        /// Result menus need a selected step. Running step 2 alone gives Found P1 from Const and
        /// writes files under TempFolder named by RunNum, the process ID, step 2 and In.xml or
        /// Out.xml. Show Results must show that request and exactly the saved response, and Show
        /// XML must show a QueryDef header with the configured user and token. The new IF becomes
        /// step 4, with END IF as 5, so the update step is 6, and its XML is an empty Update
        /// element with its name.
        /// </summary>
        [Fact]
        public void Run_step_show_xml_and_show_results()
        {
            int iProcess = ProgramTests.Demo();
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = ProgramTests.Open(iProcess);
                Ui.Click(oFrm, "sequenceResultsToolStripMenuItem_Click");
                Assert.StartsWith("Select a step", ProgramTests.Messages(oFrm));
                Select(oFrm, "usStep2");
                Ui.Click(oFrm, "runStepToolStripMenuItem_Click");
                Assert.Contains("    Found : P1", ProgramTests.Messages(oFrm));
                string sFile = Env.oIni.IniReadValue("Settings", "TempFolder") + Env.oIni.IniReadValue("Settings", "RunNum") + "-" + iProcess + "-2-";
                Assert.Contains("<PolicyNo>P1</PolicyNo>", File.ReadAllText(sFile + "In.xml"));

                string sIn = null, sOut = null;
                Ui.OnDialog<Results>(f => { sIn = f.txtIn.Text; sOut = f.txtOut.Text; f.Close(); });
                Ui.Click(oFrm, "showResultsToolStripMenuItem_Click");
                Assert.Contains("<Query Name=\"GetPolicy\"", sIn);
                Assert.Equal(File.ReadAllText(sFile + "Out.xml"), sOut);

                Ui.OnDialog<Results>(f => { sIn = f.txtIn.Text; f.Close(); });
                Ui.Click(oFrm, "showXMLToolStripMenuItem_Click");
                Assert.Contains("<MethodName>QueryDef</MethodName><UserName>sequence</UserName><Token>SEQUENCE-TOKEN</Token>", sIn);

                Ui.Click(oFrm, "ifStepToolStripMenuItem_Click");
                Select(oFrm, "usStep4");
                Ui.Click(oFrm, "runStepToolStripMenuItem_Click");
                Assert.Contains("If returned", ProgramTests.Messages(oFrm));
                Ui.Click(oFrm, "queryDefUpdateToolStripMenuItem_Click");
                Select(oFrm, "usStep6");
                Ui.OnDialog<Results>(f => { sIn = f.txtIn.Text; f.Close(); });
                Ui.Click(oFrm, "showXMLToolStripMenuItem_Click");
                Assert.Contains("<MethodName>Update</MethodName>", sIn);
                Assert.Contains("<Update  Name=\"New2\"></Update>", sIn);
            });
        }

        /// <summary>
        /// Both operators mean not equal: x and y differ, so If outputs True, the if branch sets
        /// Taken, and the else branch leaves Skipped empty.
        /// </summary>
        [Theory]
        [InlineData("!=")]
        [InlineData("<>")]
        public void Run_rules_if_not_equal_runs_the_if_branch(string sOp)
        {
            int iProcess = Store((q, c, p) =>
            {
                Env.Step(q, c, p, "If", "IF").In("A", "x").In("Op", sOp).In("B", "y").Out("Result", "");
                Env.Step(q, c, p, "Taken", "Constants").Out("X", "yes");
                Env.Step(q, c, p, "Else", "ELSE");
                Env.Step(q, c, p, "Skipped", "Constants").Out("X", "never");
                Env.Step(q, c, p, "EndIf", "END IF");
            });
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = ProgramTests.Open(iProcess);
                Run(oFrm);
                Assert.Equal("True", Output(oFrm, "If"));
                Assert.Equal("yes", Output(oFrm, "Taken"));
                Assert.Equal("", Output(oFrm, "Skipped"));
            });
        }

        /// <summary>
        /// Last's ID is set to 5 after it is built, so the run must carry on past the absent IDs
        /// and give Last its output.
        /// </summary>
        [Fact]
        public void Run_rules_step_ids_with_a_gap_all_run()
        {
            int iProcess = Store((q, c, p) =>
            {
                Env.Step(q, c, p, "First", "Constants").Out("X", "1");
                Env.Step(q, c, p, "Last", "Constants").Out("X", "2").sId = "5"; // steps 2 to 4 were deleted
            });
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = ProgramTests.Open(iProcess);
                Run(oFrm);
                Assert.Equal("2", Output(oFrm, "Last"));
            });
        }

        /// <summary>
        /// A reference to a step that does not exist must be reported with both the reference and
        /// the step input it came from. A QueryDef whose only input resolves to empty must send no
        /// request, which leaves sLastRunInXml empty, and the run must not reach After.
        /// </summary>
        [Fact]
        public void Run_rules_missing_step_and_empty_querydef_input()
        {
            int iProcess = Store((q, c, p) =>
            {
                Env.Step(q, c, p, "Calc", "Calculation").In("A", "Missing>X").In("Op", "+").In("B", "1").Out("R", "");
                Env.Step(q, c, p, "Empty", "Constants").Out("Nothing", "");
                Env.Step(q, c, p, "Get", "QueryDef", "GetPolicy").In("PolicyNo", "Empty>Nothing").Out("Found", "/Root/GetPolicy/Row/PolicyNo/text()");
                Env.Step(q, c, p, "After", "Constants").Out("Done", "yes");
            });
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = ProgramTests.Open(iProcess);
                string sMessages = Run(oFrm);
                Assert.Contains("Cant find (Missing>X) in (Calc.A)", sMessages);
                Assert.Equal("", Steps(oFrm)[2].sLastRunInXml);
                Assert.DoesNotContain("Running step 'After'", sMessages);
            });
        }
    }
}
