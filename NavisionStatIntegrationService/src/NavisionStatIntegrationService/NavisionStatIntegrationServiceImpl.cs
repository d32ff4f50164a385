/*
 * Implements the public WCF operation. For each call it loads configuration, starts a message log,
 * requires a WCF security context and passes the request to RouteRequest, returning that string
 * response. Any failure reaches the caller as a FaultException. The finally block closes the log
 * and writes it to a file after a failure when error logging is on, and after every call when
 * trace logging is on.
 */
using System;
using System.Security.Principal;
using System.Security;
using System.Security.Permissions;
using System.ServiceModel;
using NSIntegrationServiceCommon.Common;

namespace NavisionStatIntegrationService
{
    /// <summary>
    /// PerCall creates a new instance for each request, so nothing is kept between calls; all
    /// working data lives in locals.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class NavisionStatIntegrationServiceImpl : INavisionStatIntegrationService
    {
        #region NavisionStatIntegrationService
        /// <summary>
        /// Implementering af kald NavisionStatIntegrationService
        /// </summary>
        /// <param name="companyIdentifier">Regnskabsident</param>
        /// <param name="immediateExecuting">Indikator for read after write direkte til ekstern database</param>
        /// <param name="NSRequest">Forespørgsel</param>
        /// <returns></returns>
        [PrincipalPermission(SecurityAction.Demand, Role = @"GISgroup")]
        public string InvokeNavisionStatIntegration(string companyIdentifier, string immediateExecuting, string NSRequest)
        {
            String response = String.Empty;
            // Both catch blocks clear this flag, and the finally block reads it to decide whether
            // error logging applies.
            Boolean result = true;
            // These are declared before the try and start as null, so the catch and finally blocks
            // can test how far setup got before a failure.
            NSIntegrationServiceCommon.Common.ServiceConfig settings = null;
            NSIntegrationServiceCommon.Common.ServiceLogging logging = null;
            System.Security.Principal.IIdentity securityIdentity = null;

            try
            {
                settings = new NSIntegrationServiceCommon.Common.ServiceConfig();
                logging = new NSIntegrationServiceCommon.Common.ServiceLogging(settings.CollectLoggingData);

                logging.LogMessageStart("InvokeNavisionStatIntegrationService()");
                logging.LogMessage("WSApplicationDirectory=" + settings.WSApplicationDirectory);
                logging.LogMessage(string.Format("Input til NavisionStatIntegrationService, companyIdentifier={0} immediateExecuting={1}",companyIdentifier, immediateExecuting));

                // Current is null when the call has no security context. That case becomes a
                // SecurityException, which the general catch below turns into a fault.
                if (System.ServiceModel.ServiceSecurityContext.Current != null)
                {
                    securityIdentity = ServiceSecurityContext.Current.PrimaryIdentity;

                    logging.LogMessageTimeStamp(string.Format("WindowsUser={0} IsAuthenticated={1} HostIdentity={2}",
                        securityIdentity.Name, securityIdentity.IsAuthenticated.ToString(), WindowsIdentity.GetCurrent().Name));
                    
                    RouteRequest req = new RouteRequest();
                    response = req.RouteRequestByCompanyIdentifier(companyIdentifier, immediateExecuting, NSRequest, settings, logging);
                }
                else
                {
                    throw new SecurityException("ServiceSecurityContext er ikke defineret.");
                }
            }
            catch (NSIntegrationServiceCommon.Common.IntegrationException integrationE)
            {
                // RouteRequest logs its own failures before wrapping them in IntegrationException,
                // so this block only raises the fault with the original message.
                result = false;
                // Uventet fejl og oplysning om værdier til support, og fejl til BC System/integrationsautomatik
                throw new FaultException(integrationE.Message, new FaultCode("NavisionStatIntegrationService.InvokeNavisionStatIntegration()"));
            }
            catch (Exception ex)
            {
                result = false;
                logging?.LogMessageError(ex.Message);
                // Null-conditional access covers a failure inside the ServiceConfig constructor,
                // which leaves settings null; the WS part of the text is then empty.
                response = string.Format("WS='{0}' Fejl='{1}'", settings?.WSApplicationDirectory, ex.Message);
                // Uventet fejl og oplysning om værdier til support, og fejl til BC System/integrationsautomatik
                throw new FaultException(response, new FaultCode("NavisionStatIntegrationService.InvokeNavisionStatIntegration()"));
            }
            finally
            {
                logging?.LogMessageEndTimeStamp();
                // logging is only set after settings was built, so settings is never read here
                // while null. Example: a failed call with ErrorLogging true and TraceLogging false
                // writes the file, while a successful call writes it only when TraceLogging is
                // true.
                if (logging != null && ((!result && settings.ErrorLogging) || settings.TraceLogging))
                    new NSIntegrationServiceCommon.Common.WriteLogging().WriteDataToFile("ServiceLog", "txt", logging.GetAllMessages, settings.LogFilesFolderFullPath);
            }
            // Reached only on success, because both catch blocks rethrow as faults.
            return response;
        }
        #endregion

    }
}
