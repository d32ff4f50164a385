namespace talrenix.dk.NSInternalIntegrationService {
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class NSInternalIntegrationServiceClient : System.ServiceModel.ClientBase<INSInternalIntegrationService>, INSInternalIntegrationService {
        
        public NSInternalIntegrationServiceClient() {
        }
        
        public NSInternalIntegrationServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public NSInternalIntegrationServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NSInternalIntegrationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NSInternalIntegrationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string InvokeNavisionStat(string companyIdentifier, string immediateExecuting, string NSRequest) {
            return base.Channel.InvokeNavisionStat(companyIdentifier, immediateExecuting, NSRequest);
        }
        
        public string ValidateIntegrationDocument(string xmlDocument) {
            return base.Channel.ValidateIntegrationDocument(xmlDocument);
        }
    }
}
