/*
 * Builds and runs a sequence of steps from a process definition stored in database tables. The
 * constructor that takes a process name looks up the process row's ID and calls Load. Load reads
 * that process's steps in step-ID order, builds a CStep for each row and has AddParams attach the
 * step's input, output and display parameters. Calculate then walks the steps in that order, runs
 * each one the IF/ELSE flag allows, and writes every run step's inputs and outputs as nested HTML
 * lists. Query failures are appended to sLastError and passed to any Error handler rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace CSequence
{
    /// <summary>
    /// Every query uses the single connection handed to a constructor, and each loaded step
    /// receives it too. Nothing in this class opens or closes that connection, so the caller must
    /// supply an open one before constructing by process name or calling Load.
    /// </summary>
    public class FileSequence
    {
        /// <summary>
        /// Each error message is appended with a trailing CRLF. Nothing in this class clears it, so
        /// messages build up across calls.
        /// </summary>
        public string sLastError;
        /// <summary>
        /// Within this class it is only read, by GetProcessName.
        /// </summary>
        public bool bIsDirty;
        public int m_RunNum;
        public int m_iId;
        public int iCurrentStep;
        public string sForStart;
        public int iForCount;
        /// <summary>
        /// Set at construction. GetTime and ToString measure elapsed time from this moment.
        /// </summary>
        private DateTime dStart;
        public string sName;

        /// <summary>
        /// Backs the Error event. Each raise checks it for null, so errors with no subscriber are
        /// only recorded in sLastError.
        /// </summary>
        private ErrorRaised m_errorRaised;
        public event ErrorRaised Error
        {
            add
            {
                m_errorRaised += value;
            }
            remove
            {
                m_errorRaised -= value;
            }
        }
        private DbConnection m_connection;
        private string m_sStartFile;

        #region "Flags"

        /// <summary>
        /// While true, ToRunStep lets through only IF, ELSE and END IF steps. It is public and is
        /// never set to true within this class.
        /// </summary>
        public bool bIfElseFlag = false;

        #endregion

        #region "Wait for user fields' definition"
            
            public string sStreamLine = "";

        #endregion

        /// <summary>
        /// Holds steps in load order, which is ascending step ID. Calculate runs them in this
        /// order.
        /// </summary>
        public List<CStep> oSteps = new List<CStep>();

        /// <summary>
        /// Leaves the connection null, so a later Load fails inside the try and is reported through
        /// sLastError and Error.
        /// </summary>
        public FileSequence()
        {
            dStart = DateTime.Now;
        }

        public FileSequence(System.Data.Common.DbConnection oConnection)
        {
            m_connection = oConnection;   
            dStart = DateTime.Now;
        }

        private System.Data.Common.DbConnection GetConnection()
        {
            return this.m_connection;
        }

        /// <summary>
        /// Only the first row matching the exact name is read. If no row matches, or its ID is
        /// empty, Load is not called and oSteps stays empty.
        /// </summary>
        public FileSequence(string sProcessName, System.Data.Common.DbConnection oConnection)
        {
            m_connection = oConnection;
            dStart = DateTime.Now;
            DbCommand cmd = null;
            DbDataReader odr = null;
            try
            {
                // Single quotes are doubled so the name fits inside the SQL literal; for example
                // ab'c becomes 'ab''c'. A null name is treated as an empty string.
                string sQuery = "select * from t_api_qd_process where name ='" + (sProcessName ?? "").Replace("'", "''") + "'";
                cmd = GetConnection().CreateCommand();
                cmd.CommandText = sQuery;
                cmd.CommandType = System.Data.CommandType.Text;
                odr = cmd.ExecuteReader();
                if (odr.Read())
                {
                    if (odr["ID"].ToString().Length > 0)
                    {
                        m_iId = Convert.ToInt32(odr["ID"].ToString());
                        Load();
                    }
                    
                }
                odr.Close();
                odr.Dispose();
            }
            catch (Exception e)
            {
                sLastError += e.Message + "\r\n"; // no handler can be attached yet
                if (m_errorRaised != null) m_errorRaised(this, e.Message);
            }
            finally
            {
                // When an exception skips the Close and Dispose calls in the try block, this block
                // still releases the reader and command.
                if (odr != null) odr.Close();
                if (cmd != null) cmd.Dispose();
            }
        }


        /// <summary>
        /// A dirty sequence named Main is shown as Main*.
        /// </summary>
        public string GetProcessName()
        {
            if (bIsDirty)
                return sName + "*";
            else
                return sName;
        }
          
        public string GetTime()
        {
            // TimeSpan text; for example, 90.5 seconds after construction this gives
            // 00:01:30.5000000.
            return DateTime.Now.Subtract(dStart).ToString();
        }

        public CStep FindStep(string sName)
        {
            CStep oStep;
            // Returns the first step whose name matches exactly with ==, or null if none does.
            oStep = oSteps.Find(element => element.sName == sName);
            return oStep;
        }

        public string UnqueName(string sName)
        {
            int iIndex = 1;
            string sNewName = sName;
            CStep oStep = this.FindStep(sName);
            while (oStep!=null)
            {
                // The counter suffix is always added to the original name, never to the last
                // candidate. With Load and Load1 taken, this tries Load1 and then returns Load2.
                sNewName = sName + (iIndex++).ToString();
                oStep = this.FindStep(sNewName);
            }
            return sNewName;
        }

        public override string ToString()
        {
            string sInfo = "FileSequence: Steps(";
            // A header line with the step count and elapsed time, followed by each step's own
            // ToString output.
            sInfo += oSteps.Count() + ") - " + DateTime.Now.Subtract(dStart).ToString() + "\r\n";
            foreach (CStep oStep in oSteps)
            {
                sInfo += oStep.ToString();
            }
            return sInfo;
        }


        public string sStartFile
        {
            get { return m_sStartFile; }
            set {
                m_sStartFile = value; }
            
        }

        private void AddParams(CStep oStep)
        {
            // Selects parameter rows matching both the step's process id and its step id.
            string sQuery = "select * from T_API_QD_PROCESS_STEP_PARAMS where process_id=" + oStep.sProcessId + " and STEP_ID=" + oStep.sId;
            DbCommand cmd = null;
            DbDataReader odr = null;
            try
            {
                cmd = GetConnection().CreateCommand();
                cmd.CommandText = sQuery;
                cmd.CommandType = System.Data.CommandType.Text;
                odr = cmd.ExecuteReader();
                while (odr.Read())
                {
                    string sName = odr["NAME"].ToString();
                    string sValue = odr["PARAMS_VALUE"].ToString();
                    string sId = odr["ID"].ToString();
                    // I, O and D place the parameter in the step's input, output or display list.
                    // Rows with any other type code are ignored.
                    switch (odr["PARAMS_TYPE"].ToString())
                    {
                        case "I":
                            if (sName != null)
                            {
                                CInput oInput = new CInput(sName, sValue, sId, oStep);
                                oStep.lInputs.Add(oInput);
                            }
                            break;
                        case "O":
                            if (sName != null)
                            {
                                COutput oOutput = new COutput(sName, sValue, sId, oStep);
                                oStep.lOutputs.Add(oOutput);
                            }
                            break;
                        case "D":
                            if (sName != null)
                            {
                                CDisplay oDisplay = new CDisplay(sName, sValue, sId, oStep);
                                oStep.lDisplay.Add(oDisplay);
                            }
                            break;
                        default:
                            break;
                    }
                }
                odr.Close();
                odr.Dispose();
                cmd.Dispose();
            }
            catch (Exception e)
            {
                // The failing query text is included so the message identifies which step's
                // parameters failed.
                sLastError += e.Message + " (" + sQuery + ")\r\n";
                if (m_errorRaised != null) m_errorRaised(this, e.Message + " (" + sQuery + ")");
            }
            finally
            {
                if (odr != null) odr.Close();
                if (cmd != null) cmd.Dispose();
            }
        }


        #region "Series evaluator "
        /// <summary>
        /// To know whether a step is to be run or not
        /// In case of an (incomplete / unsuccessful) IF - ELSE - END IF, we skip the subsequent steps to the END IF.
        /// If we are processing  if/else/endif steps, we run all the steps 
        /// </summary>
        private bool ToRunStep(CStep oStep)
        {
            bool bToRun = true;

            // Step types are compared as exact, case-sensitive strings.
            if (this.bIfElseFlag == true)
            { if (oStep.sType != "IF" && oStep.sType != "ELSE" && oStep.sType != "END IF")
                bToRun = false;
            }
            return bToRun ;

        }
        /// <summary>
        /// Formats the calculated series in a list form
        /// </summary>
        public string Calculate()
        {
            string sInfo = "<UL>";
            bool bToBreak = false;
            foreach (CStep oStep in this.oSteps)
            {
                if (ToRunStep(oStep) )
                {
                    // A skipped step never needs to reset this value: once a run step returns true
                    // the loop exits at the break below, so it is always false when a skipped step
                    // is reached.
                    bToBreak = oStep.Calculate("", "");

                    // The step whose result ends the loop is still written out before the break.
                    // Times use a 24-hour yyyy/MM/dd HH:mm:ss format.
                    sInfo += "<LI>" + oStep.sId + " , " + oStep.sName + " , " + oStep.sType + " , " + oStep.dtStart.ToString("yyyy/MM/dd HH:mm:ss") + " , " + oStep.dtEnd.ToString("yyyy/MM/dd HH:mm:ss") + "\r\n";
                    sInfo += "<UL>";
                    foreach (CInput oInput in oStep.lInputs)
                    {
                        sInfo += "<LI>I(" + oInput.sName + ")=" + oInput.sCalValue;
                    }
                    sInfo += "</UL>";
                    sInfo += "<UL>";
                    foreach (COutput oOutput in oStep.lOutputs)
                    {
                        sInfo += "<LI>O(" + oOutput.sName + ")=" + oOutput.sCalValue;
                    }
                    sInfo += "</UL>";
                }
                if (bToBreak) break;
            }
            // Closes the outer list. Items are opened with LI and never explicitly closed.
            return sInfo + "</UL>";
        }

        #endregion

        #region "Load from DB"

        public void Load()
        {
            // Because of the left outer join, a process with no steps still returns one row, with
            // a null step ID.
            string sQuery = "select t_api_qd_process.name as process, t_api_qd_process_step.ID,t_api_qd_process_step.PROCESS_ID," + 
            "          t_api_qd_process_step.NAME,t_api_qd_process_step.QUERY_NAME,t_api_qd_process_step.STEP_MODE, " +
            "          t_api_qd_process_step.TYPE sType " +
            "from t_api_qd_process " +
            "left outer join t_api_qd_process_step on  t_api_qd_process.id =  t_api_qd_process_step.process_id " +
            "where t_api_qd_process.id = " + this.m_iId.ToString() + " " + 
            "order by t_api_qd_process_step.ID";

            DbCommand cmd = null;
            DbDataReader odr = null;
            try
            {
                cmd = GetConnection().CreateCommand();
                cmd.CommandText = sQuery;
                cmd.CommandType = System.Data.CommandType.Text;
                odr = cmd.ExecuteReader();
                while (odr.Read())
                {
                    // Skips the empty-ID row produced by a process that has no steps, so no empty
                    // CStep is created.
                    if (odr["ID"].ToString().Length > 0)
                    {

                        CStep oStep = new CStep(odr, m_connection, this);
                        // Each step gets its parameters through a separate command before it is
                        // appended to the list.
                        AddParams(oStep);
                        // Load appends without clearing oSteps, so calling it a second time adds
                        // the same steps again.
                        oSteps.Add(oStep);
                    }
                }
                odr.Close();
                odr.Dispose();
                cmd.Dispose();
                
            }
            catch (Exception e)
            {
                sLastError += e.Message + " (" + sQuery + ")\r\n";
                if (m_errorRaised != null) m_errorRaised(this, e.Message + " (" + sQuery + ")");
            }
            finally
            {
                if (odr != null) odr.Close();
                if (cmd != null) cmd.Dispose();
            }
        }

        #endregion
        
        /// <summary>
        /// The sender is the FileSequence. The message text includes the failing query when it
        /// comes from Load or AddParams.
        /// </summary>
        public delegate void ErrorRaised (object sender, string sError);
    }
}
