using System;
using System.Messaging;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using NSIntegrationServiceCommon.Common;

namespace NSInternalIntegrationService
{
	/// <summary>
	/// Selvhost af NSInternalIntegrationService (på Windows hostes servicen af IIS).
	/// Startes med applikationsmappen (web.config, ServiceLists.config, xml/schemas, Log) som arbejdsmappe.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Queues are created before the host opens, so every queue the configuration names exists
		/// before the first call arrives.
		/// </summary>
		public static void Main()
		{
			CreateMessageQueues(new ServiceConfig());
			ServiceHost host = new ServiceHost(typeof(NSInternalIntegrationServiceImpl));
			host.Open();
			foreach (var endpoint in host.Description.Endpoints)
			{
				Console.WriteLine("NSInternalIntegrationService lytter på {0}", endpoint.Address);
			}
			// Keeps the process alive for the open host, which is never closed.
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Opretter de køer som ServiceLists.config nævner og som ikke findes (på Windows gør en administrator det).
		/// </summary>
		private static void CreateMessageQueues(ServiceConfig settings)
		{
			// Each messageQueue element names a request queue and a response queue; both are
			// created under QueuePath if missing.
			foreach (var messageQueue in XElement.Load(settings.CompanyQueueListConfigFileFullPath).Descendants("messageQueue"))
			{
				foreach (var queueName in new[] { (string)messageQueue.Attribute("requestQueue"), (string)messageQueue.Attribute("responseQueue") })
				{
					if (!MessageQueue.Exists(settings.QueuePath + queueName))
					{
						MessageQueue.Create(settings.QueuePath + queueName);
					}
				}
			}
		}
	}
}
