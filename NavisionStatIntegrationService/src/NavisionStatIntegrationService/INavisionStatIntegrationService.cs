/*
 * Declares the WCF service contract whose single operation takes a company identifier, an
 * immediate-execution flag and a request, and returns a string.
 */
using System;
using System.ServiceModel;

namespace NavisionStatIntegrationService
{
    #region INavisionStatIntegrationService
    [ServiceContract(Namespace = "http://contracts.example/NavisionStatIntegrationService/2009/05/25", Name = "INavisionStatIntegrationService")]
    public interface INavisionStatIntegrationService
    {
        [OperationContract(Name = "InvokeNavisionStatIntegration")]
        string InvokeNavisionStatIntegration(String companyIdentifier, String immediateExecuting, String NSRequest);

    }
    #endregion
}
