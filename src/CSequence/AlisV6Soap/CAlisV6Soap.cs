/*
 * Sends a string to a SOAP service and returns its string reply, through the generated client that
 * Init builds for the given URL with default BasicHttpBinding settings. Init can be called again
 * to point at another URL.
 */
using CAlisV6Soap.ServiceReference1;

namespace AlisV6Soap
{
    public class CAlisV6Soap
    {
        private AlisWebServicePortTypeClient oWs;
        private string m_sURL;
        public CAlisV6Soap(string sURL)
        {
            Init(sURL);
        }
        public void  Init(string sURL)
        {
            this.m_sURL = sURL;
            // Each call to Init replaces the client, so later sends go to the new URL.
            oWs = new AlisWebServicePortTypeClient(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(m_sURL));
        }


        public string SendAndGetMessage(string sSend)
        {
            // Mono's HttpWebRequest resumes on the caller's SynchronizationContext: the UI thread, which waits here for it
            System.Threading.SynchronizationContext oContext = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return oWs.putAndGetMessage(sSend);
            }
            finally
            {
                // Runs even when the call throws, so the caller's context is always restored.
                System.Threading.SynchronizationContext.SetSynchronizationContext(oContext);
            }

        }

    }
}
