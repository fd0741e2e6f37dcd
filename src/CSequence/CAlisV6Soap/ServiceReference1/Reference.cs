namespace CAlisV6Soap.ServiceReference1 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://alis", ConfigurationName="ServiceReference1.AlisWebServicePortType")]
    public interface AlisWebServicePortType {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:putMessage")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void putMessage(CAlisV6Soap.ServiceReference1.putMessage request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:putAndGetMessage", ReplyAction="urn:putAndGetMessageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        CAlisV6Soap.ServiceReference1.putAndGetMessageResponse putAndGetMessage(CAlisV6Soap.ServiceReference1.putAndGetMessageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:testWebService", ReplyAction="urn:testWebServiceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        CAlisV6Soap.ServiceReference1.testWebServiceResponse testWebService(CAlisV6Soap.ServiceReference1.testWebServiceRequest request);
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="putMessage", WrapperNamespace="http://alis", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="putAndGetMessage", WrapperNamespace="http://alis", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="putAndGetMessageResponse", WrapperNamespace="http://alis", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class putAndGetMessageResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://alis", Order=0)]
        public string @return;
        
        public putAndGetMessageResponse() {
        }
        
        public putAndGetMessageResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class testWebServiceRequest {
        
        public testWebServiceRequest() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="testWebServiceResponse", WrapperNamespace="http://alis", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class testWebServiceResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://alis", Order=0)]
        public string @return;
        
        public testWebServiceResponse() {
        }
        
        public testWebServiceResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AlisWebServicePortTypeClient : System.ServiceModel.ClientBase<CAlisV6Soap.ServiceReference1.AlisWebServicePortType>, CAlisV6Soap.ServiceReference1.AlisWebServicePortType {
        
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
        void CAlisV6Soap.ServiceReference1.AlisWebServicePortType.putMessage(CAlisV6Soap.ServiceReference1.putMessage request) {
            base.Channel.putMessage(request);
        }
        
        public void putMessage(string param0) {
            CAlisV6Soap.ServiceReference1.putMessage inValue = new CAlisV6Soap.ServiceReference1.putMessage();
            inValue.param0 = param0;
            ((CAlisV6Soap.ServiceReference1.AlisWebServicePortType)(this)).putMessage(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CAlisV6Soap.ServiceReference1.putAndGetMessageResponse CAlisV6Soap.ServiceReference1.AlisWebServicePortType.putAndGetMessage(CAlisV6Soap.ServiceReference1.putAndGetMessageRequest request) {
            return base.Channel.putAndGetMessage(request);
        }
        
        public string putAndGetMessage(string param0) {
            CAlisV6Soap.ServiceReference1.putAndGetMessageRequest inValue = new CAlisV6Soap.ServiceReference1.putAndGetMessageRequest();
            inValue.param0 = param0;
            CAlisV6Soap.ServiceReference1.putAndGetMessageResponse retVal = ((CAlisV6Soap.ServiceReference1.AlisWebServicePortType)(this)).putAndGetMessage(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CAlisV6Soap.ServiceReference1.testWebServiceResponse CAlisV6Soap.ServiceReference1.AlisWebServicePortType.testWebService(CAlisV6Soap.ServiceReference1.testWebServiceRequest request) {
            return base.Channel.testWebService(request);
        }
        
        public string testWebService() {
            CAlisV6Soap.ServiceReference1.testWebServiceRequest inValue = new CAlisV6Soap.ServiceReference1.testWebServiceRequest();
            CAlisV6Soap.ServiceReference1.testWebServiceResponse retVal = ((CAlisV6Soap.ServiceReference1.AlisWebServicePortType)(this)).testWebService(inValue);
            return retVal.@return;
        }
    }
}
