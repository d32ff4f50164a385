using System;
using System.ServiceModel;
using System.Threading;

namespace NavisionStatIntegrationService
{
    /// <summary>
    /// Selvhost af NavisionStatIntegrationService (på Windows hostes servicen af IIS).
    /// Startes med applikationsmappen (web.config, ServiceLists.config, Log) som arbejdsmappe.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            ServiceHost host = new ServiceHost(typeof(NavisionStatIntegrationServiceImpl));
            // Endpoint behaviors must be added before Open; WCF applies the description when the
            // host opens.
            foreach (var endpoint in host.Description.Endpoints)
            {
                endpoint.Behaviors.Add(new WindowsAuthenticationStandIn());    // IIS' Windows-godkendelse, se stubs/
            }
            host.Open();
            foreach (var endpoint in host.Description.Endpoints)
            {
                Console.WriteLine("NavisionStatIntegrationService lytter på {0}", endpoint.Address);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
