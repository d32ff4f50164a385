using System;
using System.ServiceModel;
using System.Threading;

namespace NSInternalIntegrationService
{
	/// <summary>
	/// Selvhost af NSInternalIntegrationService (på Windows hostes servicen af IIS).
	/// Startes med applikationsmappen (web.config, ServiceLists.config, xml/schemas, Log) som arbejdsmappe.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			ServiceHost host = new ServiceHost(typeof(NSInternalIntegrationServiceImpl));
			host.Open();
			foreach (var endpoint in host.Description.Endpoints)
			{
				Console.WriteLine("NSInternalIntegrationService lytter på {0}", endpoint.Address);
			}
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
