/*
 * Integration tests that run the library against the run folder. They cover MQ and SOAP round
 * trips with the ALIS server, and processes stored in PostgreSQL then loaded, run and copied
 * through FileSequence and CStep. They also cover a step kept as an XML file, the local step
 * types, the ini file and SQL conversion from Oracle to PostgreSQL. The server answers a query by
 * echoing its parameters as one row under ReturnCode 1, which several assertions compare with.
 * State is shared through Env, and the one test that switches Communication to MQ puts WebServices
 * back in a finally block.
 */
using System;
using System.Data.Common;
using System.IO;
using System.ServiceModel;
using CSequence;
using Ini;
using Xunit;

namespace Sequence.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void MQ_sends_and_gets_through_the_queue_manager()
        {
            IniFile oIni = Env.oIni;
            AlisV6MQ.CAlisV6MQ oMQ = new AlisV6MQ.CAlisV6MQ();
            Assert.True(oMQ.Init(oIni.IniReadValue("MQ", "Server"), oIni.IniReadValue("MQ", "QueueManager"), oIni.IniReadValue("MQ", "RequestQueue"), oIni.IniReadValue("MQ", "ResponseQueue"), oIni.IniReadValue("MQ", "Channel")));
            string sReply = oMQ.SendAndGetMessage(Env.QueryDefXml("Pkg.GetPolicy", "<PolicyNo>P1</PolicyNo>"));
            Assert.Equal("<Root><ReturnCode>1</ReturnCode><Pkg.GetPolicy><Row><PolicyNo>P1</PolicyNo></Row></Pkg.GetPolicy></Root>", sReply);
            // The depth text expected once the reply has been taken is "0.0".
            Assert.Equal("0.0", oMQ.displayQueueDepth());

            AlisV6MQ.CAlisV6MQ oLate = new AlisV6MQ.CAlisV6MQ();
            // A new name has no folder under the queue root, so the connection fails and Init
            // returns false instead of throwing.
            string sLate = "QM.LATE" + Guid.NewGuid().ToString("N");
            Assert.False(oLate.Init("127.0.0.1(1414)", sLate, "A", "B", "C"));
            IBM.WMQ.MQQueueManager.Start(sLate); // the queue manager comes up: the same settings connect now
            Assert.True(oLate.Init("127.0.0.1(1414)", sLate, "A", "B", "C"));
        }

        [Fact]
        public void Soap_sends_and_gets_from_the_url_given()
        {
            string sUrl = Env.oIni.IniReadValue("WebServices", "URL");
            // The escaped ampersand comes back still escaped, so the parameter travels as XML text
            // and is not decoded on the way.
            string sReply = new AlisV6Soap.CAlisV6Soap(sUrl).SendAndGetMessage(Env.QueryDefXml("Q1", "<A>x&amp;y</A>"));
            Assert.Equal("<Root><ReturnCode>1</ReturnCode><Q1><Row><A>x&amp;y</A></Row></Q1></Root>", sReply);

            // Two client classes from different namespaces are pointed at the same URL so that
            // both are exercised.
            var oClient = new CAlisV6Soap.ServiceReference1.AlisWebServicePortTypeClient(new BasicHttpBinding(), new EndpointAddress(sUrl));
            Assert.Equal("ALIS stand-in", oClient.testWebService());
            var oClient2 = new CAlisV6MQ.CWebServiceAlis.AlisWebServicePortTypeClient(new BasicHttpBinding(), new EndpointAddress(sUrl));
            // The one-way put is only checked for not throwing.
            oClient2.putMessage(Env.QueryDefXml("Q1", ""));
            // A request that is not XML gets ReturnCode 2 in the reply rather than a fault.
            Assert.Contains("<ReturnCode>2</ReturnCode>", oClient2.putAndGetMessage("not xml"));
        }

        [Fact]
        public void FileSequence_loads_by_name_and_runs_another_process()
        {
            using (DbConnection oConnection = Env.Open())
            {
                int iChild = Env.NewProcessId(), iParent = Env.NewProcessId();
                FileSequence oChild = new FileSequence(oConnection);
                // In the child process, Start takes Name from the caller, Join appends "!" to it,
                // and End returns the result as Greeting. References are written as step>output.
                Env.Step(oChild, oConnection, iChild, "Start", "Input").In("Name", "?").Out("Name", "Input>Name");
                Env.Step(oChild, oConnection, iChild, "Join", "Calculation").In("A", "Start>Name").In("Op", "+").In("B", "!").Out("Result", "");
                Env.Step(oChild, oConnection, iChild, "End", "Output").In("Greeting", "Join>Result").Out("Greeting", "Input>Greeting");
                Env.SaveProcess(oConnection, iChild, "Child" + iChild, oChild);
                FileSequence oParent = new FileSequence(oConnection);
                // The parent calls the child by its process name, passing Name=Hello, so the
                // child's steps give "Hello" + "!" = "Hello!" in Greeting.
                Env.Step(oParent, oConnection, iParent, "Call", "QueryDefProcess", "Child" + iChild).In("Name", "Hello").Out("Greeting", "");
                Env.SaveProcess(oConnection, iParent, "Parent" + iParent, oParent);

                // Loading by name brings back the steps in saved order with their types and raw
                // input references.
                FileSequence oLoaded = new FileSequence("Child" + iChild, oConnection);
                Assert.Equal(new[] { "Start", "Join", "End" }, oLoaded.oSteps.ConvertAll(s => s.sName).ToArray());
                Assert.Equal("Calculation", oLoaded.FindStep("Join").sType);
                Assert.Equal("Start>Name", oLoaded.FindStep("Join").GetInputValue("A"));
                // A name already taken gets a number appended: Join becomes Join1.
                Assert.Equal("Join1", oLoaded.UnqueName("Join"));
                // A connection that was never opened makes loading fail, leaving no steps.
                FileSequence oNotOpen = new FileSequence("Child" + iChild, new System.Data.Odbc.OdbcConnection(oConnection.ConnectionString));
                Assert.Empty(oNotOpen.oSteps);
                Assert.NotEmpty(oNotOpen.sLastError); // the constructor's database error is kept for the caller
                FileSequence oLoad = new FileSequence(new System.Data.Odbc.OdbcConnection(oConnection.ConnectionString));
                oLoad.m_iId = iChild;
                oLoad.Load();
                Assert.NotEmpty(oLoad.sLastError); // and Load's, with no handler attached

                FileSequence oRun = new FileSequence("Parent" + iParent, oConnection);
                // Calculate returns HTML, and the call's output is checked both on the step and in
                // that text.
                string sHtml = oRun.Calculate();
                Assert.Equal("Hello!", oRun.oSteps[0].lOutputs[0].sCalValue);
                Assert.Contains("O(Greeting)=Hello!", sHtml);
            }
        }

        [Fact]
        public void Step_from_xml_file_saved_back_with_bak()
        {
            // Each run gets a private folder, as Save writes a .bak next to the file.
            string sDir = Path.Combine(Path.GetTempPath(), "seqxml" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            // One step as XML: a QueryDef in Debug mode whose output is an XPath into the reply,
            // plus a display value.
            File.WriteAllText(Path.Combine(sDir, "Get.xml"), "<Root><Step Name=\"Get\" Mode=\"Debug\" Type=\"QueryDef\" QueryName=\"Pkg.Get\"><Input Name=\"Id\" Value=\"7\"/><Output Name=\"Out\" Value=\"/Root/Pkg.Get/Row/Id/text()\"/><Display Name=\"X\" Value=\"15\"/></Step></Root>");
            // A FileSequence with no connection is enough for a step read from a file.
            CStep oStep = new CStep(Path.Combine(sDir, "Get.xml"), new FileSequence());
            Assert.Equal("QueryDef", oStep.sType);
            Assert.Equal("7", oStep.GetInputValue("Id"));
            Assert.Equal("WebServices", Env.oIni.IniReadValue("Settings", "Communication")); // the run folder's settings: the query goes over SOAP
            // The reply echoes Id=7 as /Root/Pkg.Get/Row/Id, which the output's XPath reads.
            oStep.Calculate("", "");
            Assert.Equal("7", oStep.lOutputs[0].sCalValue);
            // A value with &, quotes and angle brackets checks that Save escapes it and that
            // reading restores it exactly.
            oStep.SetInputValue("Id", "8 & \"9\" <10>");
            oStep.Save();
            // Saving keeps the previous file as Get.bak, which still holds Value="7".
            Assert.True(File.Exists(Path.Combine(sDir, "Get.bak")));
            Assert.Equal("8 & \"9\" <10>", new CStep(Path.Combine(sDir, "Get.xml"), new FileSequence()).GetInputValue("Id"));
            Assert.Contains("Value=\"7\"", File.ReadAllText(Path.Combine(sDir, "Get.bak")));
        }

        [Fact]
        public void Step_sql_runs_and_reads_back_and_copies()
        {
            using (DbConnection oConnection = Env.Open())
            {
                int iProcess = Env.NewProcessId();
                FileSequence oSequence = new FileSequence(oConnection);
                // The apostrophe in the step name checks quoting in the SQL that Save writes, and
                // Map returns the input named by Key.
                CStep oStep = Env.Step(oSequence, oConnection, iProcess, "It's", "Map").In("Key", "b").In("a", "1").In("b", "2").Out("Value", "");
                oStep.SetDisplayValue("X", "25");
                Env.SaveProcess(oConnection, iProcess, "Sql" + iProcess, oSequence);
                oStep.SetInputValue("Key", "a");
                // Saving again leaves 5 parameter rows (Key, a, b, Value and display X), so Save
                // replaces the step's rows rather than adding to them.
                oStep.Save();
                Assert.Equal("5", Env.Scalar(oConnection, "select count(*) from T_API_QD_PROCESS_STEP_PARAMS where PROCESS_ID=" + iProcess));
                FileSequence oLoaded = new FileSequence("Sql" + iProcess, oConnection);
                Assert.Equal("It's", oLoaded.oSteps[0].sName);
                Assert.Equal("a", oLoaded.oSteps[0].GetInputValue("Key"));
                Assert.Equal("25", oLoaded.oSteps[0].GetDisplayValue("X"));

                // ToCopySql gives SQL with $ProcessId$ and $StepId$ to fill in, and here the copy
                // becomes step 2 of the same process with -Copy appended to its name.
                string sCopy = oStep.ToCopySql().Replace("$ProcessId$", iProcess.ToString()).Replace("$StepId$", "2");
                DbCommand oCommand = oConnection.CreateCommand();
                oCommand.CommandText = sCopy;
                oCommand.ExecuteNonQuery();
                Assert.Equal("It's-Copy", new FileSequence("Sql" + iProcess, oConnection).oSteps[1].sName);
            }
        }

        [Fact]
        public void Calculate_each_local_step_type()
        {
            // A tab-separated list of two rows, a/1 and b/2, for the FOR LIST step.
            string sList = Path.Combine(Path.GetTempPath(), "forlist" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(sList, "a\t1\nb\t2\n");
            FileSequence oSeq = new FileSequence();
            // With no connection and process 1, these step types calculate without a database.
            // Fixed is a literal, and Copy reads the step's own input through Input>In.
            CStep oConst = Env.Step(oSeq, null, 1, "C", "Constants").In("In", "v").Out("Fixed", "9").Out("Copy", "Input>In");
            // 9 == 8 is false, which sets the sequence's IF/ELSE flag, and the ELSE step added
            // below clears it.
            CStep oIf = Env.Step(oSeq, null, 1, "If", "IF").In("A", "C>Fixed").In("Op", "==").In("B", "8").Out("Result", "");
            // Op "x" multiplies: 9 x 3 = 27.
            CStep oCalc = Env.Step(oSeq, null, 1, "Times", "Calculation").In("A", "C>Fixed").In("Op", "x").In("B", "3").Out("R", "");
            // Key resolves to "v" through C>Copy, so Map returns the input named v.
            CStep oMap = Env.Step(oSeq, null, 1, "Map", "Map").In("Key", "C>Copy").In("v", "mapped").Out("Value", "");
            // Builds an XML element named by the output's value, Benefit, with Mode, query Name
            // and id attributes, one child per input, and CRLF line ends.
            CStep oChild = Env.Step(oSeq, null, 1, "Child", "ChildUpdateQueryDef", "Pkg.Child", "Add").In("Code", "C>Fixed").Out("XmlBody", "Benefit");
            CStep oFor = Env.Step(oSeq, null, 1, "List", "FOR LIST").In("File", sList).Out("Letter", "").Out("Number", "");
            CStep oTin = Env.Step(oSeq, null, 1, "Tin", "Constants").In("Tin", "=GetUniqueTIN()");

            oConst.Calculate("", "");
            Assert.Equal("9", oConst.lOutputs[0].sCalValue);
            Assert.Equal("v", oConst.lOutputs[1].sCalValue);
            oIf.Calculate("", "");
            Assert.Equal("False", oIf.lOutputs[0].sCalValue);
            Assert.True(oSeq.bIfElseFlag);
            Env.Step(oSeq, null, 1, "Else", "ELSE").Calculate("", "");
            Assert.False(oSeq.bIfElseFlag);
            oCalc.Calculate("", "");
            Assert.Equal("27", oCalc.lOutputs[0].sCalValue);
            oMap.Calculate("", "");
            Assert.Equal("mapped", oMap.lOutputs[0].sCalValue);
            oChild.Calculate("", "");
            Assert.Equal("<Benefit Mode=\"Add\" Name=\"Pkg.Child\" id=\"0\">\r\n<Code>9</Code>\r\n</Benefit>", oChild.lOutputs[0].sCalValue);
            // Each Calculate moves to the next line, so the first call gives row a/1 and the
            // second row b/2, read by column.
            oFor.Calculate("", "");
            Assert.Equal("a", oFor.lOutputs[0].sCalValue);
            oFor.Calculate("", "");
            Assert.Equal("2", oFor.lOutputs[1].sCalValue);
            // An input starting with = is evaluated, and GetUniqueTIN gives nine digits beginning
            // with 3.
            oTin.Calculate("", "");
            Assert.Matches("^3[0-9]{8}$", oTin.lInputs[0].sCalValue);
        }

        [Fact]
        public void Querydef_over_soap_and_update_over_mq()
        {
            IniFile oIni = Env.oIni;
            FileSequence oSeq = new FileSequence();
            CStep oQuery = Env.Step(oSeq, null, 1, "Get", "QueryDef", "GetPolicy").In("PolicyNo", "P9").Out("Policy", "/Root/GetPolicy/Row/PolicyNo/text()");
            // Upd takes P9 from the QueryDef's output through Get>Policy, and Echo gets the step's
            // own resolved input.
            CStep oUpdate = Env.Step(oSeq, null, 1, "Upd", "QueryDefUpdate", "SetPolicy", "Change").In("PolicyNo", "Get>Policy").Out("Saved", "/Root/SetPolicy/PolicyNo/text()").Out("Echo", "Input>PolicyNo");
            string sIn = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "In.xml");
            try
            {
                // The first argument names a file that receives the request XML.
                oQuery.Calculate(sIn, "");
                Assert.Equal("P9", oQuery.lOutputs[0].sCalValue);
                Assert.Contains("<PolicyNo>P9</PolicyNo>", File.ReadAllText(sIn));
                // The shared settings file now sends the update over MQ, and the finally block
                // restores SOAP for the other tests.
                oIni.IniWriteValue("Settings", "Communication", "MQ");
                oUpdate.Calculate("", "");
                Assert.Equal("1", oUpdate.sErrorCode);
                Assert.Equal("P9", oUpdate.lOutputs[0].sCalValue);
                Assert.Equal("P9", oUpdate.lOutputs[1].sCalValue);
            }
            finally
            {
                oIni.IniWriteValue("Settings", "Communication", "WebServices");
            }
        }

        [Fact]
        public void Update_reply_with_return_code_2_sets_the_error()
        {
            FileSequence oSeq = new FileSequence();
            // An input name with a space is not a valid XML element name, and the step ends with
            // error code 2 and a message starting Cannot read the request.
            CStep oUpdate = Env.Step(oSeq, null, 1, "Bad", "UpdateAlisWebService", "SetPolicy", "Change").In("Bad Name", "x");
            oUpdate.Calculate("", "");
            Assert.Equal("2", oUpdate.sErrorCode);
            Assert.StartsWith("Cannot read the request", oUpdate.sErrorMessage);

            CStep oSave = Env.Step(oSeq, null, 1, "Set", "UpdateAlisWebService", "SetPolicy", "Change").In("PolicyNo", "P5").Out("Saved", "/Root/SetPolicy/PolicyNo/text()");
            // CalculateSave sends the request as an Update method and keeps the XML sent in
            // sLastRunInXml.
            oSave.CalculateSave("", "");
            Assert.Contains("<MethodName>Update</MethodName>", oSave.sLastRunInXml);
            Assert.Equal("P5", oSave.lOutputs[0].sCalValue);
        }

        [Fact]
        public void Ini_file_round_trip()
        {
            string sPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
            // The file does not exist yet, so reads give "" or the default passed.
            IniFile oIni = new IniFile(sPath);
            Assert.Equal("", oIni.IniReadValue("A", "Key"));
            Assert.Equal("d", oIni.IniReadValue("A", "Key", "d"));
            oIni.IniWriteValue("A", "Key", "1");
            oIni.IniWriteValue("B", "Key", "2");
            // Section and key match without regard to case, so this overwrites A/Key with 3.
            oIni.IniWriteValue("a", "key", "3");
            // Only the first = separates key and value, so x=y is kept whole.
            oIni.IniWriteValue("A", "Other", "x=y");
            Assert.Equal("3", oIni.IniReadValue("A", "Key"));
            Assert.Equal("2", oIni.IniReadValue("B", "Key"));
            Assert.Equal("x=y", oIni.IniReadValue("A", "Other"));
            // Five lines means two section headers and three keys, so overwrites replace lines
            // rather than adding them.
            Assert.Equal(5, File.ReadAllLines(sPath).Length);
        }

        [Fact]
        public void Converted_oracle_sql_runs_on_postgresql()
        {
            using (DbConnection oConnection = Env.Open())
            {
                // The type is taken from the ODBC connection string.
                string sType = CSqlString.GetConnectionType(oConnection.ConnectionString);
                Assert.Equal("PostgreSQL", sType);
                // Text for an Oracle connection is returned unchanged.
                Assert.Equal("Begin\r\nx;\r\nEnd;", CSqlString.TestType("Begin\r\nx;\r\nEnd;", "Oracle"));
                int iProcess = Env.NewProcessId();
                // An Oracle-style block with Nvl and a string literal holding End; Begin, which
                // the conversion must leave inside the literal. The step id comes from max(ID)+1,
                // giving 1 for a new process.
                string sSql = "Begin\r\ninsert into T_API_QD_PROCESS (ID,NAME) values (" + iProcess + ",'End; Begin');\r\n" +
                    "Insert into T_API_QD_PROCESS_STEP (PROCESS_ID,ID,NAME,TYPE) values (" + iProcess + ",(select Nvl(max(ID),0)+1 from T_API_QD_PROCESS_STEP where PROCESS_ID=" + iProcess + "),'S',0);\r\nend;\r\n";
                DbCommand oCommand = oConnection.CreateCommand();
                oCommand.CommandText = CSqlString.TestType(sSql, sType);
                oCommand.ExecuteNonQuery();
                Assert.Equal("End; Begin", Env.Scalar(oConnection, "select NAME from T_API_QD_PROCESS where ID=" + iProcess));
                Assert.Equal("1", Env.Scalar(oConnection, "select ID from T_API_QD_PROCESS_STEP where PROCESS_ID=" + iProcess));
                // GetDeleteProcess for this process and step 1 removes the step row.
                oCommand.CommandText = CSqlString.GetDeleteProcess(sType, iProcess.ToString(), "1", "");
                oCommand.ExecuteNonQuery();
                Assert.Equal("0", Env.Scalar(oConnection, "select count(*) from T_API_QD_PROCESS_STEP where PROCESS_ID=" + iProcess));
            }
        }
    }
}
