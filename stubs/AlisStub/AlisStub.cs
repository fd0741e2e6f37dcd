// Stand-in for the ALIS host system, which cannot be had here. It answers the requests that CStep builds:
// over SOAP (the service of src/CSequence/CAlisV6Soap/ServiceReference1/Reference.cs: putAndGetMessage, putMessage, testWebService)
// on the loopback URL given at start, and over MQ (it starts the named queue manager of the IBM.WMQ stand-in
// and answers each message of the request queue on the response queue with the request's ids).
// Usage: AlisStub.exe <url> <queue manager> <request queue> <response queue>
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using IBM.WMQ;

namespace AlisStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            MQQueueManager.Start(args[1]);
            new Thread(() => AnswerQueue(args[1], args[2], args[3])) { IsBackground = true }.Start();
            HttpListener oListener = new HttpListener();
            oListener.Prefixes.Add(args[0].EndsWith("/") ? args[0] : args[0] + "/");
            oListener.Start();
            Console.WriteLine("ALIS stand-in on " + args[0] + " and queue manager " + args[1]);
            while (true)
            {
                HttpListenerContext oContext = oListener.GetContext();
                ThreadPool.QueueUserWorkItem(o =>
                {
                    oContext.Response.KeepAlive = false;
                    try { AnswerSoap(oContext); }
                    catch (Exception ex) { Console.WriteLine(ex); }
                    oContext.Response.Close();
                });
            }
        }

        private static void AnswerQueue(string sManager, string sRequest, string sResponse)
        {
            MQQueueManager oManager = new MQQueueManager(sManager, "", "");
            MQQueue oRequestQueue = oManager.AccessQueue(sRequest, MQC.MQOO_INPUT_SHARED);
            MQQueue oResponseQueue = oManager.AccessQueue(sResponse, MQC.MQOO_OUTPUT);
            MQGetMessageOptions oOptions = new MQGetMessageOptions { Options = MQC.MQGMO_WAIT, WaitInterval = 1000, MatchOptions = 0 };
            while (true)
            {
                MQMessage oRequest = new MQMessage();
                try { oRequestQueue.Get(oRequest, oOptions); }
                catch (MQException) { continue; }
                MQMessage oResponse = new MQMessage { MessageId = oRequest.MessageId, CorrelationId = oRequest.CorrelationId, Format = MQC.MQFMT_STRING, CharacterSet = oRequest.CharacterSet };
                oResponse.WriteString(Reply(oRequest.ReadString(oRequest.MessageLength)));
                oResponseQueue.Put(oResponse);
            }
        }

        private static void AnswerSoap(HttpListenerContext oContext)
        {
            string sAction = (oContext.Request.Headers["SOAPAction"] ?? "").Trim('"');
            XmlDocument oEnvelope = new XmlDocument();
            oEnvelope.Load(oContext.Request.InputStream);
            string sResult;
            if (sAction == "urn:putAndGetMessage")
                sResult = Reply(oEnvelope.SelectSingleNode("//*[local-name()='param0']")?.InnerText ?? "");
            else if (sAction == "urn:testWebService")
                sResult = "ALIS stand-in";
            else
            {
                oContext.Response.StatusCode = 202; // one-way putMessage
                return;
            }
            string sOperation = sAction.Substring(4) + "Response";
            byte[] arrBody = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + sOperation +
                " xmlns=\"http://alis\"><return>" + SecurityElement.Escape(sResult) + "</return></" + sOperation + "></s:Body></s:Envelope>");
            oContext.Response.ContentType = "text/xml; charset=utf-8";
            oContext.Response.ContentLength64 = arrBody.Length;
            oContext.Response.OutputStream.Write(arrBody, 0, arrBody.Length);
        }

        // The reply to an ALIS request: a QueryDef echoes its Param values as a row under the query's name,
        // an Update echoes its fields; a request that cannot be read, or has no UserName, gets ReturnCode 2
        public static string Reply(string sRequest)
        {
            XmlDocument oRequest = new XmlDocument();
            try
            {
                oRequest.LoadXml(sRequest.Replace("<?xml version=\"1.0\" encoding=\"UTF8\"?>", ""));
            }
            catch (XmlException ex)
            {
                return Error("Cannot read the request: " + ex.Message);
            }
            if ((oRequest.SelectSingleNode("/Root/XMLHeader/UserName")?.InnerText ?? "") == "")
                return Error("No UserName");
            XmlNode oQuery = oRequest.SelectSingleNode("/Root/XMLBody/Queries/Query");
            XmlNode oUpdate = oRequest.SelectSingleNode("/Root/XMLBody/Updates/Update");
            if (oQuery != null)
            {
                string sName = XmlConvert.EncodeLocalName(oQuery.Attributes["Name"]?.Value ?? "Query");
                return "<Root><ReturnCode>1</ReturnCode><" + sName + "><Row>" + oQuery.SelectSingleNode("Param")?.InnerXml + "</Row></" + sName + "></Root>";
            }
            if (oUpdate != null)
            {
                string sName = XmlConvert.EncodeLocalName(oUpdate.Attributes["Name"]?.Value ?? "Update");
                return "<Root><ReturnCode>1</ReturnCode><" + sName + ">" + oUpdate.InnerXml + "</" + sName + "></Root>";
            }
            return Error("Unknown request");
        }

        private static string Error(string sMessage)
        {
            return "<Root><ReturnCode>2</ReturnCode><Reason><Message>" + SecurityElement.Escape(sMessage) + "</Message></Reason></Root>";
        }
    }
}
