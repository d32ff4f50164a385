namespace NSIntegrationServiceCommon.GISWSInterface {
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="InvokeNavisionStatWithFilePath", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", IsWrapped=true)]
    public partial class InvokeNavisionStatWithFilePath {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", Order=0)]
        public string p_RequestFilePathKey;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", Order=1)]
        public bool p_Async;
        
        public InvokeNavisionStatWithFilePath() {
        }
        
        public InvokeNavisionStatWithFilePath(string p_RequestFilePathKey, bool p_Async) {
            this.p_RequestFilePathKey = p_RequestFilePathKey;
            this.p_Async = p_Async;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="InvokeNavisionStatWithFilePath_Result", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", IsWrapped=true)]
    public partial class InvokeNavisionStatWithFilePath_Result {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", Order=0)]
        public string return_value;
        
        public InvokeNavisionStatWithFilePath_Result() {
        }
        
        public InvokeNavisionStatWithFilePath_Result(string return_value) {
            this.return_value = return_value;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="InvokeNavisionStatWithXml", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", IsWrapped=true)]
    public partial class InvokeNavisionStatWithXml {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", Order=0)]
        public string p_XMLRequest;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", Order=1)]
        public bool p_Async;
        
        public InvokeNavisionStatWithXml() {
        }
        
        public InvokeNavisionStatWithXml(string p_XMLRequest, bool p_Async) {
            this.p_XMLRequest = p_XMLRequest;
            this.p_Async = p_Async;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="InvokeNavisionStatWithXml_Result", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", IsWrapped=true)]
    public partial class InvokeNavisionStatWithXml_Result {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", Order=0)]
        public string return_value;
        
        public InvokeNavisionStatWithXml_Result() {
        }
        
        public InvokeNavisionStatWithXml_Result(string return_value) {
            this.return_value = return_value;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GISWSInterface_PortClient : System.ServiceModel.ClientBase<GISWSInterface_Port>, GISWSInterface_Port {
        
        /// <remarks/>
        public GISWSInterface_PortClient() {
        }
        
        /// <remarks/>
        public GISWSInterface_PortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public GISWSInterface_PortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public GISWSInterface_PortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public GISWSInterface_PortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        InvokeNavisionStatWithFilePath_Result GISWSInterface_Port.InvokeNavisionStatWithFilePath(InvokeNavisionStatWithFilePath request) {
            return base.Channel.InvokeNavisionStatWithFilePath(request);
        }
        
        public string InvokeNavisionStatWithFilePath(string p_RequestFilePathKey, bool p_Async) {
            InvokeNavisionStatWithFilePath inValue = new InvokeNavisionStatWithFilePath();
            inValue.p_RequestFilePathKey = p_RequestFilePathKey;
            inValue.p_Async = p_Async;
            InvokeNavisionStatWithFilePath_Result retVal = ((GISWSInterface_Port)(this)).InvokeNavisionStatWithFilePath(inValue);
            return retVal.return_value;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<InvokeNavisionStatWithFilePath_Result> GISWSInterface_Port.InvokeNavisionStatWithFilePathAsync(InvokeNavisionStatWithFilePath request) {
            return base.Channel.InvokeNavisionStatWithFilePathAsync(request);
        }
        
        public System.Threading.Tasks.Task<InvokeNavisionStatWithFilePath_Result> InvokeNavisionStatWithFilePathAsync(string p_RequestFilePathKey, bool p_Async) {
            InvokeNavisionStatWithFilePath inValue = new InvokeNavisionStatWithFilePath();
            inValue.p_RequestFilePathKey = p_RequestFilePathKey;
            inValue.p_Async = p_Async;
            return ((GISWSInterface_Port)(this)).InvokeNavisionStatWithFilePathAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        InvokeNavisionStatWithXml_Result GISWSInterface_Port.InvokeNavisionStatWithXml(InvokeNavisionStatWithXml request) {
            return base.Channel.InvokeNavisionStatWithXml(request);
        }
        
        public string InvokeNavisionStatWithXml(string p_XMLRequest, bool p_Async) {
            InvokeNavisionStatWithXml inValue = new InvokeNavisionStatWithXml();
            inValue.p_XMLRequest = p_XMLRequest;
            inValue.p_Async = p_Async;
            InvokeNavisionStatWithXml_Result retVal = ((GISWSInterface_Port)(this)).InvokeNavisionStatWithXml(inValue);
            return retVal.return_value;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<InvokeNavisionStatWithXml_Result> GISWSInterface_Port.InvokeNavisionStatWithXmlAsync(InvokeNavisionStatWithXml request) {
            return base.Channel.InvokeNavisionStatWithXmlAsync(request);
        }
        
        public System.Threading.Tasks.Task<InvokeNavisionStatWithXml_Result> InvokeNavisionStatWithXmlAsync(string p_XMLRequest, bool p_Async) {
            InvokeNavisionStatWithXml inValue = new InvokeNavisionStatWithXml();
            inValue.p_XMLRequest = p_XMLRequest;
            inValue.p_Async = p_Async;
            return ((GISWSInterface_Port)(this)).InvokeNavisionStatWithXmlAsync(inValue);
        }
    }
}
