using System;
using NSIntegrationServiceCommon.Common;
using NSIntegrationServiceCommon.DataAccess;
using NavisionStatIntegrationService.WSClients;

namespace NavisionStatIntegrationService
{
    /// <summary>
    /// Routing klasse. Kalder metoder i CompanyEndpoint  til localisering af internt WS url.
    /// Bagefter oprettes klient (proxy) til at kalde internt WS
    /// </summary>
    public class RouteRequest
    {
        #region RouteRequest
        /// <summary>
        /// Metoden bruger RegnskabsIdent til at få WS location for NS kald fra listefil. 
        /// Kalder bagefter internt WS endpoint og modtager NS respons.
        /// </summary>
        /// <param name="companyIdentifier">Regnskabsident</param>
        /// <param name="immediateExecuting">Indikator for read after write direkte til ekstern database</param>
        /// <param name="NSRequest">Forespørgsel</param>
        /// <param name="settings">ServiceSettings - applikationskonfigurationsindstillinger</param>
        /// <param name="loggings">Fejllogning</param>
        /// <returns></returns>
        public String RouteRequestByCompanyIdentifier(String companyIdentifier, String immediateExecuting, String NSRequest, ServiceConfig settings, ServiceLogging loggings)
        {
            String response = string.Empty;
            
            try
            {
                loggings.LogMessageStart("RouteRequestByCompanyIdentifier()");
                loggings.LogMessageTimeStamp("CompanyIdentifier=" + companyIdentifier);

                #region Find slutpoint for NS ud fra regnskabsident
                // Læs ekstern webservice location for regnskabsident i xml config fil
                loggings.LogMessage(String.Format("GetCompanyEndpointByCompanyIdentifier, DataList: {0}", settings.CompanyEndpointListConfigFileFullPath));
                CompanyEndpoint companyEndpoint = new CompanyEndpoint().GetCompanyEndpointByCompanyIdentifier(companyIdentifier, settings.CompanyEndpointListConfigFileFullPath);
                // An unknown company identifier stops here, before any proxy is created, and the
                // catch below turns it into an IntegrationException.
                if (companyEndpoint == null)
                    throw new ApplicationException(string.Format("Ingen registrering af en intern webservice for RegnskabsIdent '{0}'.", companyIdentifier));
                #endregion

                #region Kald NS ekstern webservice
                loggings.LogMessage("CompanyEndpointAddress=" + companyEndpoint.companyEndpointAddress);
                loggings.LogMessageTimeStamp("Kald InternalIntegrationService, ImmediateExecuting=" + immediateExecuting);
                NSInternalServiceClient nsInternalServiceClient = new NSInternalServiceClient();
                // The address comes from the company endpoint list, so each company identifier can
                // be routed to its own internal service.
                response = nsInternalServiceClient.GetNSISresponse(companyIdentifier, immediateExecuting, NSRequest, companyEndpoint.companyEndpointAddress);

                loggings.LogMessageTimeStamp("Efter kald af InternalIntegrationService");
                #endregion
            }
            catch (Exception ex)
            {
                loggings.LogMessageError(ex.Message);
                // Every failure reaches the caller as IntegrationException carrying only the
                // message text, so the original exception type is not passed on.
                throw new IntegrationException(ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so each LogMessageStart is always paired with
                // LogMessageEnd.
                loggings.LogMessageEnd();
            }
            // Every failure path throws, so this returns exactly what GetNSISresponse gave back.
            return response;
        }
        #endregion
    }
}
