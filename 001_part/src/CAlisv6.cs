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
            oWs = new AlisWebServicePortTypeClient(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(m_sURL));
        }


        public string SendAndGetMessage(string sSend)
        {
            return oWs.putAndGetMessage(sSend);

        }

    }
}
