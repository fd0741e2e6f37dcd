// Stand-in for DotNetWikiBot.dll, which no registry reachable here serves: the members that
// src/CSequence/CWikiSourceControl.cs calls by reflection, doing their work against the MediaWiki Action API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace DotNetWikiBot
{
    public class Site
    {
        private readonly string m_sApi;
        private readonly CookieContainer m_oCookies = new CookieContainer();

        // Logs in; a failed login throws
        public Site(string site, string userName, string userPass)
        {
            m_sApi = site.TrimEnd('/') + "/api.php";
            string sToken = Get("action=query&meta=tokens&type=login").SelectSingleNode("//tokens/@logintoken").Value;
            XmlNode oLogin = Post(new Dictionary<string, string> { { "action", "login" }, { "lgname", userName }, { "lgpassword", userPass }, { "lgtoken", sToken } }).SelectSingleNode("/api/login");
            if (oLogin == null || oLogin.Attributes["result"].Value != "Success")
                throw new WebException("Login to " + site + " as " + userName + " failed: " + (oLogin?.Attributes["reason"]?.Value ?? oLogin?.Attributes["result"]?.Value));
        }

        internal XmlDocument Get(string sQuery)
        {
            return Send(WebRequest.Create(m_sApi + "?format=xml&" + sQuery), null);
        }

        internal XmlDocument Post(Dictionary<string, string> dFields)
        {
            string sBody = "format=xml&" + string.Join("&", dFields.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value)));
            return Send(WebRequest.Create(m_sApi), Encoding.UTF8.GetBytes(sBody));
        }

        private XmlDocument Send(WebRequest oWebRequest, byte[] arrBody)
        {
            HttpWebRequest oRequest = (HttpWebRequest)oWebRequest;
            oRequest.CookieContainer = m_oCookies;
            if (arrBody != null)
            {
                oRequest.Method = "POST";
                oRequest.ContentType = "application/x-www-form-urlencoded";
                using (Stream oStream = oRequest.GetRequestStream()) oStream.Write(arrBody, 0, arrBody.Length);
            }
            XmlDocument oDoc = new XmlDocument();
            using (WebResponse oResponse = oRequest.GetResponse())
                oDoc.Load(oResponse.GetResponseStream());
            XmlNode oError = oDoc.SelectSingleNode("/api/error");
            if (oError != null)
                throw new WebException(oError.Attributes["code"].Value + ": " + oError.Attributes["info"].Value);
            return oDoc;
        }

        internal string CsrfToken()
        {
            return Get("action=query&meta=tokens").SelectSingleNode("//tokens/@csrftoken").Value;
        }
    }

    public class Page
    {
        public Site site;
        public string title;
        public string text = "";
        public string lastUser = "";
        public DateTime timestamp;

        public Page(Site site, string title)
        {
            this.site = site;
            this.title = title;
        }

        // The latest text, "" for a page that does not exist yet
        public void Load()
        {
            XmlNode oRevision = site.Get("action=query&prop=revisions&rvprop=user|timestamp|content&rvslots=main&titles=" + Uri.EscapeDataString(title)).SelectSingleNode("//rev");
            if (oRevision == null)
                text = "";
            else
                Read(oRevision);
        }

        internal void Read(XmlNode oRevision)
        {
            text = oRevision.SelectSingleNode(".//slot")?.InnerText ?? oRevision.InnerText;
            lastUser = oRevision.Attributes["user"]?.Value ?? "";
            timestamp = DateTime.Parse(oRevision.Attributes["timestamp"].Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).ToLocalTime();
        }

        public void Save(string newText)
        {
            XmlNode oEdit = site.Post(new Dictionary<string, string> { { "action", "edit" }, { "title", title }, { "text", newText }, { "token", site.CsrfToken() } }).SelectSingleNode("/api/edit");
            if (oEdit == null || oEdit.Attributes["result"].Value != "Success")
                throw new WebException("Saving " + title + " failed");
            text = newText;
        }
    }

    public class PageList
    {
        private readonly Site m_oSite;
        private readonly List<Page> m_lPages = new List<Page>();

        public PageList(Site site)
        {
            m_oSite = site;
        }

        public Page this[int index]
        {
            get { return m_lPages[index]; }
        }

        // The page's revisions, newest first, with user, time and (when content is asked) text
        public void FillFromPageHistoryEx(string pageTitle, int lastRevisions, bool getTextContent)
        {
            XmlDocument oDoc = m_oSite.Get("action=query&prop=revisions&rvslots=main&rvlimit=" + lastRevisions + "&rvprop=user|timestamp" +
                (getTextContent ? "|content" : "") + "&titles=" + Uri.EscapeDataString(pageTitle));
            foreach (XmlNode oRevision in oDoc.SelectNodes("//rev"))
            {
                Page oPage = new Page(m_oSite, pageTitle);
                oPage.Read(oRevision);
                m_lPages.Add(oPage);
            }
        }
    }
}
