/*
 * Represents one step of a sequence. A step is loaded from an XML step file or a database row, and
 * is saved back either as that XML or as SQL insert statements. When Calculate runs, it first
 * resolves every input. An input either pulls an output from another step in the owning
 * FileSequence, which is evaluated on demand, or calls a built-in function for values starting
 * with "=", or copies a literal. It then dispatches on sType: a query request sent over MQ or
 * SOAP, a constant, map or arithmetic step, or a control-flow step (IF, ELSE, FOR, FOR LIST) that
 * edits the shared sequence flag, loop counters and current-step index. Connection settings and
 * header credentials come from the ini file opened at construction, and results land in each
 * output's sCalValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Data.Common;
using System.Data;
using System.Security;
using Ini;

using AlisV6MQ;
using AlisV6Soap;


namespace CSequence
{
    /// <summary>
    /// A step holds its identity fields, three ordered lists (inputs, outputs, displays) and run
    /// state. During a run, inputs and outputs each carry two strings: sValue is the configured
    /// text and sCalValue is the value resolved or computed for this run.
    /// </summary>
    public class CStep
    {
        public delegate void ChangedEventHandler(object sender, EventArgs e);
        public event ChangedEventHandler Calculated;

        /// <summary>
        /// Fixed path of the ini file opened by every constructor. MQ, web-service, [Settings] and
        /// [QDHeader] values are read through oIniFile each time a request is built or sent.
        /// </summary>
        string sIniFilePath = @"C:\Zalvetra\Sequence\Sequence.ini";

        /// <summary>
        /// TextComment steps get the "txtComment" prefix and every other type gets "usStep", both
        /// followed by sId. For example sId "7" on a QueryDef step gives "usStep7". sType and sId
        /// must be set first, or only the prefix comes back.
        /// </summary>
        public string GetControlName()
        {
            string sName = "";

            if (sType == "TextComment")
                sName = "txtComment" + sId;
            else
                sName = "usStep" + sId;

            return sName;
        }

        public IniFile oIniFile = null;
        /// <summary>
        /// Set true at the end of Calculate and by several helpers. Other steps check it before
        /// reading this step's outputs, and call Calculate on it first when it is still false.
        /// </summary>
        public bool bCalculated = false;
        /// <summary>
        /// Errors are reported with code "2". After an update request the code is replaced by the
        /// reply's ReturnCode.
        /// </summary>
        public string sErrorCode = "";
        public string sErrorMessage = "";
        private enum Serialise { XML, Ini, Database };
        /// <summary>
        /// Left at its default, the first member XML, by the XML-file and parameterless
        /// constructors. Both database constructors set it to Database. Save branches on it.
        /// </summary>
        private Serialise eSerialise;
        /// <summary>
        /// Stamped at the start and end of the three-argument Calculate.
        /// </summary>
        public System.DateTime dtStart;
        public System.DateTime dtEnd;

        /// <summary>
        /// The last file paths passed to a query calculation, where the request and reply XML were
        /// written.
        /// </summary>
        public string sInFilename = "";
        public string sOutFilename = "";
        /// <summary>
        /// Starts as the file name in the XML constructor and is then replaced by the Name
        /// attribute when present. Other steps refer to this step by this name in "Step&gt;Output"
        /// input values.
        /// </summary>
        public string sName = "";
        public string sDir = "";
        public string sQueryName = "";
        public string sType = "";
        public string sMode = "";
        public string sProcessId = "";
        /// <summary>
        /// Comes from the ID column. It is used in control names and SQL, and FOR loops convert it
        /// with Convert.ToInt16 to set the sequence's current step, so loop steps need a numeric
        /// id.
        /// </summary>
        public string sId = "";

        /// <summary>
        /// Request and reply XML of the most recent query or update run, kept for display.
        /// </summary>
        public string sLastRunInXml = "";
        public string sLastRunOutXml = "";
        /// <summary>
        /// Lines read from the FOR LIST file. m_iLoopCount is the index of the next line to hand
        /// out. m_bFirstTimeInFor stays true until the first evaluation loads the file, and this
        /// class only ever sets it to false.
        /// </summary>
        private List<string> ForList = new List<string>();
        public bool m_bFirstTimeInFor = true;
        public int m_iLoopCount;

        /// <summary>
        /// Order matters. IF, Calculation, Map, FOR LIST and ChildUpdateQueryDef read their inputs
        /// and outputs by position.
        /// </summary>
        public List<CInput> lInputs = new List<CInput>();
        public List<COutput> lOutputs = new List<COutput>();
        public List<CDisplay> lDisplay = new List<CDisplay>();
        /// <summary>
        /// Null for steps loaded from XML. It is used by the database branch of Save, by RunSql,
        /// and to load the child sequence in CalculateQueryDefProcess.
        /// </summary>
        private DbConnection m_connection = null;
        /// <summary>
        /// The owning sequence. It provides the step list used to resolve references, the if/else
        /// flag, the FOR counters, the current-step index, the dirty flag and the accumulated error
        /// text.
        /// </summary>
        private FileSequence m_FileSequence;

        //
        // Get From XML FILE
        //
        public CStep(string sInPath, FileSequence oFileSequence)
        {
            bCalculated = false;
            m_FileSequence = oFileSequence;
            // The ini file is opened before the step file is read, so settings are available even
            // if parsing fails.
            oIniFile = new IniFile(sIniFilePath);

            //
            // File Settings
            //
            sName = Path.GetFileName(sInPath);
            // Save later writes to sDir plus sName plus ".xml", so the directory is kept
            // separately from the name.
            sDir = Path.GetDirectoryName(sInPath);

            // 
            // XML Settings
            //
            XmlDocument doc = new XmlDocument();
            // A missing file or malformed XML throws here, and nothing in this constructor catches
            // it.
            doc.Load(sInPath);

            // Each Step attribute is optional. A missing attribute leaves the field at "" (or, for
            // Name, at the file name).
            XmlNode xNode = doc.SelectSingleNode("/Root/Step/@Type");
            if (xNode != null)
                sType = xNode.Value;

            xNode = doc.SelectSingleNode("/Root/Step/@Name");
            if (xNode != null)
                sName = xNode.Value;

            xNode = doc.SelectSingleNode("/Root/Step/@Mode");
            if (xNode != null)
                sMode = xNode.Value;

            xNode = doc.SelectSingleNode("/Root/Step/@QueryName");
            if (xNode != null)
                sQueryName = xNode.Value;


            //
            // Inputs
            //
            XmlNodeList xnList = doc.SelectSingleNode("/Root/Step").SelectNodes("Input");
            // One counter numbers inputs, outputs and displays together. Two inputs, one output
            // and one display get ids "0", "1", "2" and "3". The file must contain /Root/Step, and
            // each child element needs both Name and Value attributes, otherwise reading .Value
            // throws.
            int iID = 0;

            foreach (XmlNode xTempNode in xnList)
            {
                string sTempName = xTempNode.Attributes["Name"].Value;
                string sTempValue = xTempNode.Attributes["Value"].Value;
                if (sTempName != null)
                {
                    CInput oTempInput = new CInput(sTempName, sTempValue, iID.ToString(), this);
                    iID++;
                    lInputs.Add(oTempInput);
                }
            }

            //
            // Outputs
            //
            xnList = doc.SelectSingleNode("/Root/Step").SelectNodes("Output");
            // Outputs keep the XPath or "input>Name" text in sValue; sCalValue is filled during
            // Calculate.
            foreach (XmlNode xTempNode in xnList)
            {
                COutput oTempOutput = new COutput(xTempNode.Attributes["Name"].Value, xTempNode.Attributes["Value"].Value, iID.ToString(), this);
                iID++;
                lOutputs.Add(oTempOutput);
            }

            //
            // Displays
            //
            xnList = doc.SelectSingleNode("/Root/Step").SelectNodes("Display");
            foreach (XmlNode xTempNode in xnList)
            {
                CDisplay oTempDisplay = new CDisplay(xTempNode.Attributes["Name"].Value, xTempNode.Attributes["Value"].Value, iID.ToString(), this);
                iID++;
                lDisplay.Add(oTempDisplay);
            }
        }

        //
        // Get From Database
        //
        public CStep(FileSequence oFileSequence, DbConnection oConnection)
        {
            // Builds an empty step bound to a connection. Its lists stay empty until the caller
            // fills them, and Save will take the database branch.
            m_FileSequence = oFileSequence;
            eSerialise = Serialise.Database;
            m_connection = oConnection;

            //
            // Settings
            //
            oIniFile = new IniFile(sIniFilePath);
            bCalculated = false;
        }
        /// <summary>
        /// Leaves m_FileSequence null. SetDisplayValue, Calculate and CalculateSave all dereference
        /// it, so such a step needs no calls that touch the sequence.
        /// </summary>
        public CStep()
        {
            oIniFile = new IniFile(sIniFilePath);
            bCalculated = false;
        }
        //New From DB
        public CStep(DbDataReader oDataReader, DbConnection oConnection, FileSequence oFileSequence)
        {
            // Reads the reader's current row. Columns PROCESS_ID, STYPE, NAME, QUERY_NAME, ID and
            // STEP_MODE must exist. STYPE holds a numeric code that IdToType turns into a type
            // name. Inputs, outputs and displays are not loaded here.
            try
            {
                eSerialise = Serialise.Database;
                m_FileSequence = oFileSequence;
                m_connection = oConnection;
                sProcessId = oDataReader["PROCESS_ID"].ToString();
                sType = IdToType(oDataReader["STYPE"].ToString());
                sName = oDataReader["NAME"].ToString();
                sQueryName = oDataReader["QUERY_NAME"].ToString();
                sId = oDataReader["ID"].ToString();
                sMode = oDataReader["STEP_MODE"].ToString();

                //
                // Settings
                //
                oIniFile = new IniFile(sIniFilePath);
                bCalculated = false;
            }
            catch (Exception e)
            { 
                // The message is kept on the step and the exception is rethrown, so the caller
                // still sees the failure.
                sErrorMessage = e.Message;
                throw;
            }
        }
        //
        // Generic
        //
        public void Save()
        {
            // In XML mode any earlier .bak is removed, the current .xml is copied to .bak, and
            // then the .xml is rewritten from ToXml. Exactly one previous version is kept.
            if (eSerialise == Serialise.XML)
            {
                //Save To File
                if (File.Exists(sDir + "\\" + sName + ".bak")) File.Delete(sDir + "\\" + sName + ".bak");
                if (File.Exists(sDir + "\\" + sName + ".xml")) File.Copy(sDir + "\\" + sName + ".xml", sDir + "\\" + sName + ".bak");
                StreamWriter stream = new StreamWriter(sDir + "\\" + sName + ".xml");
                stream.Write(ToXml());
                stream.Close();
            }
            else if (eSerialise == Serialise.Database)
            {
                //Save To Database
                String sDelete = CSqlString.GetDeleteProcess(CSqlString.GetConnectionType(m_connection.ConnectionString), sProcessId, sId, ToSql());
                // The statement text is built by CSqlString from the connection type, the process
                // and step ids, and the insert script from ToSql, then run as one command.
                // Failures do not throw; they are appended to sErrorMessage by RunSql.
                RunSql(sDelete);
            }
        }

        /// <summary>
        /// Runs the text as a non-query on m_connection, which ADO.NET requires to be open. On
        /// failure the message and the SQL in parentheses are appended to sErrorMessage, and no
        /// exception leaves the method.
        /// </summary>
        private void RunSql(String sSql)
        {
            try
            {
                DbCommand command = m_connection.CreateCommand();
                command.CommandText = sSql;
                command.CommandType = CommandType.Text;
                command.ExecuteNonQuery();
                command.Dispose();
            }
            catch (Exception a)
            {
                this.sErrorMessage = this.sErrorMessage + a.Message + " (" + sSql + ")";
            }
        }

        
        /// <summary>
        /// Emits one insert for the step row, followed by each input, output and display's own
        /// inserts, each ending with ";\r\n". Text values have quotes doubled, so it's becomes
        /// 'it''s'. sProcessId and sId are inserted unquoted and must be numeric text. The type is
        /// stored as the code from GetTypeNumber.
        /// </summary>
        public string ToSql()
        {
            String s = "insert into T_API_QD_PROCESS_STEP (PROCESS_ID,ID,NAME,TYPE,QUERY_NAME,STEP_MODE ) ";
            s = s + "values (" + sProcessId + "," + sId + ",";
            s = s + "'" + sName.Replace("'", "''") + "'," + GetTypeNumber(sType) + " ,'" + sQueryName.Replace("'", "''") + "', '" + sMode.Replace("'", "''") + "');\r\n";

            foreach (CInput oValue in lInputs)
                s = s + oValue.ToSql();
            foreach (COutput oValue in lOutputs)
                s = s + oValue.ToSql();
            foreach (CDisplay oValue in lDisplay)
                s = s + oValue.ToSql();

            return s;
        }

        /// <summary>
        /// Same script as ToSql, but with $ProcessId$ and $StepId$ placeholders for the caller to
        /// replace, and "-Copy" appended to the name.
        /// </summary>
        public string ToCopySql()
        {
            String s = "insert into T_API_QD_PROCESS_STEP (PROCESS_ID,ID,NAME,TYPE,QUERY_NAME,STEP_MODE ) ";
            s = s + "values ($ProcessId$,$StepId$,";
            s = s + "'" + sName.Replace("'", "''") + "-Copy'," + GetTypeNumber(sType) + " ,'" + sQueryName.Replace("'", "''") + "', '" + sMode.Replace("'", "''") + "');\r\n";

            foreach (CInput oValue in lInputs)
                s = s + oValue.ToCopySql();
            foreach (COutput oValue in lOutputs)
                s = s + oValue.ToCopySql();
            foreach (CDisplay oValue in lDisplay)
                s = s + oValue.ToCopySql();

            return s;
        }

        /// <summary>
        /// Maps a type name to its stored code. "QueryDefUpdate" and "UpdateQueryDef" both map to
        /// "2", and IdToType maps "2" back to "QueryDefUpdate", so a database round trip renames
        /// UpdateQueryDef steps. An unknown name fails the assert in debug builds and returns ""
        /// otherwise.
        /// </summary>
        public String GetTypeNumber(String sType)
        {
            String sReturn = "";

            switch (sType)
            {
                case "Constants":
                    sReturn = "0";
                    break;
                case "QueryDef":
                    sReturn = "1";
                    break;
                case "QueryDefUpdate":
                    sReturn = "2";
                    break;
                case "UpdateQueryDef":
                    sReturn = "2";
                    break;
                case "UpdateAlisWebService":
                    sReturn = "3";
                    break;
                case "AlisWebService":
                    sReturn = "4";
                    break;
                case "IF":
                    sReturn = "5";
                    break;
                case "ELSE":
                    sReturn = "6";
                    break;
                case "END IF":
                    sReturn = "7";
                    break;
                case "FOR":
                    sReturn = "8";
                    break;
                case "END FOR":
                    sReturn = "9";
                    break;
                case "QueryDefProcess":
                    sReturn = "10";
                    break;
                case "FOR LIST":
                    sReturn = "11";
                    break;
                case "END FOR LIST":
                    sReturn = "12";
                    break;
                case "Calculation":
                    sReturn = "13";
                    break;
                case "ChildUpdateQueryDef":
                    sReturn = "14";
                    break;
                case "TextComment":
                    sReturn = "15";
                    break;
                case "Input":
                    sReturn = "16";
                    break;
                case "Output":
                    sReturn = "17";
                    break;
                case "Map":
                    sReturn = "18";
                    break;
                default:
                    Debug.Assert(false);
                    break;
            }

            return sReturn;
        }

        /// <summary>
        /// Produces the layout the XML constructor reads back: one Step element with Name, Mode,
        /// Type and QueryName, then Input, Output and Display children. SecurityElement.Escape
        /// encodes &amp;, &lt;, &gt;, quotes and apostrophes. Only sValue is written; ids and
        /// computed sCalValue values are not persisted.
        /// </summary>
        public String ToXml()
        {
            string s = "";

            s = "<Root>\r\n";
            s = s + " <Step Name=\"" + SecurityElement.Escape(sName) + "\" Mode=\"" + SecurityElement.Escape(sMode) + "\" Type=\"" + SecurityElement.Escape(sType) + "\" QueryName=\"" + SecurityElement.Escape(sQueryName) + "\">\r\n";
            s = s + "  ";
            foreach (CInput oValue in lInputs)
                s = s + "   <Input Name=\"" + SecurityElement.Escape(oValue.sName) + "\" Value=\"" + SecurityElement.Escape(oValue.sValue) + "\"></Input>\r\n";
            foreach (COutput oValue in lOutputs)
                s = s + "   <Output Name=\"" + SecurityElement.Escape(oValue.sName) + "\" Value=\"" + SecurityElement.Escape(oValue.sValue) + "\"></Output>\r\n";
            foreach (CDisplay oValue in lDisplay)
                s = s + "   <Display Name=\"" + SecurityElement.Escape(oValue.sName) + "\" Value=\"" + SecurityElement.Escape(oValue.sValue) + "\"></Display>\r\n";
            s = s + " </Step>\r\n";
            s = s + "</Root>\r\n";

            return s;
        }
        //
        // Public
        //
        public string GetInputValue(string sInName)
        {
            string sReturn = "";
            CInput oInput = lInputs.Find(element => element.sName == sInName);
            if (oInput != null)
                sReturn = oInput.sValue;

            return sReturn;
        }

        /// <summary>
        /// Overwrites the first matching input, or appends a new one owned by this step. Unlike
        /// SetDisplayValue, it does not mark the sequence dirty.
        /// </summary>
        public void SetInputValue(string sInName, string sValue)
        {
            CInput oInput = lInputs.Find(element => element.sName == sInName);
            if (oInput != null)
                oInput.sValue = sValue;
            else
            {
                CInput oNewInput = new CInput(this);
                oNewInput.sName = sInName;
                oNewInput.sValue = sValue;
                lInputs.Add(oNewInput);
            }
        }
        /// <summary>
        /// Returns null when no output has that name.
        /// </summary>
        public COutput  FindOutput(String sName)
        {
            COutput oOut = lOutputs.Find(element => element.sName == sName);
            return oOut;
        }
        public CInput FindInput(String sName)
        {
            CInput oOut = lInputs.Find(element => element.sName == sName);
            return oOut;
        }
        /// <summary>
        /// Returns the resolved value from the last Calculate, or "" when the input is absent.
        /// </summary>
        public string GetInputCalValue(string sInName)
        {
            string sReturn = "";
            CInput oInput = lInputs.Find(element => element.sName == sInName);
            if (oInput != null)
                sReturn = oInput.sCalValue;

            return sReturn;
        }

        public string GetOutputValue(string sOutName)
        {
            string sReturn = "";
            COutput oOutput = lOutputs.Find(element => element.sName == sOutName);
            if (oOutput != null)
                sReturn = oOutput.sValue;

            return sReturn;
        }

        public string GetDisplayValue(string sDisName)
        {
            string sReturn = "";
            CDisplay oDisplay = lDisplay.Find(element => element.sName == sDisName);
            if (oDisplay != null)
                sReturn = oDisplay.sValue;

            return sReturn;
        }

        /// <summary>
        /// The default is used both when the display is missing and when it exists with an empty
        /// value. For example a stored "" with default "10" returns "10".
        /// </summary>
        public string GetDisplayValue(string sDisName, string sDefault)
        {
            string sReturn = sDefault;
            CDisplay oDisplay = lDisplay.Find(element => element.sName == sDisName);
            if (oDisplay != null)
                sReturn = oDisplay.sValue;

            if (sReturn == "")
                sReturn = sDefault;

            return sReturn;
        }


        /// <summary>
        /// A new display gets the id Count+1, so with three displays the new one is "4". This is
        /// independent of the constructor's shared numbering. The sequence is marked dirty only on
        /// an add or a real change, and m_FileSequence must be set.
        /// </summary>
        public void SetDisplayValue(string sDisName, string sValue)
        {
            CDisplay oDisplay = lDisplay.Find(element => element.sName == sDisName);
            if (oDisplay == null)
            {
                string sId = (lDisplay.Count() + 1).ToString();
                CDisplay oNewDisplay = new CDisplay(sDisName, sValue, sId, this);
                lDisplay.Add(oNewDisplay);
                m_FileSequence.bIsDirty = true;
            }
            else
            {
                if (oDisplay.sValue != sValue)
                {
                    oDisplay.sValue = sValue;
                    m_FileSequence.bIsDirty = true;
                }
            }
        }

        //
        // Private
        //
        private String IdToType(String sId)
        {
            String sReturn = "-";
            switch (sId)
            {
                case "0":
                    sReturn = "Constants";
                    break;
                case "1":
                    sReturn = "QueryDef";
                    break;
                case "2":
                    sReturn = "QueryDefUpdate";
                    break;
                case "3":
                    sReturn = "UpdateAlisWebService";
                    break;
                case "4":
                    sReturn = "AlisWebService";
                    break;
                case "5":
                    sReturn = "IF";
                    break;
                case "6":
                    sReturn = "ELSE";
                    break;
                case "7":
                    sReturn = "END IF";
                    break;
                case "8":
                    sReturn = "FOR";
                    break;
                case "9":
                    sReturn = "END FOR";
                    break;
                case "10":
                    sReturn = "QueryDefProcess";
                    break;
                case "11":
                    sReturn = "FOR LIST";
                    break;
                case "12":
                    sReturn = "END FOR LIST";
                    break;
                case "13":
                    sReturn = "Calculation";
                    break;
                case "14":
                    sReturn = "ChildUpdateQueryDef";
                    break;
                case "15":
                    sReturn = "TextComment";
                    break;
                case "16":
                    sReturn = "Input";
                    break;
                case "17":
                    sReturn = "Output";
                    break;
                case "18":
                    sReturn = "Map";
                    break;
                default:
                    Debug.Assert(false);
                    break;
            }

            return sReturn;
        }

        //
        // Debug Functions
        //

        public override String ToString()
        {
            string sReturn;

            sReturn = " " + sName + "," + sType + "\r\n";
            foreach (CInput oValue in lInputs)
                sReturn = sReturn + " >" + oValue.sName + "," + oValue.sValue + "," + oValue.sCalValue + "\r\n";
            foreach (COutput oValue in lOutputs)
                sReturn = sReturn + " <" + oValue.sName + "," + oValue.sCalValue + "\r\n";
            foreach (CDisplay oValue in lDisplay)
                sReturn = sReturn + " @" + oValue.sName + "," + oValue.sValue + "\r\n";

            return sReturn;
        }

        //
        // Calculations
        //
        public void CalculateIf()
        {
            String sOp = "";
            String sInput = "";
            String sInput2 = "";

            if (lInputs.Count < 2)
            {
                sErrorCode = "2";
                sErrorMessage = "'If' step must have 2 or 3 Inputs";
                return;
            }
            sInput = lInputs[0].sCalValue;
            sOp = lInputs[1].sValue;
            if (lInputs.Count >= 3)
                sInput2 = lInputs[2].sCalValue;

            switch (sOp.ToLower())
            {
                case "==":
                    {
                        if (sInput == sInput2)
                        {
                            m_FileSequence.bIfElseFlag = false;
                        }
                        else
                        {
                            m_FileSequence.bIfElseFlag = true;
                        }

                        if (lOutputs.Count() > 0)
                            lOutputs[0].sCalValue = (sInput == sInput2).ToString();
                    }
                    break;
                case "=":
                    {
                        if (sInput == sInput2)
                        {
                            m_FileSequence.bIfElseFlag = false;
                        }
                        else
                        {
                            m_FileSequence.bIfElseFlag = true;
                        }

                        if (lOutputs.Count() > 0)
                            lOutputs[0].sCalValue = (sInput == sInput2).ToString();
                    }
                    break;
                case "!=":
                    {
                        if (sInput == sInput2)
                        {
                            m_FileSequence.bIfElseFlag = true;
                        }
                        else
                        {
                            m_FileSequence.bIfElseFlag = false;
                        }

                        if (lOutputs.Count() > 0)
                            lOutputs[0].sCalValue = (sInput != sInput2).ToString();
                    }
                    break;
                case "<>":
                    {
                        if (sInput == sInput2)
                        {
                            m_FileSequence.bIfElseFlag = true;
                        }
                        else
                        {
                            m_FileSequence.bIfElseFlag = false;
                        }

                        if (lOutputs.Count() > 0)
                            lOutputs[0].sCalValue = (sInput != sInput2).ToString();
                    }
                    break;
                case "isnull":
                    {
                        // isnull looks only at the left operand and treats null as empty.
                        if (sInput == null)
                            sInput = "";
                        if (sInput != "")
                        {
                            m_FileSequence.bIfElseFlag = true;
                        }
                        else
                        {
                            m_FileSequence.bIfElseFlag = false;
                        }

                        if (lOutputs.Count() > 0)
                            lOutputs[0].sCalValue = (sInput == "").ToString();
                    }
                    break;
            }
            bCalculated = true;
        }
        
        /// <summary>
        /// Builds the request, then sends it over SOAP to [WebServices] URL or over MQ using the
        /// [MQ] settings. If MQ Init fails the reply stays "". The request and reply are written to
        /// files and recorded, then each output's sValue is used as an XPath into the reply. It
        /// returns true only when the reply is empty; bCalculated is set only when a reply arrived.
        /// </summary>
        public bool CalculateQueryDef(bool bIsWebService, String sInFilename, String sOutFilename)
        {
            bool bRet = false;

            string Send_xml = "";
            string Ret_xml = "";

            //
            // Create Send XML
            //
            Send_xml = CreateInputQueryDef();

            AlisV6MQ.CAlisV6MQ oMQ = null;
            AlisV6Soap.CAlisV6Soap oSoap = null;

            if (bIsWebService)
            {
                string strSoapUrl = oIniFile.IniReadValue("WebServices", "URL");
                oSoap = new AlisV6Soap.CAlisV6Soap(strSoapUrl);
                Ret_xml = oSoap.SendAndGetMessage(Send_xml);
            }
            else
            {
                oMQ = new AlisV6MQ.CAlisV6MQ();
                string sManager = oIniFile.IniReadValue("MQ", "QueueManager");
                string sChannel = oIniFile.IniReadValue("MQ", "Channel");
                string sServer = oIniFile.IniReadValue("MQ", "Server");
                string sRequestQueue = oIniFile.IniReadValue("MQ", "RequestQueue");
                string sResponseQueue = oIniFile.IniReadValue("MQ", "ResponseQueue");

                if (oMQ.Init(sServer, sManager, sRequestQueue, sResponseQueue, sChannel))
                    Ret_xml = oMQ.SendAndGetMessage(Send_xml);
                oMQ = new AlisV6MQ.CAlisV6MQ();
            }
            // File names are stored after the send, so they describe this run even when the reply
            // is empty.
            SaveResults(sInFilename, sOutFilename, Send_xml, Ret_xml);
            this.sOutFilename = sOutFilename;
            this.sInFilename = sInFilename;
            this.sLastRunInXml = Send_xml;
            this.sLastRunOutXml = Ret_xml;

            //
            // Parse XML And put in Outputs
            //
            XmlDocument xmlDoc = new XmlDocument();

            if (Ret_xml.Length > 0)
            {
                try
                {
                    xmlDoc.LoadXml(Ret_xml);
                    foreach (COutput oTempOutput in lOutputs)
                    {
                        // The XPath should select a node with a Value, such as an attribute or a
                        // text() node. An element's Value is null, so the output would get null.
                        // Outputs whose path matches nothing keep their earlier sCalValue.
                        XmlNode node = xmlDoc.SelectSingleNode(oTempOutput.sValue);
                        if (node != null)
                            oTempOutput.sCalValue = node.Value;
                    }
                }
                catch (Exception ex)
                {
                    // Malformed reply XML or an invalid XPath ends up here. The step is still
                    // marked calculated afterwards.
                    sErrorCode = "2";
                    sErrorMessage = ex.Message;
                }
                bCalculated = true;
            }
            else
                bRet = true;

            return bRet;
        }

        /// <summary>
        /// Writes the request to the first path and the reply to the second, skipping any path that
        /// is "". The exact UTF8 declaration that CreateInputUpdateQueryDef prepends is removed
        /// first. Any exception, such as a bad path, is swallowed.
        /// </summary>
        private void SaveResults(String sFilename1, String sFilename2, String sSend, String sRet)
        {
            try
            {
                if (sFilename1 != "")
                    File.WriteAllText(sFilename1, sSend.Replace(@"<?xml version=""1.0"" encoding=""UTF8""?>", ""));
                if (sFilename2 != "")
                    File.WriteAllText(sFilename2, sRet.Replace(@"<?xml version=""1.0"" encoding=""UTF8""?>", ""));
            }
            catch (Exception)
            {

            }
        }

        public bool CalculateAlisWebService(String sInFilename, String sOutFilename)
        {
            // Only the exact [Settings] Communication value "WebServices" selects SOAP; anything
            // else, including a missing key, selects MQ. The following three wrappers use the same
            // rule.
            return CalculateQueryDef(oIniFile.IniReadValue("Settings", "Communication", "") == "WebServices", sInFilename, sOutFilename);
        }

        public bool CalculateUpdateAlisWebService(String sInFilename, String sOutFilename)
        {
            return CalculateUpdateQueryDef(oIniFile.IniReadValue("Settings", "Communication", "") == "WebServices", sInFilename, sOutFilename);
        }

        public bool CalculateUpdateQueryDef(String sInFilename, String sOutFilename)
        {
            return CalculateUpdateQueryDef(oIniFile.IniReadValue("Settings", "Communication", "") == "WebServices", sInFilename, sOutFilename);
        }

        public bool CalculateQueryDef(String sInFilename, String sOutFilename)
        {
            return CalculateQueryDef(oIniFile.IniReadValue("Settings", "Communication", "") == "WebServices", sInFilename, sOutFilename);
        }

        /// <summary>
        /// Works like CalculateQueryDef but sends an update request. On the MQ path it first
        /// requires nine values to be non-empty: the five MQ settings, UserName, LanguageId,
        /// CompanyId and the step's sMode. If any is empty, code "2" and "Missing Inputs" are set
        /// and nothing is sent. The SOAP path has no such check.
        /// </summary>
        public bool CalculateUpdateQueryDef(bool bIsWebService, String sInFilename, String sOutFilename)
        {
            bool bRet = false;
            AlisV6MQ.CAlisV6MQ oMQ = null;
            AlisV6Soap.CAlisV6Soap oSoap = null;

            string Ret_xml = "";

            //
            // Create Send XML
            //
            string Send_xml = CreateInputUpdateQueryDef();

            if (bIsWebService)
            {
                string strSoapUrl = oIniFile.IniReadValue("WebServices", "URL");
                oSoap = new AlisV6Soap.CAlisV6Soap(strSoapUrl);
                Ret_xml = oSoap.SendAndGetMessage(Send_xml);
            }
            else
            {
                oMQ = new AlisV6MQ.CAlisV6MQ();
                string sManager = oIniFile.IniReadValue("MQ", "QueueManager");
                string sChannel = oIniFile.IniReadValue("MQ", "Channel");
                string sServer = oIniFile.IniReadValue("MQ", "Server");
                string sRequestQueue = oIniFile.IniReadValue("MQ", "RequestQueue");
                string sResponseQueue = oIniFile.IniReadValue("MQ", "ResponseQueue");

                string sUserName = oIniFile.IniReadValue("QDHeader", "UserName");

                string sLanguageId = oIniFile.IniReadValue("QDHeader", "LanguageId");
                string sCompanyId = oIniFile.IniReadValue("QDHeader", "CompanyId");

                if ((sManager.Length == 0) || (sChannel.Length == 0) || (sServer.Length == 0) ||
                     (sLanguageId.Length == 0) || (sRequestQueue.Length == 0) || (sResponseQueue.Length == 0) ||
                     (sUserName.Length == 0) || (sCompanyId.Length == 0) || this.sMode.Length == 0)
                {
                    sErrorCode = "2";
                    sErrorMessage = "Missing Inputs";
                }
                else
                {
                    if (oMQ.Init(sServer, sManager, sRequestQueue, sResponseQueue, sChannel))
                    {
                        Ret_xml = oMQ.SendAndGetMessage(Send_xml);
                    }
                }
            }
            this.sLastRunInXml = Send_xml;
            this.sLastRunOutXml = Ret_xml;

            SaveResults(sInFilename, sOutFilename, Send_xml, Ret_xml);
            this.sOutFilename = sOutFilename;
            this.sInFilename = sInFilename;
            this.sLastRunInXml = Send_xml;
            this.sLastRunOutXml = Ret_xml;
            //
            // Parse XML And put in Outputs
            //
            XmlDocument xmlDoc = new XmlDocument();

            if (Ret_xml.Length > 0)
            {
                try
                {
                    xmlDoc.LoadXml(Ret_xml);

                    XmlNode node;

                    // Code = 1 success, 2 error
                    node = xmlDoc.SelectSingleNode("/Root/ReturnCode/text()");
                    sErrorCode = node.Value;
                    sErrorMessage = "";

                    if (sErrorCode == "2")
                    {
                        // Message
                        node = xmlDoc.SelectSingleNode("/Root/Reason/Message/text()");
                        sErrorMessage = node.Value;
                    }

                    foreach (COutput oTempOutput in lOutputs)
                    {
                        // An output written as "input>Name" (prefix case-insensitive) echoes that
                        // input's resolved value instead of reading the reply. For example
                        // "Input>PolicyNo" copies input PolicyNo. Text with a second '>' splits
                        // into three parts and is ignored.
                        if (oTempOutput.sValue.Length >= 6 && oTempOutput.sValue.Substring(0, 6).ToLower() == "input>")
                        {
                            string[] arrOut = oTempOutput.sValue.Split('>');
                            if (arrOut.Count() == 2)
                            {
                                CInput oInput = lInputs.Find(element => element.sName == arrOut[1]);
                                if (oInput != null)
                                    oTempOutput.sCalValue = oInput.sCalValue;
                            }
                        }
                        else
                        {
                            node = xmlDoc.SelectSingleNode(oTempOutput.sValue);
                            if (node != null)
                                oTempOutput.sCalValue = node.Value;
                        }
                    }
                }
                catch (Exception ex)
                {
                    sErrorCode = "2";
                    sErrorMessage = ex.Message;
                }
                bCalculated = true;
            }
            else
                bRet = true;

            return bRet;
        }

        /// <summary>
        /// Returns true for eleven connection and header names: the five MQ settings plus UserName,
        /// Token, Password, LanguageId, CompanyId and Mode.
        /// </summary>
        bool StandardInput(String sName)
        {
            bool bRet = false;
            if (sName == "QueueManager") bRet = true;
            if (sName == "Channel") bRet = true;
            if (sName == "Server") bRet = true;
            if (sName == "RequestQueue") bRet = true;
            if (sName == "ResponseQueue") bRet = true;
            if (sName == "UserName") bRet = true;
            if (sName == "Token") bRet = true;
            if (sName == "Password") bRet = true;
            if (sName == "LanguageId") bRet = true;
            if (sName == "CompanyId") bRet = true;
            if (sName == "Mode") bRet = true;
            return bRet;
        }

        /// <summary>
        /// One "name , value" line per output, using resolved values.
        /// </summary>
        public String GetResults()
        {
            String sText = "";
            foreach (COutput oTempOutput in lOutputs)
                sText = sText + oTempOutput.sName + " , " + oTempOutput.sCalValue + "\r\n";

            return sText;
        }

        // Last Step!
        public bool Calculate(String sInFilename, String sOutFilename)
        {
            String sDebug = "";
            return Calculate(sInFilename, sOutFilename, ref sDebug);
        }

        public bool Calculate(String sInFilename, String sOutFilename, ref String sDebug)
        {
            bool bRet = false;
            dtStart = System.DateTime.Now;

            CStep oForStep = null;

            // Input resolution. A value with exactly one '>' such as "Lookup>PolicyNo" reads
            // output PolicyNo of the step named Lookup, evaluating that step first if needed. An
            // unknown step name appends a "Cant find" line to the sequence error. Values starting
            // with "=" go to CallFunction, and "?" keeps whatever sCalValue was set from outside
            // (as CalculateQueryDefProcess does). An empty value is left alone, and any other
            // text, including "a>b>c", is copied as is.
            foreach (CInput oValue in lInputs)
            {
                String[] arrValues = oValue.sValue.Split('>');
                if (arrValues.Length == 2)
                {
                    CStep oStep = m_FileSequence.oSteps.Find(element => element.sName == arrValues[0]);
                    if (oStep != null)
                    {
                        if (oStep.bCalculated == false)
                        {
                            oStep.Calculate("", "");
                        }

                        COutput oOutput = oStep.lOutputs.Find(element => element.sName == arrValues[1]);
                        if (oOutput != null)
                            oValue.sCalValue = oOutput.sCalValue;
                    }
                    else
                    {
                        m_FileSequence.sLastError = m_FileSequence.sLastError + "Cant find (" + oValue.sValue + ") in (" + sName + "." + oValue.sName + ")\r\n";
                    }
                }
                else
                {
                    if (oValue.sValue.Length > 0)
                    {
                        if (oValue.sValue.Substring(0, 1) == "=")
                        {
                            oValue.sCalValue = CallFunction(oValue.sValue);
                        }
                        else
                        {
                            if (oValue.sValue != "?")
                                oValue.sCalValue = oValue.sValue;
                        }
                    }
                }
            }

            //Get Input Value
            foreach (COutput oTempOutput in lOutputs)
            {
                if (oTempOutput.sValue.Length >=6)
                {
                    if (oTempOutput.sValue.Substring(0, 6).ToLower() == "input>")
                    {
                        string[] arrOut = oTempOutput.sValue.Split('>');
                        if (arrOut.Count() == 2)
                        {
                            CInput oInput = lInputs.Find(element => element.sName == arrOut[1]);
                            if (oInput != null)
                                oTempOutput.sCalValue = oInput.sCalValue;
                        }
                        else
                            oTempOutput.sCalValue = "";
                    }

                }
                else
                    oTempOutput.sCalValue = "";
            }

            // Query-type steps are skipped, returning true, when any input resolved to exactly "".
            // Otherwise the return value is whatever the helper reports.
            switch (sType)
            {
                case "Input":
                case "Output":
                case "Constants":
                    bRet = CalculateConstants();
                    break;
                case "Map":
                    bRet = CalculateMap();
                    break;
                case "QueryDef":
                    if (!InputsEmpty())
                        bRet = CalculateQueryDef(sInFilename, sOutFilename);
                    else
                        bRet = true;
                    break;
                case "AlisWebService":
                    if (!InputsEmpty())
                        bRet = CalculateAlisWebService(sInFilename, sOutFilename);
                    else
                        bRet = true;
                    break;
                case "UpdateAlisWebService":
                    if (!InputsEmpty())
                        bRet = CalculateUpdateAlisWebService(sInFilename, sOutFilename);
                    else
                        bRet = true;
                    break;
                case "QueryDefUpdate":
                    if (!InputsEmpty())
                        bRet = CalculateUpdateQueryDef(sInFilename, sOutFilename);
                    else
                        bRet = true;
                    break;
                case "QueryDefProcess":
                    if (!InputsEmpty())
                        bRet = CalculateQueryDefProcess(sInFilename, sOutFilename, ref sDebug);
                    else
                        bRet = true;
                    break;
                case "ChildUpdateQueryDef":
                    // Builds an XML fragment in output [0]. The element name is that output's
                    // sValue and it carries Mode, Name (the query name) and id="0". Each input
                    // becomes a child element, and a raw value of exactly "Null" becomes an
                    // xsi:nil element. For example output "Child" with input A=1 gives <Child
                    // Mode="m" Name="q" id="0"> then <A>1</A> then </Child>.
                    if (lOutputs.Count() > 0)
                    {
                        lOutputs[0].sCalValue = "<" + lOutputs[0].sValue + " Mode=\"" + this.sMode + "\" Name=\"" + sQueryName + "\" id=\"0\">\r\n";
                        foreach (CInput oValue in lInputs)
                        {
                            if (oValue.sValue == "Null")
                                lOutputs[0].sCalValue = lOutputs[0].sCalValue + "<" + oValue.sName + " xsi:nil=\"true\"/>\r\n";
                            else
                                lOutputs[0].sCalValue = lOutputs[0].sCalValue + "<" + oValue.sName + ">" + oValue.sCalValue + "</" + oValue.sName + ">\r\n";
                        }
                        lOutputs[0].sCalValue = lOutputs[0].sCalValue + "</" + lOutputs[0].sValue + ">";
                    }

                    break;
                case "IF":
                    CalculateIf();
                    break;
                case "ELSE":
                    // ELSE inverts the flag set by IF, and END IF clears it.
                    m_FileSequence.bIfElseFlag = !m_FileSequence.bIfElseFlag;
                    break;
                case "END IF":
                    m_FileSequence.bIfElseFlag = false;
                    break;
                // Records this step's id as the loop start. The count is initialised to 1 only
                // when it is 0, so repeated visits keep it.
                case "FOR":
                    //if first time
                    m_FileSequence.sForStart = sId;
                    if (m_FileSequence.iForCount == 0)
                        m_FileSequence.iForCount = 1;
                    bCalculated = true;
                    break;
                // Raises the count and, while it does not exceed the FOR step's first input, sets
                // the current step back to the FOR step's id. Otherwise it resets the count to 0.
                // With input "3" the count goes 2 and 3 (jump) then 4 (reset), so the body runs
                // three times. A non-numeric count makes Convert.ToInt16 throw out of Calculate.
                case "END FOR":
                    m_FileSequence.iForCount++;
                    oForStep = m_FileSequence.oSteps.Find(element => element.sId == m_FileSequence.sForStart);
                    if (oForStep != null)
                    {
                        if (oForStep.lInputs.Count() > 0)
                        {
                            if (m_FileSequence.iForCount <= Convert.ToInt16(oForStep.lInputs[0].sValue))
                                m_FileSequence.iCurrentStep = Convert.ToInt16(m_FileSequence.sForStart);
                            else
                                m_FileSequence.iForCount = 0;
                        }
                    }
                    bCalculated = true;
                    break;
                case "FOR LIST":
                    CalculateForList();
                    break;
                case "END FOR LIST":
                    // Jumps to one less than the FOR LIST step's id while lines remain, unlike END
                    // FOR, which uses the id itself. FOR and FOR LIST both write the single
                    // sForStart marker, so nested loops share it.
                    oForStep = m_FileSequence.oSteps.Find(element => element.sId == m_FileSequence.sForStart);
                    if (oForStep != null)
                    { 
                        if (oForStep.m_iLoopCount < oForStep.ForList.Count)
                           m_FileSequence.iCurrentStep = Convert.ToInt16(m_FileSequence.sForStart) - 1;
                        bCalculated = true;
                    }


                    break;
                case "Calculation":
                    DoCalculate();
                    break;
            }

            // Every type ends up marked calculated here, even when its helper did not set the
            // flag.
            bCalculated = true;

            dtEnd = System.DateTime.Now;
            return bRet;
        }

        /// <summary>
        /// Input [0]'s resolved value names another input, whose configured value goes to output
        /// [0]. With inputs Key resolved to "B", A="x" and B="y", the output is "y". It needs at
        /// least two inputs and one output, and always returns false.
        /// </summary>
        private bool CalculateMap()
        {
            if (lInputs.Count() > 1 && lOutputs.Count() > 0)
            {
                CInput oMapInput = lInputs.Find(element => element.sName == lInputs[0].sCalValue);
                if (oMapInput != null)
                {
                    lOutputs[0].sCalValue = oMapInput.sValue;
                }
            }

            return false;
        }

        /// <summary>
        /// "input&gt;Name" outputs (prefix matched case-insensitively at position 0) copy that
        /// input's resolved value, and every other output takes its own configured text. It always
        /// returns false.
        /// </summary>
        private bool CalculateConstants()
        {
            foreach (COutput oTempOutput in lOutputs)
            {
                if (oTempOutput.sValue.ToLower().IndexOf("input>") == 0)
                {
                    String[] arrOut1 = oTempOutput.sValue.Split('>');
                    if (arrOut1.Count() == 2)
                    {
                        CInput oInput = lInputs.Find(element => element.sName == arrOut1[1]);
                        if (oInput != null)
                            oTempOutput.sCalValue = oInput.sCalValue;
                    }
                }
                else
                {
                    oTempOutput.sCalValue = oTempOutput.sValue;
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as one input's resolved value is exactly "". A null value does not count,
        /// and a step with no inputs is never treated as empty.
        /// </summary>
        private bool InputsEmpty()
        {
            bool bRet = false;

            foreach (CInput oInput in lInputs)
            {
                if (oInput.sCalValue == "")
                {
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Same positional layout as IF. "+" and "&amp;" concatenate text, so "12" and "3" give
        /// "123". "*" or "x" multiply only when both parse as int, using 64-bit arithmetic, so
        /// 100000 times 100000 gives 10000000000. "!" gives "1" only for exactly "0", otherwise
        /// "0". Exceptions are swallowed, leaving outputs as they were.
        /// </summary>
        private void DoCalculate()
        {
            try
            {
                String sOp = "";
                String sInput = "";
                String sInput2 = "";

                if (lInputs.Count < 2)
                {
                    sErrorCode = "2";
                    sErrorMessage = "'If' step must have 2 or 3 Inputs";
                    return;
                }
                sInput = lInputs[0].sCalValue;
                sOp = lInputs[1].sValue;
                if (lInputs.Count >= 3)
                    sInput2 = lInputs[2].sCalValue;

                int nOutput;
                bool bInt1, bInt2;

                switch (sOp.ToLower())
                {
                    case "+":
                        {
                            if (lOutputs.Count() > 0)
                                lOutputs[0].sCalValue = sInput + sInput2;
                        }
                        break;
                    case "&":
                        {
                            if (lOutputs.Count() > 0)
                                lOutputs[0].sCalValue = sInput + sInput2;
                        }
                        break;
                    case "*":
                    case "x":
                        {
                            if (lOutputs.Count() > 0)
                            {
                                bInt1 = int.TryParse(sInput, out nOutput);
                                bInt2 = int.TryParse(sInput2, out nOutput);
                                if (bInt1 && bInt2)
                                    lOutputs[0].sCalValue = (Convert.ToInt64(sInput) * Convert.ToInt64(sInput2)).ToString();
                            }
                        }
                        break;
                    case "!":
                        {
                            if (lOutputs.Count() > 0)
                            {
                                bInt1 = int.TryParse(sInput, out nOutput);
                                if (sInput == "0")
                                    lOutputs[0].sCalValue = "1";
                                else
                                    lOutputs[0].sCalValue = "0";
                            }
                        }
                        break;

                }
                bCalculated = true;
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// The first evaluation records the loop start and loads the file, keeping only lines
        /// longer than one character. Each evaluation then takes the next line, splits it on tabs
        /// and assigns fields to outputs by position. Line "A\tB\tC" with two outputs gives "A" and
        /// "B", and missing fields leave outputs unchanged. Once lines run out, outputs keep their
        /// last values.
        /// </summary>
        private void CalculateForList()
        {
            if (m_bFirstTimeInFor)
            {
                m_bFirstTimeInFor = false;
                m_FileSequence.sForStart = sId;
                m_iLoopCount = 0;

                try
                {
                    ForList.Clear();
                    // The path is the raw configured value of input [0], not a resolved value.
                    using (StreamReader f = new StreamReader(lInputs[0].sValue))
                    {
                        String sLine;
                        while ((sLine = f.ReadLine()) != null)
                        {
                            if (sLine.Length > 1)
                                ForList.Add(sLine);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On a read failure the list stays empty, so no output is assigned and END FOR
                    // LIST does not loop.
                    sErrorCode = "2";
                    sErrorMessage = ex.Message;
                }
            }

            //Set Current Step!
            if (m_iLoopCount < ForList.Count)
            {
                String[] temp = ForList[m_iLoopCount++].Split('\t');

                for (int i = 0; i < lOutputs.Count(); i++)
                {
                    if (i < temp.Length)
                        lOutputs[i].sCalValue = temp[i];
                }
            }
            bCalculated = true;
        }

        /// <summary>
        /// Returns the request a query or update step would send, without sending it. Other types
        /// return "".
        /// </summary>
        public String CreateInput()
        {
            String sRet = "";
            switch (sType)
            {
                case "QueryDef":
                case "AlisWebService":
                    sRet = CreateInputQueryDef();
                    break;
                case "QueryDefUpdate":
                case "UpdateQueryDef":
                case "UpdateAlisWebService":
                    sRet = CreateInputUpdateQueryDef();
                    break;
            }
            return sRet;
        }

        /// <summary>
        /// The header comes from [QDHeader]. When Password is empty, a Token element is used
        /// instead of a Password element. Header placeholders are replaced before the query name is
        /// appended. Mode "Debug" adds Mode="1", "Schema" adds Mode="2", and anything else adds no
        /// attribute. Each input becomes an element of its name holding its resolved value.
        /// </summary>
        private String CreateInputQueryDef()
        {
            String sRet = "";
            String sUserName = oIniFile.IniReadValue("QDHeader", "UserName");
            String sToken = oIniFile.IniReadValue("QDHeader", "Token");
            String sPassword = oIniFile.IniReadValue("QDHeader", "Password");

            String sLanguageId = oIniFile.IniReadValue("QDHeader", "LanguageId");
            String sCompanyId = oIniFile.IniReadValue("QDHeader", "CompanyId");
            sRet = "<Root><XMLHeader><MethodName>QueryDef</MethodName><UserName>$UserName$</UserName>$Password$<LanguageId>$LanguageId$</LanguageId><CompanyId>$CompanyId$</CompanyId></XMLHeader><XMLBody><Queries><Query Name=\"";
            sRet = sRet.Replace("$UserName$", sUserName);

            if (sPassword == "")
                sRet = sRet.Replace("$Password$", "<Token>" + sToken + "</Token>");
            else
                sRet = sRet.Replace("$Password$", "<Password>" + sPassword + "</Password>");

            sRet = sRet.Replace("$LanguageId$", sLanguageId);
            sRet = sRet.Replace("$CompanyId$", sCompanyId);
            sRet = sRet + sQueryName + "\"";
            if (sMode == "Debug")
                sRet = sRet + " Mode=\"1\" ";
            else if (sMode == "Schema")
                sRet = sRet + " Mode=\"2\" ";
            sRet = sRet + "><Param>\r\n";

            foreach (CInput oInput in lInputs)
                sRet = sRet + "<" + oInput.sName + ">" + oInput.sCalValue + "</" + oInput.sName + ">\r\n";

            sRet = sRet + "</Param></Query></Queries></XMLBody></Root>";

            return sRet;
        }

        /// <summary>
        /// Starts with the UTF8 declaration that SaveResults strips when writing files. Inputs with
        /// an empty or null resolved value are overwritten with their configured value, which
        /// changes the input itself. Names starting with "@" are inserted raw, such as a
        /// ChildUpdateQueryDef fragment, so input names must be non-empty. Placeholders are
        /// replaced after the inputs are appended.
        /// </summary>
        private String CreateInputUpdateQueryDef()
        {
            String sRet = "";
            String sUserName = oIniFile.IniReadValue("QDHeader", "UserName");
            String sToken = oIniFile.IniReadValue("QDHeader", "Token");
            String sPassword = oIniFile.IniReadValue("QDHeader", "Password");
            String sLanguageId = oIniFile.IniReadValue("QDHeader", "LanguageId");
            String sCompanyId = oIniFile.IniReadValue("QDHeader", "CompanyId");
            sRet = @"<?xml version=""1.0"" encoding=""UTF8""?><Root><XMLHeader><MethodName>Update</MethodName><UserName>$UserName$</UserName><Password>$Password$</Password><LanguageId>$LanguageId$</LanguageId><CompanyId>$CompanyId$</CompanyId></XMLHeader><XMLBody><Updates><Update $Mode$ Name=""";
            
            sRet = sRet + sQueryName + "\">";
            foreach (CInput oInput in lInputs)
            {
                if (oInput.sCalValue == "" || oInput.sCalValue == null)
                    oInput.sCalValue = oInput.sValue;
                if (oInput.sName.Substring(0, 1) == "@")
                    sRet = sRet + oInput.sCalValue + "\r\n";
                else
                    sRet = sRet + "<" + oInput.sName + ">" + oInput.sCalValue + "</" + oInput.sName + ">\r\n";
            }
            sRet = sRet + "</Update></Updates></XMLBody></Root>";
            sRet = sRet.Replace("$UserName$", sUserName);
            sRet = sRet.Replace("$Token$", sToken);
            sRet = sRet.Replace("$Password$", sPassword);
            sRet = sRet.Replace("$LanguageId$", sLanguageId);
            sRet = sRet.Replace("$CompanyId$", sCompanyId);

            // Mode "None" drops the attribute. Any other mode, including "", is written as
            // Mode="value".
            if (sMode == "None")
                sRet = sRet.Replace("$Mode$", "");
            else
                sRet = sRet.Replace("$Mode$", "Mode=\"" + sMode + "\"");

            return sRet;
        }

        /// <summary>
        /// Loads the sequence named by sQueryName from the same connection and adds its load errors
        /// to this sequence's errors. This step's resolved inputs are pushed into matching inputs
        /// of the child's first step, and child inputs set to "?" take this step's configured value
        /// by name. The child sequence is then run, its text returned in sDebug, and the last child
        /// step's outputs copied back by name. It always returns false.
        /// </summary>
        private bool CalculateQueryDefProcess(String sInFilename, String sOutFilename, ref String sDebug)
        {
            bool bRet = false;

            FileSequence oFileSequence = new FileSequence(sQueryName, m_connection);
            m_FileSequence.sLastError += oFileSequence.sLastError;
            if (oFileSequence.oSteps.Count() > 0)
            {
                CStep oFirstSequence = oFileSequence.oSteps[0];
                foreach (CInput oIn in lInputs)
                {
                    CInput oInput = oFirstSequence.lInputs.Find(element => element.sName == oIn.sName);
                    if (oInput != null)
                    {
                        oInput.sValue = oIn.sCalValue;
                        oInput.sCalValue = oIn.sCalValue;
                    }
                }

                foreach (CStep oStep in oFileSequence.oSteps)
                {
                    foreach (CInput oIn in oStep.lInputs)
                    {
                        if (oIn.sValue == "?")
                        {
                            CInput oInput = lInputs.Find(element => element.sName == oIn.sName);
                            if (oInput != null)
                                oIn.sCalValue = oInput.sValue;
                        }
                    }
                }
                sDebug = oFileSequence.Calculate();

                CStep oEndSequence = oFileSequence.oSteps[oFileSequence.oSteps.Count() - 1];
                foreach (COutput oOut in lOutputs)
                {
                    COutput oOutput = oEndSequence.lOutputs.Find(element => element.sName == oOut.sName);
                    if (oOutput != null)
                    {
                        oOut.sCalValue = oOutput.sCalValue;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Function names ignore "=", parentheses and case, so "=GetUniqueTIN()" matches. An
        /// unknown name returns the text with parentheses removed but "=" kept, so "=Foo(1)"
        /// becomes "=Foo1".
        /// </summary>
        private String CallFunction(String sName)
        {
            String sRet = "";
            String sTrueName = sName.Replace("=", "").Replace("(", "").Replace(")", "");
            sName = sName.Replace("(", "");
            sName = sName.Replace(")", "");


            switch (sTrueName.ToUpper())
            {
                case "GETUNIQUETIN":
                    sRet = GetUniqueTIN();
                    break;
                default:
                    sRet = sName;
                    break;
            }

            return sRet;
        }

        private string GetUniqueTIN()
        {
            // The leading 3 is copied as a literal, followed by two-digit day, 24-hour hour,
            // minutes and seconds. For example 14:03:09 on the 5th gives "305140309", and two
            // calls in the same second return the same value.
            String sRet = DateTime.Now.ToString("3ddHHmmss");

            return sRet;
        }

        //For Display Only
        public void CalculateSave(String sInFilename, String sOutFilename)
        {
            // Clears the sequence's error text, then resolves only "Step>Output" inputs; literals
            // and functions are not evaluated here.
            m_FileSequence.sLastError = "";

            foreach (CInput oValue in lInputs)
            {
                if (oValue != null)
                {
                    String[] arrValues = oValue.sValue.Split('>');
                    if (arrValues.Length == 2)
                    {
                        CStep oStep = m_FileSequence.oSteps.Find(element => element.sName == arrValues[0]);
                        if (oStep != null)
                        {
                            if (oStep.bCalculated == false)
                            {
                                oStep.Calculate("", "");
                            }
                            COutput oOutput = oStep.lOutputs.Find(element => element.sName == arrValues[1]);
                            if (oOutput != null)
                                oValue.sCalValue = oOutput.sCalValue;
                        }
                        else
                        {
                            m_FileSequence.sLastError = m_FileSequence.sLastError + "Cant find (" + arrValues[0] + ") in (" + oValue.sName + ")\r\n";
                        }
                    }
                }
            }

            // Only Constants and query types do any work. This switch accepts "UpdateQueryDef",
            // whereas Calculate accepts "QueryDefUpdate". Other types stop after input resolution
            // and are not marked calculated.
            switch (sType)
            {
                case "Constants":
                    foreach (COutput oOutput in this.lOutputs)
                        oOutput.sCalValue = oOutput.sValue;
                    bCalculated = true;
                    break;
                case "QueryDef":
                    CalculateQueryDef(sInFilename, sOutFilename);
                    break;
                case "AlisWebService":
                    CalculateAlisWebService(sInFilename, sOutFilename);
                    break;
                case "UpdateAlisWebService":
                    CalculateUpdateAlisWebService(sInFilename, sOutFilename);
                    break;
                case "UpdateQueryDef":
                    CalculateUpdateQueryDef(sInFilename, sOutFilename);
                    break;
            }
        }
    }
}
