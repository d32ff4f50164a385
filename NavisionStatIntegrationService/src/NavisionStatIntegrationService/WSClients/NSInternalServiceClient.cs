/*
 * Calls the internal integration web service for one request. It builds the generated WCF client
 * from the "BasicHttpEndpoint" configuration, points it at the company's address and returns the
 * service's string reply. Every failure is rethrown as ApplicationException with a prefixed
 * message. The client is closed, or aborted when faulted, before the method returns or throws.
 */
using System;
using talrenix.dk.NSInternalIntegrationService;
using System.ServiceModel;
using NSIntegrationServiceCommon.Common;


namespace NavisionStatIntegrationService.WSClients
{
    /// <summary>
    /// Klass til at invokere intern WS 
    /// </summary>
    public class NSInternalServiceClient
    {
        #region GetNSISresponse
        /// <summary>
        /// Kalder InvokeNavisionStat på NSInternalIntegrationService interne WS ud fra RegnskabsIdent og EndpointAddress for service  
        /// </summary>
        /// <param name="companyIdentifier">Regnskabsident</param>
        /// <param name="immediateExecuting">Indikator for read after write direkte til ekstern database</param>
        /// <param name="NSRequest">Forespørgsel</param>
        /// <param name="companyEndpointAddress">WS url til NSInternalIntegrationService</param>
        /// <returns></returns>
        public string GetNSISresponse(string companyIdentifier, string immediateExecuting, string NSRequest, string companyEndpointAddress)
        {
            string response = string.Empty;
            NSInternalIntegrationServiceClient proxy = null;

            try
            {
                proxy = new NSInternalIntegrationServiceClient("BasicHttpEndpoint");

                //Sets application specific endpoint
                EndpointAddress newEndpointAddress = new EndpointAddress(companyEndpointAddress);
                // Replacing the address keeps the binding from the named configuration but sends
                // the call to the company-specific URL. It must be set before the call below opens
                // the channel.
                proxy.Endpoint.Address = newEndpointAddress;

                response = proxy.InvokeNavisionStat(companyIdentifier, immediateExecuting, NSRequest);
            }
            catch (FaultException fex)
            {
                // A fault sent by the service is reported by its code name and reason, not the
                // full exception text.
                throw new ApplicationException(String.Format("Service error: {0}: {1}", fex.Code.Name, fex.Reason));
            }
            catch (Exception ex)
            {
                // QuotaError inspects the full exception text. When it reports a quota error, the
                // caller gets a fixed message that the query returned too many rows.
                if (QuotaError.IsQuotaError(ex.ToString()))
                    throw new ApplicationException("Client error: Forespørgslen gav for mange rækker.");
                else
                    throw new ApplicationException("Client error: " + ex.Data.ToString() + " " + ex.ToString());
            }
            finally
            {
                try
                {
                    if (proxy != null)
                    {
                        // Close on a faulted channel throws, so a faulted proxy is aborted
                        // instead.
                        if (proxy.State == CommunicationState.Faulted)
                            proxy.Abort();
                        else
                            proxy.Close();
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown here replaces any exception already leaving the catch
                    // blocks above.
                    throw new ApplicationException(string.Format("Proxy close : '{0}'", ex.Message));
                }
            }
            return response;
        }
        #endregion
    }
}
