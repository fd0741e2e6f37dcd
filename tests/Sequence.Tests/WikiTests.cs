/*
 * Drives the wiki source control two ways: through FrmSequence2's menu handlers on the UI thread,
 * and through direct calls to CWikiSourceControl against the wiki whose path and password come
 * from the ini file. Each form test opens a newly created demo process and checks it in, then
 * clicks handlers by reflection and reads the form's private state and menu items. Message boxes
 * are answered before the click that raises them. One test routes traffic through a local HTTP
 * forwarder so that a single read of the status page fails.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CSequence;
using Xunit;

namespace Sequence.Tests
{
    // Source control through the MediaWiki that check.sh starts: the Source Control menu and CWikiSourceControl
    public class WikiTests
    {
        private static CWikiSourceControl Wiki()
        {
            CWikiSourceControl oWiki = new CWikiSourceControl();
            // A new connection to library "Sequence" on each call; if login fails, sLastError
            // becomes the assertion message.
            Assert.True(oWiki.Connect(Env.oIni.IniReadValue("Wiki", "Path"), "Admin", Env.oIni.IniReadValue("Wiki", "Password"), "Sequence"), oWiki.sLastError);
            return oWiki;
        }

        private static FrmSequence2.eSourceControlState State(FrmSequence2 oFrm)
        {
            return Ui.GetField<FrmSequence2.eSourceControlState>(oFrm, "eSCState");
        }

        private static bool Enabled(FrmSequence2 oFrm, string sItem)
        {
            return Ui.GetField<ToolStripMenuItem>(oFrm, sItem).Enabled;
        }

        /// <summary>
        /// The returned process id also names the wiki page, as "Demo" + id.
        /// </summary>
        private static FrmSequence2 CheckedIn(out int iProcess)
        {
            iProcess = ProgramTests.Demo();
            FrmSequence2 oFrm = ProgramTests.Open(iProcess);
            Assert.True(Enabled(oFrm, "sourceControlToolStripMenuItem"));
            Ui.Click(oFrm, "checkInToolStripMenuItem_Click");
            return oFrm;
        }

        /// <summary>
        /// Set by the test and cleared by the forwarder after it sends one 503, so exactly one
        /// status read fails.
        /// </summary>
        private static bool m_bFailStatusRead;

        // The wiki behind a forwarder that answers 503 to a read of the status page <sLibrary> once m_bFailStatusRead is set
        private static string FlakyWiki(string sLibrary)
        {
            // Port 0 makes the system choose a free port; the listener is stopped at once so
            // HttpListener can bind it.
            TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
            oFree.Start();
            string sUrl = "http://127.0.0.1:" + ((IPEndPoint)oFree.LocalEndpoint).Port + "/";
            oFree.Stop();
            HttpListener oListener = new HttpListener();
            oListener.Prefixes.Add(sUrl);
            oListener.Start();
            // Request and response headers are not forwarded, so the wiki session cookies live in
            // this container, shared by all forwarded requests.
            CookieContainer oCookies = new CookieContainer();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext oContext = oListener.GetContext();
                    // Matches any method whose query ends with titles=<library>.
                    if (oContext.Request.Url.Query.EndsWith("titles=" + sLibrary) && m_bFailStatusRead)
                    {
                        m_bFailStatusRead = false;
                        oContext.Response.StatusCode = 503;
                    }
                    else
                    {
                        HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(Env.oIni.IniReadValue("Wiki", "Path").TrimEnd('/') + oContext.Request.Url.PathAndQuery);
                        oRequest.Method = oContext.Request.HttpMethod;
                        oRequest.CookieContainer = oCookies;
                        // POST bodies are copied with their content type.
                        if (oContext.Request.HasEntityBody)
                        {
                            oRequest.ContentType = oContext.Request.ContentType;
                            using (Stream oBody = oRequest.GetRequestStream()) oContext.Request.InputStream.CopyTo(oBody);
                        }
                        // Only the body of the wiki's reply is copied back; the client gets the
                        // default status.
                        using (WebResponse oResponse = oRequest.GetResponse()) oResponse.GetResponseStream().CopyTo(oContext.Response.OutputStream);
                    }
                    oContext.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return sUrl;
        }

        [Fact]
        public void Check_in_puts_the_sql_on_the_page_and_marks_the_status()
        {
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = CheckedIn(out int iProcess);
                Assert.Equal(FrmSequence2.eSourceControlState.CheckedIn, State(oFrm));
                Assert.False(Enabled(oFrm, "checkInToolStripMenuItem"));
                Assert.True(Enabled(oFrm, "checkOutToolStripMenuItem"));
                // The page holds the save command with CRLF turned into LF and a trailing newline.
                Assert.Equal(oFrm.GetSaveCommand().Replace("\r\n", "\n") + "\n", Wiki().GetText("Demo" + iProcess));
                // "-" is what a page checked out to no one shows.
                Assert.Equal("-", Wiki().FindById(iProcess.ToString()).sCheckedOutTo);

                // Another user checks the page out directly on the wiki; the form reports
                // CheckedOutNotByMe only after the toolbar handler has run.
                Wiki().CheckOut(iProcess.ToString(), "Demo" + iProcess, "Other");
                Ui.Click(oFrm, "toolStripButton6_Click");
                Assert.Equal(FrmSequence2.eSourceControlState.CheckedOutNotByMe, State(oFrm));
                Assert.False(Enabled(oFrm, "checkInToolStripMenuItem") || Enabled(oFrm, "checkOutToolStripMenuItem"));
                Ui.Click(oFrm, "checkOutToolStripMenuItem_Click");
                Assert.StartsWith("Checked out by Other at ", ProgramTests.Messages(oFrm));
            });
        }

        [Fact]
        public void Check_out_when_equal_then_already_mine()
        {
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = CheckedIn(out int iProcess);
                Ui.Click(oFrm, "checkOutToolStripMenuItem_Click");
                Assert.Equal(FrmSequence2.eSourceControlState.CheckedOutByMe, State(oFrm));
                Assert.Equal("Admin", Wiki().FindByName("Demo" + iProcess).sCheckedOutTo);
                // A second check-out by the same user only reports that the page is already
                // checked out.
                Ui.Click(oFrm, "checkOutToolStripMenuItem_Click");
                Assert.StartsWith("Already checked out by you (Admin)", ProgramTests.Messages(oFrm));
            });
        }

        [Fact]
        public void Check_out_and_update_load_the_master_when_different()
        {
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = CheckedIn(out int iProcess);
                // A changed local name makes local differ from master, so check-out asks, and Yes
                // loads the master's name "Const".
                ProgramTests.Steps(oFrm)[0].sName = "LocalName";
                Ui.OnMessageBox(DialogResult.Yes);
                Ui.Click(oFrm, "checkOutToolStripMenuItem_Click");
                Assert.Equal(FrmSequence2.eSourceControlState.CheckedOutByMe, State(oFrm));
                Assert.Equal("Const", ProgramTests.Box(oFrm, "usStep1").Text);

                ProgramTests.Steps(oFrm)[0].sName = "LocalAgain";
                Ui.OnMessageBox(DialogResult.Yes);
                // Update also asks; after Yes the master name is both in the form's steps and in
                // the database row.
                Ui.Click(oFrm, "updateToolStripMenuItem_Click");
                Assert.Equal("Const", ProgramTests.Steps(oFrm)[0].sName);
                Assert.Equal("Const", ProgramTests.Db("select NAME from T_API_QD_PROCESS_STEP where ID=1 and PROCESS_ID=" + iProcess));
            });
        }

        [Fact]
        public void Compare_writes_master_and_local()
        {
            Ui.Run(() =>
            {
                FrmSequence2 oFrm = CheckedIn(out int iProcess);
                ProgramTests.Steps(oFrm)[1].sName = "LocalName";
                // The master and local scripts are written to C:\Temp before the diff tool is
                // started, so the files are there even though the click throws.
                Assert.ThrowsAny<Exception>(() => Ui.Click(oFrm, "compareToolStripMenuItem_Click")); // Winmerge.exe is not here
                Assert.Contains("'Get',1", File.ReadAllText(@"C:\Temp\Master.sql"));
                Assert.Contains("'LocalName',1", File.ReadAllText(@"C:\Temp\Local.sql"));
            });
        }

        [Fact]
        public void Source_control_public_calls()
        {
            CWikiSourceControl oWiki = Wiki();
            string sName = "Api" + Env.NewProcessId(), sId = Env.NewProcessId().ToString();
            oWiki.Add(sName, sId, "first", "Admin");
            Assert.Equal("", oWiki.sLastError);
            // The same name with a different id is rejected, and so is a different name with the
            // same id.
            oWiki.Add(sName, "1" + sId, "again", "Admin");
            Assert.StartsWith("Page Text already exists", oWiki.sLastError);
            oWiki.Add(sName + "B", sId, "again", "Admin");
            Assert.StartsWith("Page Id already exists", oWiki.sLastError);
            Assert.Equal(sId, oWiki.FindByName(sName).sRowTypeId);
            Assert.Contains(sId, oWiki.GetStatusCSVList().Split(','));
            oWiki.CheckIn(sName, sId, "second", "Admin");
            // The stored text gets a trailing newline.
            Assert.Equal("second\n", oWiki.GetText(sName));

            // The tab-separated history begins with the users of two revisions; fields 4 and 5 are
            // numbers, the first larger than the second.
            string[] arrHistory = oWiki.GetHistory(sName).Split('\t');
            Assert.Equal(new[] { "Admin", "Admin" }, new[] { arrHistory[0], arrHistory[1] });
            Assert.True(int.Parse(arrHistory[4]) > int.Parse(arrHistory[5]));
            string sData = "";
            // A time one minute ahead yields the latest revision's text and fills sData with its
            // user and date.
            Assert.Contains("second", oWiki.GetHistoryAtDate(sName, DateTime.Now.AddMinutes(1), ref sData));
            Assert.StartsWith("Admin\t" + DateTime.Now.ToString("yyyy/MM/dd"), sData);
            // A date before the page existed yields an empty string.
            Assert.Equal("", oWiki.GetHistoryAtDate(sName, DateTime.Now.AddDays(-1), ref sData));
            // a user whose clock is just past midnight: the revision's time reads 12:xx AM
            int iOffset = (24 - DateTime.UtcNow.Hour) % 24;
            // For example, at 03:xx UTC 21 becomes -3, and Etc/GMT+3 reads 00:xx; offsets stay
            // within -9 to +14.
            if (iOffset > 14) iOffset -= 24;
            string sTz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (iOffset > 0 ? "-" : "+") + Math.Abs(iOffset));
            // Cached zone data is cleared so DateTime.Now follows the new TZ.
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.Contains("second", oWiki.GetHistoryAtDate(sName, DateTime.Now.AddMinutes(1), ref sData));
            }
            finally
            {
                // Restored even when the assertion fails; a null value unsets TZ again.
                Environment.SetEnvironmentVariable("TZ", sTz);
                TimeZoneInfo.ClearCachedData();
            }

            oWiki.Delete(sId);
            Assert.Null(oWiki.FindById(sId));

            // the status page cannot be read once (a network hiccup): the check-in that follows keeps its records
            string sLibrary = "Flaky" + Env.NewProcessId();
            CWikiSourceControl oFlaky = new CWikiSourceControl();
            Assert.True(oFlaky.Connect(FlakyWiki(sLibrary), "Admin", Env.oIni.IniReadValue("Wiki", "Password"), sLibrary), oFlaky.sLastError);
            // The id freed by Delete is reused in the new library, checked out to Admin.
            oFlaky.Add(sName, sId, "first", "Admin");
            m_bFailStatusRead = true;
            // The status page read fails, so this check-in of another page reports an error.
            oFlaky.CheckIn(sName + "B", "1" + sId, "other", "Admin");
            Assert.NotEqual("", oFlaky.sLastError);
            CWikiSourceControl oDirect = new CWikiSourceControl();
            // Read around the forwarder, the record added before the failure still shows Admin;
            // with ?. a missing record fails the assertion instead of throwing.
            oDirect.Connect(Env.oIni.IniReadValue("Wiki", "Path"), "Admin", Env.oIni.IniReadValue("Wiki", "Password"), sLibrary);
            Assert.Equal("Admin", oDirect.FindById(sId)?.sCheckedOutTo);

            CWikiSourceControl oWrong = new CWikiSourceControl();
            // A wrong password makes Connect return false with "failed" in sLastError.
            Assert.False(oWrong.Connect(Env.oIni.IniReadValue("Wiki", "Path"), "Admin", "wrong password", "Sequence"));
            Assert.Contains("failed", oWrong.sLastError);
        }
    }
}
