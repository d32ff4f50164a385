/*
 * Implements the integration contract with a new instance for each call, so requests share no
 * state. InvokeNavisionStat first passes the request to ValidateIntegrationDocumentInternal, which
 * calls ValidateIntegrationDocument and reads the Batch Status of its XML response. The
 * integration runs only when that status is OK. Each public operation builds its own ServiceConfig
 * and ServiceLogging and writes the collected messages to a log file when error or trace logging
 * applies.
 */
using NSIntegrationServiceCommon.Common;
using NSIntegrationServiceCommon.DataStreams;
using System;
using System.ServiceModel;
using System.Xml.Linq;
using NSIntegrationServiceCommon.Common.Utilities;

namespace NSInternalIntegrationService
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
	public class NSInternalIntegrationServiceImpl : INSInternalIntegrationService
	{
		public string InvokeNavisionStat(string companyIdentifier, string immediateExecuting, string NSRequest)
		{
			// A null result means validation passed. Any other value is the validation response,
			// and it is returned instead of running the integration.
			string ResponseMessage = this.ValidateIntegrationDocumentInternal(NSRequest);
			if (ResponseMessage != null)
				return ResponseMessage;

			ResponseMessage = string.Empty;
			bool ServiceOK = true;

			ServiceConfig serviceConfig = null;
			ServiceLogging serviceLogging = null;

			try
			{
				serviceConfig = new ServiceConfig();
				serviceLogging = new ServiceLogging(serviceConfig.CollectLoggingData);

				serviceLogging.LogMessageStart("InvokeNavisionStat()");
				serviceLogging.LogMessage("WSApplicationDirectory=" + serviceConfig.WSApplicationDirectory);

				ResponseMessage =
					new NSIntegrationServiceCommon.ServiceCode.NSIntegration().InvokeNSIntegration(companyIdentifier,
					                                                                               immediateExecuting,
					                                                                               NSRequest,
					                                                                               serviceConfig,
					                                                                               serviceLogging);
			}
			catch (IntegrationException x)
			{
				ServiceOK = false;
				// The fault text carries the company identifier, the service directory and the
				// error. Unlike the general catch below, this one does not add the message to the
				// collected log.
				ResponseMessage = string.Format("RegnskabsIdent='{0}' WS='{1}' Fejl='{2}'",
				                                companyIdentifier,
				                                serviceConfig.WSApplicationDirectory,
				                                x.Message);
						throw new FaultException(ResponseMessage, new FaultCode("NSInternalIntegrationService.InvokeNavisionStat()"));
			}
			catch (Exception x)
			{
				ServiceOK = false;
				serviceLogging.LogMessageError(x.Message);
				ResponseMessage = string.Format("RegnskabsIdent='{0}' WS='{1}' Fejl='{2}'",
				                                companyIdentifier,
				                                serviceConfig.WSApplicationDirectory,
				                                x.Message);

						throw new FaultException(ResponseMessage, new FaultCode("NSInternalIntegrationService.InvokeNavisionStat()"));
			}
			finally
			{
				// This runs after either catch has thrown, so the end timestamp and any log file
				// are written before the fault leaves the method.
				serviceLogging.LogMessageEndTimeStamp();

				// For example, with ErrorLogging on and TraceLogging off, ServiceLog is written
				// only for a failed call. With TraceLogging on, it is written for every call.
				if ((ServiceOK == false && serviceConfig.ErrorLogging == true) || serviceConfig.TraceLogging == true)
				{
					new WriteLogging().WriteDataToFile("ServiceLog", "txt", serviceLogging.GetAllMessages, serviceConfig.LogFilesFolderFullPath);
				}
			}

			return ResponseMessage;
		}

		/// <summary>
		/// Returns null when the Batch Status equals the OK constant, and otherwise the whole
		/// response text. Any exception, including a parse failure or a missing element or
		/// attribute, is rethrown as a FaultException whose message ends with the response text
		/// obtained so far.
		/// </summary>
		private string ValidateIntegrationDocumentInternal(string xmlDocument)
		{
			var returnValue = string.Empty;

			try
			{
				returnValue = ValidateIntegrationDocument(xmlDocument);

				var xdoc = XDocument.Parse(returnValue);
				XNamespace ns = "http://www.agency.example/NavisionStat/NavisionStatIntegration/2009/05/01";
				var integrationOutbound = xdoc.Element(ns + "NavisionStatIntegrationOutbound");
				var batch = integrationOutbound.Element(ns + "Batch");
				var batchStatus = batch.Attribute("Status").Value;
				if (batchStatus.Equals(ConfigConstants.IntegrationServiceResponseStatusOK))
					return null;

				return returnValue;

			}
			catch (Exception x)
			{
				throw new FaultException("Validation Failed:" + x.Message + " : " + returnValue,
				                         new FaultCode(
					                         "NSInternalIntegrationService.InvokeNavisionStat().ValidateIntegrationDocumentInternal()"));
			}

		}


		/// <summary>
		/// Decodes the input, validates the decoded text, and Base64-encodes the response document.
		/// </summary>
		public string ValidateIntegrationDocumentBase64(string xmlDocumentAsBase64EncodedString)
		{
			return Base64.Encode(ValidateIntegrationDocument(Base64.Decode(xmlDocumentAsBase64EncodedString)));
		}

		/// <summary>
		/// Failures are reported in the return value, not thrown. Both catch blocks replace the
		/// response with an error-status response document holding the exception message.
		/// </summary>
		public string ValidateIntegrationDocument(string xmlDocument)
		{
			var validationResponse = string.Empty;
			var ValidationOK = true;

			ServiceConfig serviceConfig = null;
			ServiceLogging serviceLogging = null;

			try
			{
				serviceConfig = new ServiceConfig();
				serviceLogging = new ServiceLogging(serviceConfig.CollectLoggingData);

				serviceLogging.LogMessageStart("ValidateIntegrationDocument()");
				serviceLogging.LogMessage("WSApplicationDirectory=" + serviceConfig.WSApplicationDirectory);

				validationResponse =
					new NSIntegrationServiceCommon.ServiceCode.ValidateDataStream().InvokeValidateDataStream(xmlDocument,
					                                                                                          serviceConfig,
					                                                                                          serviceLogging);
			}
			catch (ValidatingException x)
			{
				ValidationOK = false;
				validationResponse = new IntegrationServiceResponseManager().GetIntegrationServiceResponseAsString(ConfigConstants.IntegrationServiceResponseStatusError,
				                                                                                                    x.Message);
			}
			catch (Exception x)
			{
				ValidationOK = false;
				// serviceLogging is still null if building ServiceConfig or ServiceLogging threw.
				// That is why the null-conditional calls are used here and in finally.
				serviceLogging?.LogMessageError(x.Message);
				validationResponse = new IntegrationServiceResponseManager().GetIntegrationServiceResponseAsString(ConfigConstants.IntegrationServiceResponseStatusError,
				                                                                                                    x.Message);
			}
			finally
			{
				serviceLogging?.LogMessageEndTimeStamp();

				// A non-null serviceLogging also means serviceConfig exists, because serviceConfig
				// is created first. So its logging flags can be read here.
				if (serviceLogging != null && ((ValidationOK == false && serviceConfig.ErrorLogging == true) || serviceConfig.TraceLogging == true))
				{
					new WriteLogging().WriteDataToFile("ValidationLog", "txt", serviceLogging.GetAllMessages, serviceConfig.LogFilesFolderFullPath);
				}

			}

			return validationResponse;
		}
	}
}
