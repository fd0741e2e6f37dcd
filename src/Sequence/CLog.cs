using System;
using System.Linq;
using System.Windows.Forms;
using CSequence;
using System.IO;
using Ini;

namespace Sequence
{
    class CLog
    {
        IniFile m_oIni;
        DateTime dStart;
        DateTime dEnd;
        long m_iRunNum = 0;
        long m_iInc = 0;
        string m_sFolder;
        RichTextBox m_rtbErrors = null;
        string m_sStepHtml = @"
<Table class=""gridtable"" style=""border-width: 1px; border-style: solid; padding: 1px; margin: 1px; background-color: #FFFFFF; width: 100%;"">
<TR><th>Step Id</th><th>Step Name</th><th>Start Time</th><th>End Time</th><th>Inputs</th><th>Outputs</th><th>Input XML</th><th>Output XML</th></TR>
%Step%
</Table>
        ";
        string m_sHtml = @"
<html xmlns=""http://www.w3.org/1999/xhtml"" style=""font-family: 'Courier New', Courier, monospace; font-weight: normal; background-color: #C0C0C0;"">
<head>
    <title>Sequence %SequenceName% - Log Run Number %RunNumber%</title>
    <META http-equiv=""Content-Style-Type"" content=""text/css"">
   <link href=""default.css"" rel=""stylesheet"" type=""text/css"" />
</head>
<body>
<br/><h1>%SequenceName% - Run Number %RunNumber% (Time=%Time%ms)</h1><br/> 
%Step%
</body>
";

        public CLog()
        {
        }

        public CLog(IniFile oIni, RichTextBox rtbErrors)
        {
            m_rtbErrors = rtbErrors;
            m_oIni = oIni;
            dStart = DateTime.Now;
            // The run number is bumped and saved before the run, so each log gets a new number. A
            // value in RunNum that is not a number throws here.
            m_iRunNum = Convert.ToInt64(m_oIni.IniReadValue("Settings", "RunNum", "0")) + 1;
            m_oIni.IniWriteValue("Settings", "RunNum", m_iRunNum.ToString());
            // WriteMessage writes to the RichTextBox given here.
            WriteMessage("Started (RunNum:" + m_iRunNum.ToString() + ") at " + DateTime.Now.ToString());
            m_iInc = 0;
            m_sFolder = m_oIni.IniReadValue("Settings", @"LogFolder", @"C:\Zalvetra\Sequence\Logs\");
            if (!m_sFolder.EndsWith(@"\") && !m_sFolder.EndsWith("/")) m_sFolder += Path.DirectorySeparatorChar; // the file names are added to it
            if (!Directory.Exists(m_sFolder))
            {
                Directory.CreateDirectory(m_sFolder);
            }
        }

        public void StartStep(CStep oSt)
        {
            WriteMessage("    Running step '" + oSt.sName + "'");
            // m_iInc numbers the steps of this run, and InFileName/OutFileName use it. Call
            // StartStep first, so the third step of run 7 uses "In-7.3.xml".
            m_iInc++;
        }

        public void EndStep(CStep oSt, string sDebugMessage)
        {
            string sIns = "";
            string sOuts = "";
            foreach (CInput oIn in oSt.lInputs)
            {
                sIns += oIn.sName + "-" + oIn.sCalValue + "<br/>";
            }
            foreach (COutput oOut in oSt.lOutputs)
            {
                // Outputs go both to the message box and to the HTML row.
                WriteMessage("      Result " + oOut.sName + "=" + oOut.sCalValue);
                sOuts += oOut.sName + "-" + oOut.sCalValue + "<br/>";
            }

            // A step with no input file gets "-" in both XML columns; sOutFilename is not checked.
            if (oSt.sInFilename != "")
            {
                // Each row is added with a new %Step% after it, so the placeholder stays last and
                // rows keep run order.
                m_sStepHtml = m_sStepHtml.Replace("%Step%", 
                @"<TR><TD>" +
            oSt.sId + "</TD><TD>" +
            oSt.sName + "</TD><TD>" +
            oSt.dtStart.ToString("yyyy/MM/dd HH:mm:ss") + "</TD><TD>" +
            oSt.dtEnd.ToString("yyyy/MM/dd HH:mm:ss") + "</TD><TD>" +
             sIns + "</TD><TD>" +
            sOuts + 
            sDebugMessage + "</TD><TD>" +
            @"<a href=""" + oSt.sInFilename + @""">Input.xml</a>" +
            @"</TD><TD>" +
 @"<a href=""" + oSt.sOutFilename + @""">Output.xml</a>" +
            @"</TD></TR>
%Step%");
            }
            else
            {
                m_sStepHtml = m_sStepHtml.Replace("%Step%",
                @"<TR><TD>" +
            oSt.sId + "</TD><TD>" +
            oSt.sName + "</TD><TD>" +
            oSt.dtStart.ToString("yyyy/MM/dd HH:mm:ss") + "</TD><TD>" +
            oSt.dtEnd.ToString("yyyy/MM/dd HH:mm:ss") + "</TD><TD>" +
             sIns + "</TD><TD>" +
            sOuts +
            sDebugMessage + "</TD><TD>" +
            @"-" +
            @"</TD><TD>" +
 @"-" +
            @"</TD></TR>
%Step%");
            }

        }

        public void WriteMessage(string sMess)
        {
            // The newest message goes on top.
            m_rtbErrors.Text = sMess + "\r\n" + m_rtbErrors.Text;
        }

        public string OutFileName()
        {
            return m_sFolder + @"Out-" + m_iRunNum + "." + m_iInc + @".xml";
        }

        public string InFileName()
        {
            return m_sFolder + @"In-" + m_iRunNum + "." + m_iInc + @".xml";
        }

        public void Finish(FileSequence oFileSequence)
        {
            WriteMessage("Finished at " + DateTime.Now.ToString());
            dEnd = DateTime.Now;

            WriteMessage(oFileSequence.sLastError);
            // This reads the last step, so oSteps must not be empty.
            WriteMessage(oFileSequence.oSteps[oFileSequence.oSteps.Count() - 1].GetResults());
            WriteMessage("Time " + dEnd.Subtract(dStart).TotalMilliseconds.ToString() + " ms");            

            m_sHtml = m_sHtml.Replace("%SequenceName%", oFileSequence.sName);
            m_sHtml = m_sHtml.Replace("%RunNumber%", m_iRunNum.ToString());
            m_sHtml = m_sHtml.Replace("%Time%", dEnd.Subtract(dStart).TotalMilliseconds.ToString());

            // The trailing placeholder must be removed before insertion, or a literal %Step% would
            // remain in the page. After this the templates hold no placeholders, so a second
            // Finish changes nothing.
            m_sStepHtml = m_sStepHtml.Replace("%Step%", "");
            m_sHtml = m_sHtml.Replace("%Step%", m_sStepHtml);

            // Run-<n>.html is overwritten, not appended.
            using (StreamWriter streamWriter = new StreamWriter(m_sFolder + "Run-" + m_iRunNum + ".html", false))
            {
                streamWriter.Write(m_sHtml);
            }

        }


    }
}
