// Stand-in for IBM MQ's .NET client (namespace IBM.WMQ, amqmdnet.dll), which no registry reachable here serves.
// Only the members that src/CSequence/AlisV6MQ/CAlisV6MQ.cs and the ALIS stand-in call. A queue manager is a folder
// under MQSTUB_ROOT (default: <temp>/mqstub) that the process which started it marks as running; each queue
// is a sub-folder with one file a message, so that two processes on this machine share the queues.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace IBM.WMQ
{
    public static class MQC
    {
        public const int MQOO_INPUT_AS_Q_DEF = 1;
        public const int MQOO_INPUT_SHARED = 2;
        public const int MQOO_OUTPUT = 16;
        public const int MQOO_INQUIRE = 32;
        public const int MQOO_FAIL_IF_QUIESCING = 8192;
        public const int MQGMO_WAIT = 1;
        public const int MQGMO_FAIL_IF_QUIESCING = 8192;
        public const int MQMO_MATCH_MSG_ID = 1;
        public const int MQMO_MATCH_CORREL_ID = 2;
        public const int MQRC_NO_MSG_AVAILABLE = 2033;
        public const int MQRC_Q_MGR_NOT_AVAILABLE = 2059;
        public const string MQFMT_STRING = "MQSTR   ";
        public static readonly byte[] MQMI_NONE = new byte[24];
    }

    public class MQException : Exception
    {
        public int ReasonCode;

        public MQException(int iReason, string sMessage) : base("MQRC " + iReason + ": " + sMessage)
        {
            ReasonCode = iReason;
        }
    }

    public class MQGetMessageOptions
    {
        public int Options;
        public int WaitInterval;
        public int MatchOptions = MQC.MQMO_MATCH_MSG_ID + MQC.MQMO_MATCH_CORREL_ID;
    }

    public class MQMessage
    {
        public string Format = "";
        public int CharacterSet;
        public byte[] MessageId = MQC.MQMI_NONE;
        public byte[] CorrelationId = new byte[24];
        public byte[] GroupId = new byte[24];
        private StringBuilder m_sbData = new StringBuilder();
        private int m_iRead;

        public int MessageLength { get { return m_sbData.Length; } }

        public void WriteString(string sText)
        {
            m_sbData.Append(sText);
        }

        public string ReadString(int iLength)
        {
            string sText = m_sbData.ToString(m_iRead, iLength);
            m_iRead += iLength;
            return sText;
        }

        internal void SetData(string sText)
        {
            m_sbData = new StringBuilder(sText);
            m_iRead = 0;
        }

        internal string GetData()
        {
            return m_sbData.ToString();
        }
    }

    public class MQQueueManager
    {
        private static string m_sRoot = Environment.GetEnvironmentVariable("MQSTUB_ROOT") ?? Path.Combine(Path.GetTempPath(), "mqstub");
        internal string m_sFolder;

        public MQQueueManager(string sManager, string sChannel, string sServer)
        {
            // The channel and server arguments are ignored here. IBM MQ's client connects through
            // them, while this stub only checks the local folder's marker.
            m_sFolder = Path.Combine(m_sRoot, sManager ?? "");
            if (!IsRunning(m_sFolder))
                throw new MQException(MQC.MQRC_Q_MGR_NOT_AVAILABLE, "Queue manager '" + sManager + "' is not running");
        }

        // Starts the named queue manager for as long as this process runs
        public static void Start(string sManager)
        {
            // Start has no counterpart in IBM MQ's class. Here it marks the queue manager as
            // running by writing this process's id, which IsRunning checks.
            string sFolder = Path.Combine(m_sRoot, sManager);
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(Path.Combine(sFolder, "running.pid"), Process.GetCurrentProcess().Id.ToString());
        }

        private static bool IsRunning(string sFolder)
        {
            try
            {
                int iPid = int.Parse(File.ReadAllText(Path.Combine(sFolder, "running.pid")).Trim());
                return !Process.GetProcessById(iPid).HasExited;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public MQQueue AccessQueue(string sQueue, int iOptions)
        {
            if (!IsRunning(m_sFolder))
                throw new MQException(MQC.MQRC_Q_MGR_NOT_AVAILABLE, "Queue manager is not running");
            // The open options are ignored and any queue name is accepted, its folder made on
            // first use. IBM MQ rejects a queue that is not defined and refuses Get on a queue not
            // opened for input.
            return new MQQueue(Path.Combine(m_sFolder, sQueue));
        }

        /// <summary>
        /// Does nothing here, so the manager stays usable afterwards, unlike IBM MQ.
        /// </summary>
        public void Disconnect()
        {
        }
    }

    public class MQQueue
    {
        private string m_sFolder;
        private static int m_iSequence;

        internal MQQueue(string sFolder)
        {
            m_sFolder = sFolder;
            Directory.CreateDirectory(sFolder);
        }

        public int CurrentDepth { get { return Directory.GetFiles(m_sFolder, "*.msg").Length; } }

        public void Put(MQMessage oMessage)
        {
            if (Fixed(oMessage.MessageId).SequenceEqual(MQC.MQMI_NONE))
                oMessage.MessageId = Guid.NewGuid().ToByteArray().Concat(BitConverter.GetBytes(DateTime.UtcNow.Ticks)).ToArray();
            string sName = DateTime.UtcNow.Ticks.ToString("D20") + "-" + Interlocked.Increment(ref m_iSequence).ToString("D6") + "-" + Guid.NewGuid().ToString("N");
            string sTemp = Path.Combine(m_sFolder, sName + ".tmp");
            File.WriteAllText(sTemp, Hex(oMessage.MessageId) + "\n" + Hex(oMessage.CorrelationId) + "\n" + oMessage.Format + "\n" +
                oMessage.CharacterSet + "\n" + oMessage.GetData(), Encoding.UTF8);
            File.Move(sTemp, Path.Combine(m_sFolder, sName + ".msg"));
        }

        // Takes the first message matching the ids that MatchOptions names, waiting up to WaitInterval ms with MQGMO_WAIT
        public void Get(MQMessage oMessage, MQGetMessageOptions oOptions)
        {
            // A WaitInterval of -1, IBM MQ's unlimited wait, gives no wait here: the end time has
            // already passed after one pass.
            DateTime dtEnd = DateTime.Now.AddMilliseconds((oOptions.Options & MQC.MQGMO_WAIT) != 0 ? oOptions.WaitInterval : 0);
            do
            {
                foreach (string sFile in Directory.GetFiles(m_sFolder, "*.msg").OrderBy(f => f))
                {
                    string[] arrLines;
                    try { arrLines = File.ReadAllText(sFile, Encoding.UTF8).Split(new[] { '\n' }, 5); }
                    catch (IOException) { continue; }
                    if ((oOptions.MatchOptions & MQC.MQMO_MATCH_MSG_ID) != 0 && arrLines[0] != Hex(oMessage.MessageId)) continue;
                    if ((oOptions.MatchOptions & MQC.MQMO_MATCH_CORREL_ID) != 0 && arrLines[1] != Hex(oMessage.CorrelationId)) continue;
                    string sTaken = sFile + "." + Guid.NewGuid().ToString("N");
                    try { File.Move(sFile, sTaken); }
                    catch (IOException) { continue; }
                    File.Delete(sTaken);
                    oMessage.MessageId = FromHex(arrLines[0]);
                    oMessage.CorrelationId = FromHex(arrLines[1]);
                    oMessage.Format = arrLines[2];
                    oMessage.CharacterSet = int.Parse(arrLines[3]);
                    oMessage.SetData(arrLines[4]);
                    return;
                }
                Thread.Sleep(20);
            } while (DateTime.Now < dtEnd);
            throw new MQException(MQC.MQRC_NO_MSG_AVAILABLE, "No message available");
        }

        public void Close()
        {
        }

        // Ids are MQ's fixed 24-byte fields: shorter ones are padded with zeros
        private static byte[] Fixed(byte[] arrId)
        {
            byte[] arrFixed = new byte[24];
            Array.Copy(arrId ?? new byte[0], arrFixed, Math.Min(24, (arrId ?? new byte[0]).Length));
            return arrFixed;
        }

        private static string Hex(byte[] arrId)
        {
            return BitConverter.ToString(Fixed(arrId)).Replace("-", "");
        }

        private static byte[] FromHex(string sHex)
        {
            return Enumerable.Range(0, sHex.Length / 2).Select(i => Convert.ToByte(sHex.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
