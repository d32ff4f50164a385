namespace NSIntegrationServiceCommon.GISWSInterface {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface", ConfigurationName="GISWSInterface.GISWSInterface_Port")]
    public interface GISWSInterface_Port {
        
        // CODEGEN: Generating message contract since element name InvokeNavisionStatWithFilePath from namespace urn:microsoft-dynamics-schemas/codeunit/GISWSInterface is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface:InvokeNavisionStatWithFilePath" +
            "", ReplyAction="*")]
        InvokeNavisionStatWithFilePath_Result InvokeNavisionStatWithFilePath(InvokeNavisionStatWithFilePath request);
        
        // CODEGEN: Generating message contract since element name InvokeNavisionStatWithFilePath from namespace urn:microsoft-dynamics-schemas/codeunit/GISWSInterface is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface:InvokeNavisionStatWithFilePath" +
            "", ReplyAction="*")]
        System.Threading.Tasks.Task<InvokeNavisionStatWithFilePath_Result> InvokeNavisionStatWithFilePathAsync(InvokeNavisionStatWithFilePath request);
        
        // CODEGEN: Generating message contract since element name InvokeNavisionStatWithXml from namespace urn:microsoft-dynamics-schemas/codeunit/GISWSInterface is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface:InvokeNavisionStatWithXml", ReplyAction="*")]
        InvokeNavisionStatWithXml_Result InvokeNavisionStatWithXml(InvokeNavisionStatWithXml request);
        
        // CODEGEN: Generating message contract since element name InvokeNavisionStatWithXml from namespace urn:microsoft-dynamics-schemas/codeunit/GISWSInterface is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="urn:microsoft-dynamics-schemas/codeunit/GISWSInterface:InvokeNavisionStatWithXml", ReplyAction="*")]
        System.Threading.Tasks.Task<InvokeNavisionStatWithXml_Result> InvokeNavisionStatWithXmlAsync(InvokeNavisionStatWithXml request);
    }
}
