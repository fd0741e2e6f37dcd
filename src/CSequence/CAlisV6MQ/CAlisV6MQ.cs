/*
 * Wraps an IBM MQ request/reply exchange. Init connects to a queue manager through a client
 * channel and keeps that connection while the same settings are passed again. SendAndGetMessage
 * then puts a string on the request queue and waits for a matching reply on the response queue.
 * Both messages carry fixed correlation and group ids, built from hex text by ConvertToBinary.
 * Init must succeed before SendAndGetMessage, which relies on the stored manager and queue names.
 */
using System;

using IBM.WMQ;


namespace CAlisV6MQ
{
    public class CAlisV6MQ
    {
        private MQQueueManager mqQMgr = null;
        private MQQueue requestQueue = null;
        /// <summary>
        /// Kept after the put so its MessageId can be copied into the reply template for matching.
        /// </summary>
        private MQMessage requestMessage = null;

        private string m_sManager;
        private string m_sChannel;
        private string m_sServer;
        private string m_sRequest;
        private string m_sResponse;

        public bool Init(string sServer, string sManager, string sRequest, string sResponse, string sChannel)
        {
            // Reconnects only when no manager is held or any of the five settings differs from the
            // stored ones; otherwise the existing connection is reused.
            if (mqQMgr == null || !(sServer == m_sServer && sManager == m_sManager && sRequest == m_sRequest && sResponse == m_sResponse && sChannel == m_sChannel))
            {
                m_sServer = sServer;
                m_sManager = sManager;
                m_sRequest = sRequest;
                m_sResponse = sResponse;
                m_sChannel = sChannel;
                if (mqQMgr != null)
                    mqQMgr.Disconnect();
                // The old connection is dropped before the new attempt, so a failed attempt leaves
                // no manager and Init returns false.
                mqQMgr = null;
                try
                {
                    mqQMgr = new MQQueueManager(m_sManager, m_sChannel, m_sServer);
                }
                catch (MQException ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
            return mqQMgr != null;
        }

        public String SendAndGetMessage(String sSend)
        {
            String sRet = "";
            requestQueue = mqQMgr.AccessQueue(m_sRequest, MQC.MQOO_OUTPUT + MQC.MQOO_FAIL_IF_QUIESCING); 

            requestMessage = new MQMessage();
            requestMessage.Format = MQC.MQFMT_STRING;
            // MQMI_NONE asks the queue manager to generate the message id on put.
            requestMessage.MessageId = MQC.MQMI_NONE;
            requestMessage.CharacterSet = 437;
            requestMessage.WriteString(sSend);
            requestMessage.CorrelationId = ConvertToBinary("416c69733030303000000000000000");
            requestMessage.GroupId = ConvertToBinary("54657374");


            try
            {
                requestQueue.Put(requestMessage);
            }
            finally
            {
                requestQueue.Close();
            }

            MQQueue responseQueue = mqQMgr.AccessQueue(m_sResponse, MQC.MQOO_INPUT_SHARED + MQC.MQOO_FAIL_IF_QUIESCING);
            MQGetMessageOptions options = new MQGetMessageOptions();
            // Waits up to 10000 ms for a reply whose message id and correlation id both match the
            // template below.
            options.Options = MQC.MQGMO_WAIT + MQC.MQGMO_FAIL_IF_QUIESCING;
            options.WaitInterval = 10000;
            options.MatchOptions = MQC.MQMO_MATCH_MSG_ID + MQC.MQMO_MATCH_CORREL_ID;

            MQMessage responseMessage = new MQMessage();
            responseMessage.CharacterSet = 437;
            responseMessage.CorrelationId = ConvertToBinary("416c69733030303000000000000000");
            responseMessage.GroupId = ConvertToBinary("54657374");
            responseMessage.MessageId = requestMessage.MessageId;

            try
            {
                responseQueue.Get(responseMessage, options);
                sRet = responseMessage.ReadString(responseMessage.MessageLength);
            }
            catch (MQException ex)
            {
                Console.WriteLine(ex.ToString());
            }
            responseQueue.Close();

            return sRet;
        }

        /// <summary>
        /// Turns each pair of hex digits into one byte, e.g. "0aff" gives {0x0A, 0xFF}; an odd
        /// trailing character is ignored, and a non-hex pair makes byte.Parse throw.
        /// </summary>
        public static byte[] ConvertToBinary(String newString)
        {
            int length = newString.Length/2;

            byte[] ba = new byte[length];

            String temp;

            int j = 0;

            for (int i = 0; i < ba.Length; i++)
            {
                char[] ch2 = new char[2];

                ch2[0] = newString[j];
                ch2[1] = newString[j+1];

                temp = new String(ch2);
                ba[i] = byte.Parse(temp, System.Globalization.NumberStyles.HexNumber);
                j = j + 2;
            }
            return ba;
        }
    }
}
