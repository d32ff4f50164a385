/*
 * Declares the WCF contract: one operation runs an integration request for a company, and two
 * validate an integration XML document.
 */
namespace NSInternalIntegrationService
{
	using System.ServiceModel;

	/// <summary>
	/// The NSInternalIntegrationService
	/// </summary>
	[ServiceContract(Namespace = "http://contracts.example/NSInternalIntegrationService/2009/05/25",
	                 Name = "INSInternalIntegrationService")]
	public interface INSInternalIntegrationService
	{
		[OperationContract(Name = "InvokeNavisionStat")]
		string InvokeNavisionStat(string companyIdentifier, string immediateExecuting, string NSRequest);
			
		[OperationContract(Name = "ValidateIntegrationDocument")]
		string ValidateIntegrationDocument(string xmlDocument);

		/// <summary>
		/// Same validation, but the input and the returned response are both Base64 text.
		/// </summary>
		[OperationContract(Name = "ValidateIntegrationDocumentBase64")]
		string ValidateIntegrationDocumentBase64(string xmlDocumentAsBase64EncodedString);
	}
}
