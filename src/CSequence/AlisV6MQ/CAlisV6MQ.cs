/*
 * Wraps an IBM MQ client connection for a request/response exchange over two named queues. Init
 * stores the server, manager, queue names and channel, and connects only when there is no
 * connection or a setting changed. Init must succeed before SendAndGetMessage, which uses that
 * shared connection. displayQueueDepth opens a separate connection from the stored settings, and
 * ConvertToBinary turns hex text into the byte ids set on messages.
 */
using System;
using IBM.WMQ;
using System.Globalization;


namespace AlisV6MQ
{
	public class CAlisV6MQ
	{
		private string m_sManager;
		private string m_sChannel;
		private string m_sServer;
		private string m_sRequest;
		private string m_sResponse;
		MQQueueManager mqQMgr = null;
		MQQueue requestQueue = null;
		MQMessage requestMessage = null;

		public bool Init( string sServer
						, string sManager
						, string sRequest
						, string sResponse
						, string sChannel )
		{
			bool	bResult = false;

			// If the manager already exists and every setting matches, no connect is attempted and
			// true is returned.
			if(	mqQMgr == null || sServer != m_sServer || sManager != m_sManager ||
				sRequest != m_sRequest || sResponse != m_sResponse ||
				sChannel != m_sChannel ) {
				m_sServer = sServer;
				m_sManager = sManager;
				m_sRequest = sRequest;
				m_sResponse = sResponse;
				m_sChannel = sChannel;
				// The old connection is dropped before reconnecting; if the new connect throws,
				// mqQMgr stays null, so the next Init tries again.
				if( mqQMgr != null )
					mqQMgr.Disconnect();
				mqQMgr = null;
				try
				{
					mqQMgr = new MQQueueManager(m_sManager, m_sChannel, m_sServer);
					bResult = true;
				}
				catch (MQException ex)
				{
					Console.WriteLine(ex.ToString());
				}
			}
			else
				bResult = true;

			return bResult;
		}




		public string SendAndGetMessage(string sSend)
		{
			string sResult = "";
		
			requestQueue = mqQMgr.AccessQueue(m_sRequest, MQC.MQOO_FAIL_IF_QUIESCING + MQC.MQOO_OUTPUT);
			requestMessage = new MQMessage();
			requestMessage.Format = MQC.MQFMT_STRING;
			requestMessage.MessageId = MQC.MQMI_NONE;
			requestMessage.CharacterSet = 437;
			requestMessage.WriteString(sSend);
			requestMessage.CorrelationId = ConvertToBinary("416c69733030303000000000000000");
			requestMessage.GroupId = ConvertToBinary("54657374");
			try
			{
				// The finally block closes the request queue even when Put throws.
				requestQueue.Put(requestMessage);
			}
			finally
			{
				requestQueue.Close();
			}

			MQQueue responseQueue = mqQMgr.AccessQueue(m_sResponse, MQC.MQOO_FAIL_IF_QUIESCING + MQC.MQOO_INPUT_SHARED);
			MQGetMessageOptions gmo = new MQGetMessageOptions();
			// Get waits up to 30000 ms for a message whose message id and correlation id both
			// match those preset on responseMessage.
			gmo.Options = MQC.MQGMO_FAIL_IF_QUIESCING + MQC.MQGMO_WAIT;
			gmo.WaitInterval = 30000;
			gmo.MatchOptions = MQC.MQMO_MATCH_MSG_ID + MQC.MQMO_MATCH_CORREL_ID;
			MQMessage responseMessage = new MQMessage();
			responseMessage.CharacterSet = 437;
			responseMessage.CorrelationId = ConvertToBinary("416c69733030303000000000000000");
			responseMessage.GroupId = ConvertToBinary("54657374");
			// Reads the message id from the request after Put, so the match uses the id the queue
			// manager assigned.
			responseMessage.MessageId = requestMessage.MessageId;
			try
			{
				responseQueue.Get(responseMessage, gmo);
				sResult = responseMessage.ReadString(responseMessage.MessageLength);		
			}
			catch (MQException ex)
			{
				Console.WriteLine(ex.ToString());		
			}
			responseQueue.Close();

			return sResult;
		}


		public string displayQueueDepth()
		{
			MQQueueManager newQMgr = new MQQueueManager(m_sManager, m_sChannel, m_sServer);
			MQQueue requestQueue = null;
			MQQueue responseQueue = null;
			string sDepth;
			try
			{
				requestQueue = newQMgr.AccessQueue(m_sRequest, MQC.MQOO_INQUIRE + MQC.MQOO_INPUT_AS_Q_DEF + MQC.MQOO_FAIL_IF_QUIESCING);
				responseQueue = newQMgr.AccessQueue(m_sResponse, MQC.MQOO_INQUIRE + MQC.MQOO_INPUT_AS_Q_DEF + MQC.MQOO_FAIL_IF_QUIESCING);

				// Joins both depths with a dot, e.g. request depth 3 and response depth 0 give
				// "3.0".
				sDepth = requestQueue.CurrentDepth.ToString() + "." + responseQueue.CurrentDepth.ToString();
			}
			finally
			{
				if( requestQueue != null )
					requestQueue.Close();
				if( responseQueue != null )
					responseQueue.Close();
				newQMgr.Disconnect();
			}

			return sDepth;
		}
		
		
		//
		// Function : Convert hexadecimal string to binary
		//
		public static byte[] ConvertToBinary(string newString)
		{						
			// Two hex characters make one byte, e.g. "0aff" gives {0x0A, 0xFF}; with an odd length
			// the last character is ignored.
			int strCount = newString.Length/2;
			byte[] binaryArray = new byte[strCount];
			int j = 0;

			for(int i = 0; i < binaryArray.Length; i++)
			{										
				string subString = new string(new char[]{newString[j],newString[j+1]});							
				binaryArray[i] = Byte.Parse(subString, NumberStyles.HexNumber);								   												
				j = j+2;
			}
			
			return binaryArray;
		}

	}
}
