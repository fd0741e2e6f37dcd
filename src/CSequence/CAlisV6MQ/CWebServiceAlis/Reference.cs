namespace CAlisV6MQ.CWebServiceAlis {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="putMessage", WrapperNamespace="http://alis", IsWrapped=true)]
    public class putMessage {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://alis", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string param0;
        
        public putMessage() {
        }
        
        public putMessage(string param0) {
            this.param0 = param0;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="putAndGetMessage", WrapperNamespace="http://alis", IsWrapped=true)]
    public class putAndGetMessageRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://alis", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string param0;
        
        public putAndGetMessageRequest() {
        }
        
        public putAndGetMessageRequest(string param0) {
            this.param0 = param0;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="putAndGetMessageResponse", WrapperNamespace="http://alis", IsWrapped=true)]
    public class putAndGetMessageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://alis", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string @return;
        
        public putAndGetMessageResponse() {
        }
        
        public putAndGetMessageResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class testWebServiceRequest {
        
        public testWebServiceRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="testWebServiceResponse", WrapperNamespace="http://alis", IsWrapped=true)]
    public class testWebServiceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://alis", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string @return;
        
        public testWebServiceResponse() {
        }
        
        public testWebServiceResponse(string @return) {
            this.@return = @return;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class AlisWebServicePortTypeClient : System.ServiceModel.ClientBase<CAlisV6MQ.CWebServiceAlis.AlisWebServicePortType>, CAlisV6MQ.CWebServiceAlis.AlisWebServicePortType {
        
        public AlisWebServicePortTypeClient() {
        }
        
        public AlisWebServicePortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AlisWebServicePortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AlisWebServicePortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AlisWebServicePortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void CAlisV6MQ.CWebServiceAlis.AlisWebServicePortType.putMessage(CAlisV6MQ.CWebServiceAlis.putMessage request) {
            base.Channel.putMessage(request);
        }
        
        public void putMessage(string param0) {
            CAlisV6MQ.CWebServiceAlis.putMessage inValue = new CAlisV6MQ.CWebServiceAlis.putMessage();
            inValue.param0 = param0;
            ((CAlisV6MQ.CWebServiceAlis.AlisWebServicePortType)(this)).putMessage(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CAlisV6MQ.CWebServiceAlis.putAndGetMessageResponse CAlisV6MQ.CWebServiceAlis.AlisWebServicePortType.putAndGetMessage(CAlisV6MQ.CWebServiceAlis.putAndGetMessageRequest request) {
            return base.Channel.putAndGetMessage(request);
        }
        
        public string putAndGetMessage(string param0) {
            CAlisV6MQ.CWebServiceAlis.putAndGetMessageRequest inValue = new CAlisV6MQ.CWebServiceAlis.putAndGetMessageRequest();
            inValue.param0 = param0;
            CAlisV6MQ.CWebServiceAlis.putAndGetMessageResponse retVal = ((CAlisV6MQ.CWebServiceAlis.AlisWebServicePortType)(this)).putAndGetMessage(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CAlisV6MQ.CWebServiceAlis.testWebServiceResponse CAlisV6MQ.CWebServiceAlis.AlisWebServicePortType.testWebService(CAlisV6MQ.CWebServiceAlis.testWebServiceRequest request) {
            return base.Channel.testWebService(request);
        }
        
        public string testWebService() {
            CAlisV6MQ.CWebServiceAlis.testWebServiceRequest inValue = new CAlisV6MQ.CWebServiceAlis.testWebServiceRequest();
            CAlisV6MQ.CWebServiceAlis.testWebServiceResponse retVal = ((CAlisV6MQ.CWebServiceAlis.AlisWebServicePortType)(this)).testWebService(inValue);
            return retVal.@return;
        }
    }
}
namespace CAlisV6MQ.CWebServiceAlis {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://alis", ConfigurationName="CWebServiceAlis.AlisWebServicePortType")]
    public interface AlisWebServicePortType {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:putMessage")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void putMessage(CAlisV6MQ.CWebServiceAlis.putMessage request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:putAndGetMessage", ReplyAction="urn:putAndGetMessageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        CAlisV6MQ.CWebServiceAlis.putAndGetMessageResponse putAndGetMessage(CAlisV6MQ.CWebServiceAlis.putAndGetMessageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:testWebService", ReplyAction="urn:testWebServiceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        CAlisV6MQ.CWebServiceAlis.testWebServiceResponse testWebService(CAlisV6MQ.CWebServiceAlis.testWebServiceRequest request);
    }
}
