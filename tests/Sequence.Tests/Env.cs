/*
 * Test helpers. The static constructor moves the current directory to the run folder and reads the
 * settings file once. The other members open ODBC connections from the settings file's connection
 * string, run scalar queries and hand out process ids. They also build steps with inputs and
 * outputs fluently, save a process row with its steps, and wrap a query in a QueryDef request.
 * Parallel test runs are disabled for the assembly because the tests share the settings file, the
 * current directory and the database.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.IO;
using CSequence;
using Ini;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sequence.Tests
{
    // The run folder that scripts/check.sh prepares: settings file, PostgreSQL and the ALIS stand-in
    public static class Env
    {
        public const string sIniPath = @"C:\Zalvetra\Sequence\Sequence.ini";
        public static readonly IniFile oIni;
        /// <summary>
        /// Ids start at 101 and are unique only within one test run.
        /// </summary>
        private static int m_iNextProcess = 100;

        static Env()
        {
            // The relative default is resolved against the current directory at this moment, and
            // SEQUENCE_RUN replaces it when set.
            Directory.SetCurrentDirectory(Environment.GetEnvironmentVariable("SEQUENCE_RUN") ?? "../../../../../run");
            oIni = new IniFile(sIniPath);
        }

        public static DbConnection Open()
        {
            DbConnection oConnection = new OdbcConnection(oIni.IniReadValue("Settings", "ConnectionString"));
            oConnection.Open();
            return oConnection;
        }

        public static string Scalar(DbConnection oConnection, string sSql)
        {
            DbCommand oCommand = oConnection.CreateCommand();
            oCommand.CommandText = sSql;
            // Null and DBNull both give "", and a count comes back as its digits, such as "5".
            return Convert.ToString(oCommand.ExecuteScalar());
        }

        public static int NewProcessId()
        {
            return ++m_iNextProcess; // small, as CWikiSourceControl keeps ids as Int16; check.sh starts with an empty database
        }

        // A step of a stored process, written through CStep.Save as the program writes it
        public static CStep Step(FileSequence oSequence, DbConnection oConnection, int iProcess, string sName, string sType, string sQueryName = "", string sMode = "None")
        {
            CStep oStep = new CStep(oSequence, oConnection);
            oStep.sProcessId = iProcess.ToString();
            // Ids follow the order of adding, so the third step added gets "3".
            oStep.sId = (oSequence.oSteps.Count + 1).ToString();
            oStep.sName = sName;
            oStep.sType = sType;
            oStep.sQueryName = sQueryName;
            oStep.sMode = sMode;
            oSequence.oSteps.Add(oStep);
            return oStep;
        }

        public static CStep In(this CStep oStep, string sName, string sValue)
        {
            // Inputs and outputs share one numbering: In, In, Out gives ids 1, 2, 3.
            oStep.lInputs.Add(new CInput(sName, sValue, (oStep.lInputs.Count + oStep.lOutputs.Count + 1).ToString(), oStep));
            return oStep;
        }

        public static CStep Out(this CStep oStep, string sName, string sValue)
        {
            oStep.lOutputs.Add(new COutput(sName, sValue, (oStep.lInputs.Count + oStep.lOutputs.Count + 1).ToString(), oStep));
            return oStep;
        }

        public static void SaveProcess(DbConnection oConnection, int iProcess, string sName, FileSequence oSequence)
        {
            DbCommand oCommand = oConnection.CreateCommand();
            // Single quotes are doubled for the SQL literal, so It's is written as 'It''s'.
            oCommand.CommandText = "insert into T_API_QD_PROCESS (ID,NAME) values (" + iProcess + ",'" + sName.Replace("'", "''") + "')";
            oCommand.ExecuteNonQuery();
            foreach (CStep oStep in oSequence.oSteps)
            {
                // The process row goes in first, and the first step whose Save reports an error
                // fails the test.
                oStep.Save();
                Assert.Equal("", oStep.sErrorMessage);
            }
        }

        public static string QueryDefXml(string sQuery, string sParams)
        {
            // Both arguments are inserted as they are, so parameters must already be escaped XML,
            // as in x&amp;y.
            return "<Root><XMLHeader><MethodName>QueryDef</MethodName><UserName>u</UserName></XMLHeader><XMLBody><Queries><Query Name=\"" + sQuery + "\"><Param>" + sParams + "</Param></Query></Queries></XMLBody></Root>";
        }
    }
}
