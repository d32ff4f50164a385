namespace talrenix.dk.NSInternalIntegrationService {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://contracts.example/NSInternalIntegrationService/2009/05/25", ConfigurationName="talrenix.dk.NSInternalIntegrationService.INSInternalIntegrationService")]
    public interface INSInternalIntegrationService {

        [System.ServiceModel.OperationContractAttribute(Action="http://contracts.example/NSInternalIntegrationService/2009/05/25/INSInternalIntegrationService/Inv" +
            "okeNavisionStat", ReplyAction="http://contracts.example/NSInternalIntegrationService/2009/05/25/INSInternalIntegrationService/Inv" +
            "okeNavisionStatResponse")]
        string InvokeNavisionStat(string companyIdentifier, string immediateExecuting, string NSRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contracts.example/NSInternalIntegrationService/2009/05/25/INSInternalIntegrationService/Val" +
            "idateIntegrationDocument", ReplyAction="http://contracts.example/NSInternalIntegrationService/2009/05/25/INSInternalIntegrationService/Val" +
            "idateIntegrationDocumentResponse")]
        string ValidateIntegrationDocument(string xmlDocument);
    }
}
