using System;
using System.Text.RegularExpressions;

namespace CSequence
{
    //
    // The code's SQL is written for Oracle; this turns it into SQL that the connection's database runs
    //
    public class CSqlString
    {
        public const string sOracle = "Oracle";
        public const string sPostgreSQL = "PostgreSQL";

        /// <summary>
        /// Any connection string containing "postgres" in any case counts as PostgreSQL. Everything
        /// else, including null, counts as Oracle.
        /// </summary>
        public static string GetConnectionType(string sConnectionString)
        {
            if ((sConnectionString ?? "").ToLower().Contains("postgres"))
                return sPostgreSQL;
            return sOracle;
        }

        public static string TestType(string sSql, string sConnectionType)
        {
            if (sConnectionType == sPostgreSQL)
            {
                // PostgreSQL runs the statements of a Begin ... End; block one after another in one command
                sSql = Regex.Replace(sSql, @"^\s*begin\b", "", RegexOptions.IgnoreCase);
                // Only a leading "Begin" and a trailing "End;" are removed. A Begin or End in the
                // middle of the text is kept.
                sSql = Regex.Replace(sSql, @"\bend\s*;\s*$", "", RegexOptions.IgnoreCase);
                // nvl( is rewritten to coalesce(, which PostgreSQL has in its place.
                sSql = Regex.Replace(sSql, @"\bnvl\s*\(", "coalesce(", RegexOptions.IgnoreCase);
            }
            return sSql;
        }

        /// <summary>
        /// The step's parameters are deleted before the step row, then sInsertSql is appended.
        /// Everything runs as one Begin ... End; block.
        /// </summary>
        public static string GetDeleteProcess(string sConnectionType, string sProcessId, string sStepId, string sInsertSql)
        {
            string sSql = "Begin\r\n";
            sSql += "delete from T_API_QD_PROCESS_STEP_PARAMS where PROCESS_ID=" + sProcessId + " and STEP_ID=" + sStepId + ";\r\n";
            sSql += "delete from T_API_QD_PROCESS_STEP where PROCESS_ID=" + sProcessId + " and ID=" + sStepId + ";\r\n";
            sSql += sInsertSql;
            sSql += "End;\r\n";
            return TestType(sSql, sConnectionType);
        }
    }
}
