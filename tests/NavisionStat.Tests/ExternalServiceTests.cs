/*
 * Drives InvokeNavisionStatIntegration on the external service as a caller would, by posting a
 * hand-built SOAP envelope to port 8090 with or without HTTP Basic credentials. When a call
 * succeeds, the external service forwards it to the internal service and the NAV program, and each
 * test checks the answer's Batch attributes or the fault's text. The class shares one Services
 * fixture with the other classes in the "Services" collection. A test that kills a program must
 * start it again and put it back into the fixture, because later tests use the same fixture field.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace NavisionStat.Tests
{
    /// <summary>InvokeNavisionStatIntegration on the external service, routed to the internal service.</summary>
    [Collection("Services")]
    public class ExternalServiceTests
    {
        private static readonly XNamespace Contract = "http://contracts.example/NavisionStatIntegrationService/2009/05/25";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly Services services;

        public ExternalServiceTests(Services services)
        {
            this.services = services;
        }

        /// <summary>A SOAP call as a caller of the external service makes it, with or without HTTP Basic credentials; the answer or the fault's text.</summary>
        private static string Invoke(string companyIdentifier, string credentials)
        {
            // Two transactions with batch id "EXT-1" and immediateExecuting "ja"; the external
            // service passes the batch id through, so the asserts can find it in the answer and on
            // the NAV program's stdout.
            var envelope = new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                new XElement(Contract + "InvokeNavisionStatIntegration",
                    new XElement(Contract + "companyIdentifier", companyIdentifier),
                    new XElement(Contract + "immediateExecuting", "ja"),
                    new XElement(Contract + "NSRequest", Services.Request("EXT-1", 2)))));
            using (var client = new WebClient())
            {
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                // The dispatcher picks the operation by this quoted action: contract namespace,
                // then service interface, then operation name.
                client.Headers["SOAPAction"] = "\"" + Contract.NamespaceName + "/INavisionStatIntegrationService/InvokeNavisionStatIntegration\"";
                if (credentials != null)
                {
                    // For @"GIS\bruger:kode", WindowsAuthenticationStandIn decodes the header and
                    // keeps only the text before the first ':', so the call runs as identity
                    // GIS\bruger.
                    client.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                }
                string response;
                try
                {
                    response = client.UploadString("http://127.0.0.1:8090/NavisionStatIntegrationService.svc", envelope.ToString());
                }
                catch (WebException e)
                {
                    // A SOAP fault comes back with an HTTP error status, which WebClient throws as
                    // WebException; the fault envelope is read from the error response's body
                    // instead.
                    response = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                }
                var answer = XDocument.Parse(response).Root.Element(Soap + "Body").Elements().First();
                // The first Body child is either the operation's response wrapper or the soap
                // Fault, whose faultstring element has no namespace; the result text wins, else
                // the fault text.
                return (string)answer.Element(Contract + "InvokeNavisionStatIntegrationResult") ?? (string)answer.Element("faultstring");
            }
        }

        [Fact]
        public void AuthenticatedCallForARegisteredCompanyReturnsTheInternalServicesAnswer()
        {
            // Taking the line count before the call makes Line(line) wait for the first line this
            // call prints, skipping lines from earlier tests.
            int line = services.Nav.Output.Length;

            var batch = Services.Batch(Invoke("1001", @"GIS\bruger:kode"));

            Assert.Equal("OK", (string)batch.Attribute("Status"));
            Assert.Equal("EXT-1", (string)batch.Attribute("SenderSystemBatchID"));
            // NAV prints the SOAP operation's local name, the URL path it was called on, and the
            // batch id.
            Assert.Equal("InvokeNavisionStatWithXml /NAV1/WS/GISWSInterface EXT-1", services.Nav.Line(line));
        }

        [Fact]
        public void UnregisteredCompanyGetsFault()
        {
            Assert.Equal("Ingen registrering af en intern webservice for RegnskabsIdent '7777'.", Invoke("7777", @"GIS\bruger:kode"));
        }

        [Fact]
        public void CallWithoutCredentialsGetsFault()
        {
            // Without an Authorization header the behavior sets ServiceSecurityContext.Current to
            // null, and the service's fault ends with this text.
            Assert.EndsWith("Fejl='ServiceSecurityContext er ikke defineret.'", Invoke("1001", null));
        }

        [Fact]
        public void SettingsThatCannotBeReadGiveFaultNamingThem()
        {
            // Runs the service class in a copied bin folder where ServiceConfig finds no settings,
            // and gets back "type: message" of the thrown exception.
            var answer = OutsideBin.Call("NavisionStatIntegrationService", "NavisionStatIntegrationService",
                "NavisionStatIntegrationService.NavisionStatIntegrationServiceImpl", "InvokeNavisionStatIntegration", "1001", "ja", Services.Request("EXT-2", 1));

            Assert.StartsWith("FaultException: WS='' Fejl='ServiceConfig: ", answer);
        }

        [Fact]
        public void UnreachableInternalServiceGivesClientError()
        {
            // Kills the internal service while the external one keeps running, so the external
            // service's forwarding call fails.
            services.Internal.Dispose();
            try
            {
                Assert.StartsWith("Client error: ", Invoke("1001", @"GIS\bruger:kode"));
            }
            finally
            {
                // Restarted and put back into the shared fixture so later tests in the collection
                // reach a running internal service.
                services.Internal = services.StartInternal();
            }
        }
    }
}
