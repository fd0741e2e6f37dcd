/*
 * Keeps text items as wiki pages through DotNetWikiBot, which is loaded by reflection, and tracks
 * them on one status page whose rows give each item's id, name, version, holder and time. The
 * four-argument Connect stores the site, login and status page title that every later call uses;
 * each operation calls Connect, which reuses the cached Site object. Most operations call
 * GetSCStatus to re-read the status page into listCSCStatus, change that list, then call
 * SaveStatus to write the whole list back, which happens only after a successful read. Item pages
 * are titled m_sSCSite + "." + name and hold a heading plus a <Pre> block, which GetText strips
 * off. Add, CheckIn, GetSCStatus and GetHistoryAtDate catch exceptions into sLastError; the other
 * methods let them propagate.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace CSequence
{
    /// <summary>
    /// Every page access goes through types resolved by name from DotNetWikiBot.dll at call time,
    /// so the assembly must sit where Assembly.LoadFrom can find that relative path.
    /// </summary>
    public class CWikiSourceControl
   {
       /// <summary>
       /// m_sSite, m_sLogin and m_sPassword are passed in that order to the Site constructor; only
       /// the four-argument Connect sets them.
       /// </summary>
       string m_sSite = "";
       string m_sLogin = "";
       string m_sPassword = "";
       /// <summary>
       /// Title of the status page, and also the prefix of every item page title: with "SC" here,
       /// item "Foo" lives on page "SC.Foo".
       /// </summary>
       public string m_sSCSite = "";
       /// <summary>
       /// Cached Site instance; null makes the next Connect log in again.
       /// </summary>
       object m_oSite = null;
       /// <summary>
       /// Set true only when GetSCStatus has loaded and parsed the status page; SaveStatus and
       /// Delete refuse to write while it is false.
       /// </summary>
       bool m_bStatusRead = false;
        public String sLastError;
        /// <summary>
        /// In-memory copy of the status rows, rebuilt by each GetSCStatus; edits to it reach the
        /// wiki only through SaveStatus.
        /// </summary>
        public List<CSCStatus> listCSCStatus = new List<CSCStatus>();
       public bool bConnected;

        public CWikiSourceControl()
        {
        }
        /// <summary>
        /// One status row; the fields are written in declaration order as
        /// id,name,version,holder,time, and all are kept as the raw strings read from the page.
        /// </summary>
        public class CSCStatus
        {
            public string sRowTypeId;
            public string sName;
            public string sVersion;
            public string sCheckedOutTo;
            public string sTimeDate;
        }
        /// <summary>
        /// Only drops the cached Site; the stored site and credentials remain, so the next Connect
        /// logs in again with them.
        /// </summary>
        public void DisConnect()
        {
            m_oSite = null;
            bConnected = false;
        }
        /// <summary>
        /// Re-reads the status page and joins the ids in list order, then trims the trailing comma:
        /// ids "3" and "7" give "3,7," and then "3,7"; an empty list gives "".
        /// </summary>
        public String GetStatusCSVList()
        {
            String sList = "";
            GetSCStatus();
            foreach (CSCStatus a in listCSCStatus)
            {
                sList += a.sRowTypeId + ",";
            }
            if (sList.Length > 0)
                sList = sList.Substring(0,sList.Length -1);
            return sList;
        }
        /// <summary>
        /// Exact, case-sensitive match on name after a refresh; returns the first match or null.
        /// </summary>
        public CSCStatus FindByName(String sName)
        {
            GetSCStatus();
            return (listCSCStatus.Find(item => item.sName == sName));
        }
        public CSCStatus FindById(String sID)
        {
            GetSCStatus();
            return (listCSCStatus.Find(item => item.sRowTypeId == sID));
        }   
        /// <summary>
        /// Only builds a Site when none is cached, otherwise just reports connected. Every call
        /// clears sLastError first, and GetSCStatus and the page methods all call Connect, so a
        /// later call in a method resets any error string set before it.
        /// </summary>
        public Boolean Connect()
        {
            sLastError = "";
            try
            {
                bConnected = false;
                if (m_oSite == null)
                {
                    Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
                    Type oType = oAss.GetType("DotNetWikiBot.Site");
                    m_oSite = Activator.CreateInstance(oType, new object[] { m_sSite, m_sLogin, m_sPassword });
                    bConnected = true;
                }
                bConnected = true;
            }
            catch (System.Exception e)
            {
                // The inner exception is appended through its string form, which is empty when
                // there is none.
                sLastError = e.Message + "-" + e.InnerException;
                bConnected = false;
            }
            return bConnected;
        }
        /// <summary>
        /// Clearing m_oSite forces the parameterless Connect to construct a new Site with the new
        /// settings instead of reusing the old login.
        /// </summary>
        public Boolean Connect(String sSite, String sLogin, String sPassword,String sSCSite)
        {
            m_sSite = sSite;
            m_sLogin = sLogin;
            m_sPassword = sPassword;
            m_sSCSite = sSCSite;
            m_oSite = null; // log in again with these settings
            Connect();
            // Success is judged from sLastError, which Connect leaves empty only when no exception
            // was caught.
            return sLastError == "";
        }
        /// <summary>
        /// Creates a new item: it refuses when the item's page already has text or the id is
        /// already in the status list, otherwise it saves the page and then appends a status row
        /// held by sUser.
        /// </summary>
        public void Add(string sName, string sId,string sText, string sUser)
        {
            try
            {
                sLastError = "";
                if (Connect() == true)
                {
                    Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
                    Type oType = oAss.GetType("DotNetWikiBot.Page");
                    Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite, m_sSCSite + "." + sName });
                    MethodInfo oLoad = oPage.GetType().GetMethod("Load");
                    oLoad.Invoke(oPage, null);

                    FieldInfo oField = oPage.GetType().GetField("text");
                    string sPageText;

                    sPageText = (String)oField.GetValue(oPage);
                    // Only a page whose loaded text is empty counts as new; any existing content
                    // stops the add before anything is written.
                    if (sPageText != "")
                    {
                        sLastError = "Page Text already exists (" + m_sSCSite + "." + sName + ")";
                        return;
                    }

                    // Page layout shared with CheckIn's comparison and GetText's stripping: a
                    // "===name===" heading line, then the text inside <Pre> tags.
                    string sUpdate = "===" + sName + "===\n";
                    sUpdate += "<Pre>\n" + sText + "\n</Pre>";

                    // The id check runs after the page check and on a fresh read of the status
                    // page.
                    this.GetSCStatus();
                    CSCStatus oItem = listCSCStatus.Find(item => item.sRowTypeId == sId);
                    if (oItem != null )
                    {
                        sLastError = "Page Id already exists (" + sId + ")";
                        return;
                    }


                    // Asking for a single string parameter picks the Save(string) overload out of
                    // any others the page type has.
                    MethodInfo oMethodSave = oType.GetMethod("Save", 
                        BindingFlags.Public | BindingFlags.Instance, null, 
                        new Type[] { typeof(string) }, null);
                    oMethodSave.Invoke(oPage, new Object[] { sUpdate });

                    CSCStatus oStatus = new CSCStatus();
                    oStatus.sName = sName;
                    oStatus.sRowTypeId = sId;
                    oStatus.sCheckedOutTo = sUser;
                    oStatus.sTimeDate = DateTime.Now.ToString();
                    listCSCStatus.Add(oStatus);
                    // Rows sort by their ids read as Int16, so every id must be numeric within
                    // -32768..32767. A throw here is caught below after the page Save has already
                    // happened, so the page exists while the status page stays unchanged.
                    listCSCStatus.Sort(delegate(CSCStatus a, CSCStatus b)
                    {
                        return ( Convert.ToInt16(a.sRowTypeId).CompareTo(Convert.ToInt16(b.sRowTypeId)));
                    });
                    // Writes the whole list back; this is silently skipped when the status page
                    // could not be read.
                    this.SaveStatus();
                }
            }
            catch (System.Exception e)
            {
                sLastError = e.Message + "-" + e.InnerException;
            }
        }
        /// <summary>
        /// Saves the item's new text when it differs from the page, then marks the status row as
        /// not held ("-"). If no row has this id, it creates one.
        /// </summary>
        public void CheckIn(string sName, string sId,string sText, string sUser)
        {
            try
            {
                if (Connect() == true)
                {
                    sLastError = "";
                    Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
                    Type oType = oAss.GetType("DotNetWikiBot.Page");
                    Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite, m_sSCSite + "." + sName });
                    MethodInfo oLoad = oPage.GetType().GetMethod("Load");

                    oLoad.Invoke(oPage, null);

                    FieldInfo oField = oPage.GetType().GetField("text");
                    string sPageText;

                    sPageText = (String)oField.GetValue(oPage);

                    string sUpdate = "===" + sName + "===\n";
                    sUpdate += "<Pre>\n" + sText + "\n</Pre>";

                    // Line breaks are removed from both sides so CRLF against LF does not count as
                    // a change: "===A===\r\n<Pre>\r\nx\r\n</Pre>" and "===A===\n<Pre>\nx\n</Pre>"
                    // both become "===A===<Pre>x</Pre>", and no save happens.
                    string s1 = sPageText.Replace("\r\n", "");
                    s1 = s1.Replace("\n", "");

                    string s2 = sUpdate.Replace("\r\n","");
                    s2 = s2.Replace("\n", "");
                    if (s1 !=s2)
                    {
                        MethodInfo oMethodSave = oType.GetMethod("Save", 
                            BindingFlags.Public | BindingFlags.Instance, null, 
                            new Type[] { typeof(string) }, null);
                        oMethodSave.Invoke(oPage, new Object[] { sUpdate });
                    }
                    else
                    {
                        sLastError = "No changes";
                    }

                    // The status row is updated whether or not the page text changed.
                    this.GetSCStatus();
                    CSCStatus oItem = listCSCStatus.Find(item => item.sRowTypeId == sId);
                    if (oItem != null)
                    {
                        oItem.sCheckedOutTo = "-";
                        // The row takes the name given here; the text was just saved to the page
                        // under this name, and a page under any earlier name is left as it is.
                        oItem.sName = sName;
                        oItem.sTimeDate = DateTime.Now.ToString();
                        SaveStatus();
                    }
                    else
                    {
                        CSCStatus oStatus = new CSCStatus();
                        oStatus.sName = sName;
                        oStatus.sRowTypeId = sId;
                        oStatus.sCheckedOutTo = "-";
                        oStatus.sTimeDate = DateTime.Now.ToString();
                        listCSCStatus.Add(oStatus);
                        listCSCStatus.Sort(delegate(CSCStatus a, CSCStatus b)
                        {
                            return (Convert.ToInt16(a.sRowTypeId).CompareTo(Convert.ToInt16(b.sRowTypeId)));
                        });
                        this.SaveStatus();
                    }
                }//if loggedin
            }
            catch (System.Exception e)
            {
                sLastError = e.Message + "-" + e.InnerException;
            }
        }
        /// <summary>
        /// Rewrites the whole status page from listCSCStatus as one "id,name,version,holder,time"
        /// line per row inside &lt;Pre&gt; tags. A null version comes out as an empty field.
        /// </summary>
        void SaveStatus()
        {
            if (!m_bStatusRead)
                return; // the status page could not be read: writing the list back would erase its records
            String sText = "<Pre>\n";
            foreach (CSCStatus oRow in listCSCStatus)
            {
                // Rows with an empty id are dropped from the written page.
                if (oRow.sRowTypeId.Length > 0) {
                    sText = sText + oRow.sRowTypeId + "," + oRow.sName + "," + oRow.sVersion
                        + "," + oRow.sCheckedOutTo + "," + oRow.sTimeDate + "\n";
                }
            }
            sText = sText + "</Pre>";
            Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
            Type oType = oAss.GetType("DotNetWikiBot.Page");
            // The status page is loaded before Save, as every other write in this class does.
            Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite, m_sSCSite });
            MethodInfo oLoad = oPage.GetType().GetMethod("Load");
            oLoad.Invoke(oPage, null);
            MethodInfo oMethodSave = oType.GetMethod("Save",
                BindingFlags.Public | BindingFlags.Instance, null,
                new Type[] { typeof(string) }, null);
            oMethodSave.Invoke(oPage, new Object[] { sText });
        }

       /// <summary>
       /// Marks an id as held by sUser. For a known id it returns the item's page text; for an
       /// unknown id it only adds a status row and returns "". It also returns "" when Connect
       /// fails.
       /// </summary>
       public String CheckOut(string sId,string sName, string sUser)
       {
           string sPageText = "";
           if (Connect() == true)
           {
                sLastError = "";
                this.GetSCStatus();
                CSCStatus oItem = listCSCStatus.Find(item => item.sRowTypeId == sId);
                if ( oItem != null)
                {
                    oItem.sCheckedOutTo = sUser;
                    oItem.sTimeDate = DateTime.Now.ToString();
                    // The status row is saved before the page is read; the second SaveStatus below
                    // writes the same list again.
                    this.SaveStatus();
                    Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
                    Type oType = oAss.GetType("DotNetWikiBot.Page");
                    // The page is found through the name stored in the status row, not through the
                    // sName argument.
                    Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite, m_sSCSite + "." + oItem.sName });
                    MethodInfo oLoad = oPage.GetType().GetMethod("Load");
                    oLoad.Invoke(oPage, null);
                    FieldInfo oField = oPage.GetType().GetField("text");
                    sPageText = (String)oField.GetValue(oPage);
                    this.SaveStatus();
                }
                else
                {
                    // Unknown id: a row is created from the arguments and sorted by Int16 id, as
                    // in Add, and no page text is fetched.
                    CSCStatus oStatus = new CSCStatus();
                    oStatus.sName = sName;
                    oStatus.sRowTypeId = sId;
                    oStatus.sCheckedOutTo = sUser;
                    oStatus.sTimeDate = DateTime.Now.ToString();
                    listCSCStatus.Add(oStatus);
                    listCSCStatus.Sort(delegate(CSCStatus a, CSCStatus b)
                    {
                        return (Convert.ToInt16(a.sRowTypeId).CompareTo(Convert.ToInt16(b.sRowTypeId)));
                    });
                    this.SaveStatus();
                }
           } //if logged in

           return sPageText;
       }
       /// <summary>
       /// Returns the text of the first revision, in PageList index order, whose timestamp is at or
       /// before tmTime. It fills sData with "user\tyyyy/MM/dd HH:mm:ss\tlength" for that revision.
       /// When nothing matches, it returns "" and leaves sData unchanged.
       /// </summary>
       public String GetHistoryAtDate(string sName, DateTime tmTime,ref String sData)
       {
           String sText = "";
           if ( Connect()==true) 
           {
               Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
               Type oType = oAss.GetType("DotNetWikiBot.PageList");
               Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite });
               MethodInfo oFillFromPageHistory = oPage.GetType().GetMethod("FillFromPageHistoryEx");
               // At most 50 revisions are requested, so a revision beyond them is never found.
               int nLatest = 50;
               
               oFillFromPageHistory.Invoke(oPage, new object[] { m_sSCSite + "." + sName, nLatest, true });
               
               Type[] Paramstypes = { nLatest.GetType() };
               Object oPg = null;
               Object olastPg = null;
               String sNameP = "";
               PropertyInfo ePropertyInfo = oPage.GetType().GetProperty("Item", Paramstypes);
               int nGetId = 0;
               Boolean bDone = false;

            DateTime tmData;
            while (bDone == false)
               {
                 try 
                 {
                    olastPg = oPg;
                    // Revisions are read through the integer Item indexer one index at a time; the
                    // loop ends on a null result, on a match, or on any exception caught below.
                    oPg = ePropertyInfo.GetValue(oPage, new Object[] { nGetId });
                    nGetId++;
                    if (oPg == null)
                    {
                      bDone = true;
                      if (olastPg != null)
                          sNameP = olastPg.GetType().GetField("timestamp").GetValue(olastPg).ToString();
                      bDone = true;
                    }
                    else
                    {
                       // The timestamp field is taken in its string form and parsed by ToDate, so
                       // it must be in ToDate's format.
                       tmData = ToDate(oPg.GetType().GetField("timestamp").GetValue(oPg).ToString());
                        if (tmData <= tmTime )
                        {
                           bDone = true;
                            // do update
                            if ( oPg != null)
                            {
                                sText = oPg.GetType().GetField("text").GetValue(oPg).ToString();
                                sData = oPg.GetType().GetField("lastUser").GetValue(oPg).ToString();
                                // The date is rewritten in a fixed 24-hour format, whatever the
                                // timestamp's string form is.
                                sData = sData + "\t" + ToDate(oPg.GetType().GetField("timestamp").GetValue(oPg).ToString()).ToString("yyyy/MM/dd HH:mm:ss");
                                sData = sData + "\t" + oPg.GetType().GetField("text").GetValue(oPg).ToString().Length ;
                            }
                        }
                    }
                 }
                 catch (System.Exception e)
                 {
                    // An out-of-range index or an unparsable timestamp also ends the search,
                    // leaving its message in sLastError.
                    sLastError = e.Message + "-" + e.InnerException;
                    bDone = true;
                 }
              }
           }
           return sText;
       }
       /// <summary>
       /// Parses "month/day/year hour:min:sec AM|PM". It needs all three space-separated parts, so
       /// a 24-hour string without AM/PM throws.
       /// </summary>
       DateTime ToDate(String sDateTime)
        {
           string[] sDateTimes = sDateTime.Split(' ');
           string[] sDates = sDateTimes[0].Split('/');
           int nYear = Convert.ToInt16(sDates[2]);
           int nMonth = Convert.ToInt16(sDates[0]);
           int nDay= Convert.ToInt16(sDates[1]);
           string[] sTimes = sDateTimes[1].Split(':');
            int nHour = Convert.ToInt16(sTimes[0]);
            int nMin = Convert.ToInt16(sTimes[1]);
            int nSec = Convert.ToInt16(sTimes[2]);
            // Converts 12-hour to 24-hour time: "1:05:09 PM" gives hour 13, "12:30:00 AM" gives
            // hour 0, and "12:30:00 PM" stays 12.
            if (sDateTimes[2] == "PM") { if (nHour < 12) nHour += 12; } else if (nHour == 12) nHour = 0;
            DateTime dt = new DateTime(nYear, nMonth, nDay, nHour, nMin, nSec);
            return dt;
        }
        /// <summary>
        /// Summarises the two revisions at indexes 0 and 1 as
        /// "user0\tuser1\ttime0\ttime1\tlength0\tlength1". The timestamps are left in their raw
        /// string form, and a revision that is not found gives "" and 0.
        /// </summary>
        public String GetHistory(string sName)
        {
            String sText = "";
            if (Connect() == true)
            {
                Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
                Type oType = oAss.GetType("DotNetWikiBot.PageList");
                Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite });
                MethodInfo oFillFromPageHistory = oPage.GetType().GetMethod("FillFromPageHistoryEx");
                int nLatest = 2;

                oFillFromPageHistory.Invoke(oPage, new object[] { m_sSCSite + "." + sName, nLatest, true });

                Type[] Paramstypes = { nLatest.GetType() };
                Object oPg = null;
                Object olastPg = null;
                String sName1 = "", sName2 = "", sDate1 = "", sDate2 = "";
                int nLength1 = 0, nLength2 = 0;
                PropertyInfo ePropertyInfo = oPage.GetType().GetProperty("Item", Paramstypes);
                    // Index 0 is assigned before index 1 is read, so when only one revision exists
                    // the first is kept and the exception is ignored.
                    try
                    {
                        oPg = ePropertyInfo.GetValue(oPage, new Object[] { 0 });
                        olastPg = ePropertyInfo.GetValue(oPage, new Object[] { 1 });
                    }
                    catch
                    {
                    }
                    if (oPg != null)
                        sName1 = oPg.GetType().GetField("lastUser").GetValue(oPg).ToString();
                    if (olastPg !=null)
                        sName2 = olastPg.GetType().GetField("lastUser").GetValue(olastPg).ToString();
                    if (oPg != null)
                        sDate1 = oPg.GetType().GetField("timestamp").GetValue(oPg).ToString();
                    if (olastPg != null)
                        sDate2 = olastPg.GetType().GetField("timestamp").GetValue(olastPg).ToString();
                     if (oPg != null)
                        nLength1 = oPg.GetType().GetField("text").GetValue(oPg).ToString().Length;
                    if (olastPg != null)
                        nLength2 = olastPg.GetType().GetField("text").GetValue(olastPg).ToString().Length;

                    sText = sName1 + "\t" + sName2 + "\t" + sDate1+ "\t" + sDate2 + "\t" + nLength1.ToString() + "\t" +nLength2.ToString();
            }
            return sText;
        }

       /// <summary>
       /// Loads an item page and strips off the heading and the &lt;Pre&gt; tags that Add and
       /// CheckIn wrap around the text. It returns "" when Connect fails.
       /// </summary>
       public String GetText(String sName)
       {
       String sPageText = "";
       if (Connect() == true) 
       { 
           Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
           Type oType = oAss.GetType("DotNetWikiBot.Page");

           Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite, m_sSCSite + "." + sName });
           MethodInfo oLoad = oPage.GetType().GetMethod("Load");
           oLoad.Invoke(oPage, null);
           FieldInfo oField = oPage.GetType().GetField("text");

           sPageText = (string)oField.GetValue(oPage);
           // cleansing
           int nInx = sPageText.IndexOf("<Pre>\n");
           // For "===A===\n<Pre>\nx\n</Pre>", "<Pre>\n" sits at index 8, so Substring(14) gives
           // "x\n</Pre>", and removing "</Pre>" leaves "x\n". When the tag is at index 0, the
           // Replace below removes it instead.
           if (nInx > 0) sPageText = sPageText.Substring(nInx + 6);
                sPageText = sPageText.Replace("===" + m_sSCSite + "." +  sName + "===\n", "");
                sPageText = sPageText.Replace("===" + sName + "===\n", "");


                sPageText = sPageText.Replace("<Pre>\n", "");
                sPageText = sPageText.Replace("</Pre>", "");
           }
           return sPageText;
        }
       // we only delete type records at moment
       public void Delete(String sId)
        {
            // Rewrites the status page without the rows whose id matches sId; nothing is written
            // unless the fresh read succeeded.
            if (Connect() == true)
             {
            GetSCStatus();
            if (!m_bStatusRead)
                return;
            string sText = "<Pre>\n";
            foreach (CSCStatus oRow in listCSCStatus)
            {
                if ( oRow.sRowTypeId.Length > 0 ) {
                    // Ids are compared as Int16 numbers, so "07" matches "7". A non-numeric id on
                    // either side throws, and Delete does not catch it.
                    if ( Convert.ToInt16 ( oRow.sRowTypeId ) != Convert.ToInt16 ( sId))
                    {
                        sText = sText + oRow.sRowTypeId + "," + oRow.sName + "," + oRow.sVersion
                            + "," + oRow.sCheckedOutTo + "," + oRow.sTimeDate + "\n";
                    }
                }
            }
            sText = sText + "</Pre>";


           Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
           Type oType = oAss.GetType("DotNetWikiBot.Page");

           // Only the status page changes: listCSCStatus keeps the deleted row until the next
           // GetSCStatus, and the item page itself is not touched.
           Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite, m_sSCSite });
           MethodInfo oLoad = oPage.GetType().GetMethod("Load");
           oLoad.Invoke(oPage, null);

           MethodInfo oMethodSave = oType.GetMethod("Save",
                BindingFlags.Public | BindingFlags.Instance, null,
                new Type[] { typeof(string) }, null);
            oMethodSave.Invoke(oPage, new Object[] { sText });
        } 
    }

       // returns status from each download
       public void GetSCStatus()
       {
            // When Connect fails, the old list and m_bStatusRead are left as they were.
            if ( Connect() == true)
            {
                // The list is cleared and the flag dropped before loading, so a failed load leaves
                // an empty list that SaveStatus will not write over the page.
                listCSCStatus.Clear();
                m_bStatusRead = false;
                Assembly oAss = Assembly.LoadFrom("DotNetWikiBot.dll");
                Type oType = oAss.GetType("DotNetWikiBot.Page");
                Object oPage = Activator.CreateInstance(oType, new Object[] { m_oSite, m_sSCSite });
                MethodInfo oLoad = oPage.GetType().GetMethod("Load");
                try
                {
                    oLoad.Invoke(oPage, null);
                    FieldInfo oField = oPage.GetType().GetField("text");
                    String sPageText = (String)oField.GetValue(oPage);
                    sPageText = sPageText.Replace("<Pre>\n", "");
                    sPageText = sPageText.Replace("</Pre>", "");
                    // Lines are split on '\n' only. Lines with fewer than five comma fields are
                    // skipped, which covers blank lines.
                    foreach (String line in sPageText.Split('\n'))
                    {
                        string[] columnValues = line.Split(',');
                        if (columnValues.Count() >= 5)
                        {
                            // Extra fields are taken to be commas inside the name: "4,a,b,,me,t"
                            // has 6 fields, so nNameCommas is 1, name is "a,b", version is "",
                            // holder is "me" and time is "t".
                            int nNameCommas = columnValues.Count() - 5; // a name may hold commas
                            CSCStatus oStatus = new CSCStatus();
                            oStatus.sRowTypeId = columnValues[0];
                            oStatus.sName = String.Join(",", columnValues, 1, nNameCommas + 1);
                            oStatus.sVersion = columnValues[2 + nNameCommas];
                            oStatus.sCheckedOutTo = columnValues[3 + nNameCommas];
                            oStatus.sTimeDate = columnValues[4 + nNameCommas];
                            listCSCStatus.Add(oStatus);
                        }
                    }
                    m_bStatusRead = true;
                }
                catch (System.Exception e)
                {
                    // The message is appended to whatever sLastError held. m_bStatusRead stays
                    // false, so later saves are blocked until a read succeeds.
                    sLastError += e.Message;
                }
            }
       }        
    }
}
