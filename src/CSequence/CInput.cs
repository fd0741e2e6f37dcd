/*
 * Turns each parameter row of a step into one insert statement for the step parameters table. The
 * three subclasses only fix the type letter: "I" for inputs, "O" for outputs and "D" for displays.
 * The short constructor gives a new parameter the next free ID among all of its step's parameters.
 * ToSql fills in the step's current process and step ids, while ToCopySql writes fixed tokens
 * where those ids go.
 */
using System;
using System.Linq;

namespace CSequence
{
    //
    // A step's parameter row in T_API_QD_PROCESS_STEP_PARAMS: Inputs (I), Outputs (O) and Displays (D)
    //
    public abstract class CParam
    {
        public string sName = "";
        public string sValue = "";
        public string sCalValue = "";
        public string sID = "";
        /// <summary>
        /// The owning step; ToSql reads its sProcessId and sId at call time, so a step renumbered
        /// later gets its new id in the SQL.
        /// </summary>
        private CStep m_oStep;
        /// <summary>
        /// Written to PARAMS_TYPE and set only through the subclass constructors.
        /// </summary>
        private string m_sType;

        protected CParam(string sType, string sName, string sValue, string sId, CStep oStep)
        {
            m_sType = sType;
            this.sName = sName;
            this.sValue = sValue;
            this.sID = sId;
            m_oStep = oStep;
        }

        protected CParam(string sType, CStep oStep)
        {
            m_sType = sType;
            m_oStep = oStep;
            int iMax = 0;
            // IDs that are not integers are skipped; existing IDs "3", "7" and "x" give iMax 7 and
            // the new ID "8", and a step with no parameters gives "1".
            foreach (CParam oParam in oStep.lInputs.Cast<CParam>().Concat(oStep.lOutputs).Concat(oStep.lDisplay))
            {
                int iId;
                if (int.TryParse(oParam.sID, out iId) && iId > iMax)
                    iMax = iId;
            }
            sID = (iMax + 1).ToString();
        }

        public string ToSql()
        {
            return GetSql(m_oStep.sProcessId, m_oStep.sId);
        }

        public string ToCopySql()
        {
            // The literal tokens "$ProcessId$" and "$StepId$" stand in the statement instead of
            // real ids.
            return GetSql("$ProcessId$", "$StepId$");
        }

        private string GetSql(string sProcessId, string sStepId)
        {
            // Only name and value are quoted, with single quotes doubled and null written as empty
            // (it's becomes 'it''s'); ids and type go in as they are, and each statement ends in
            // ";\r\n" so several can be joined.
            return "insert into T_API_QD_PROCESS_STEP_PARAMS (PROCESS_ID,STEP_ID,ID,PARAMS_TYPE,NAME,PARAMS_VALUE) values (" +
                sProcessId + "," + sStepId + "," + sID + ",'" + m_sType + "','" + (sName ?? "").Replace("'", "''") + "','" + (sValue ?? "").Replace("'", "''") + "');\r\n";
        }
    }

    public class CInput : CParam
    {
        public CInput(string sName, string sValue, string sId, CStep oStep) : base("I", sName, sValue, sId, oStep) { }
        public CInput(CStep oStep) : base("I", oStep) { }
    }

    public class COutput : CParam
    {
        public COutput(string sName, string sValue, string sId, CStep oStep) : base("O", sName, sValue, sId, oStep) { }
    }

    public class CDisplay : CParam
    {
        public CDisplay(string sName, string sValue, string sId, CStep oStep) : base("D", sName, sValue, sId, oStep) { }
    }
}
