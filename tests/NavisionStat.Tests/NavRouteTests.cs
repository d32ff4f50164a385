/*
 * Tests the NAV route of the internal service for companies that have NAVService entries, calling
 * it through Services.CallInternal with immediateExecuting "ja". In these tests, 1001 is answered
 * through InvokeNavisionStatWithXml, 1002 through InvokeNavisionStatWithFilePath, and 1003 by two
 * NAV services in turn, while 1004's Windows logon fails. Each test reads the line the NAV program
 * prints per call: operation, URL path and batch id. The NAV program accepts only Basic
 * credentials navuser:navkey, so one test restarts it with another key and must restore it for
 * later tests.
 */
using System;
using System.IO;
using NSIntegrationServiceCommon.Common;
using NSIntegrationServiceCommon.DataAccess;
using Xunit;

namespace NavisionStat.Tests
{
    /// <summary>InvokeNavisionStat for companies with NAVService entries, answered by the NAV stand-in.</summary>
    [Collection("Services")]
    public class NavRouteTests
    {
        private readonly Services services;

        public NavRouteTests(Services services)
        {
            this.services = services;
        }

        private static string Invoke(string companyIdentifier, string request)
        {
            return Services.CallInternal(s => s.InvokeNavisionStat(companyIdentifier, "ja", request));
        }

        [Fact]
        public void XmlRouteAnswersWithNavsDocument()
        {
            int line = services.Nav.Output.Length;

            // NAV counts the request's Transaction elements, so three in gives
            // NoOfProcessedTransactions "3".
            var batch = Services.Batch(Invoke("1001", Services.Request("NAV-1", 3)));

            Assert.Equal("OK", (string)batch.Attribute("Status"));
            Assert.Equal("NAV-1", (string)batch.Attribute("SenderSystemBatchID"));
            Assert.Equal("3", (string)batch.Attribute("NoOfProcessedTransactions"));
            Assert.Equal("InvokeNavisionStatWithXml /NAV1/WS/GISWSInterface NAV-1", services.Nav.Line(line));
        }

        [Fact]
        public void FilePathRouteAnswersWithNavsDocumentAndLeavesNoFile()
        {
            int line = services.Nav.Output.Length;
            // On the file route the request travels as a file in MessageTempFiles and NAV writes
            // its answer file beside it; equality afterwards requires both to be gone.
            var filesBefore = Directory.GetFiles(Services.MessageTempFiles);

            var batch = Services.Batch(Invoke("1002", Services.Request("NAV-2", 2)));

            Assert.Equal("NAV-2", (string)batch.Attribute("SenderSystemBatchID"));
            Assert.Equal("2", (string)batch.Attribute("NoOfTransactions"));
            Assert.Equal("InvokeNavisionStatWithFilePath /NAV1/WS/GISWSInterface NAV-2", services.Nav.Line(line));
            Assert.Equal(filesBefore, Directory.GetFiles(Services.MessageTempFiles));
        }

        [Fact]
        public void TwoNavServicesOfACompanyAreCalledInTurn()
        {
            int line = services.Nav.Output.Length;

            // Three calls against two services: if calls alternate, the first and third go to the
            // same service.
            Invoke("1003", Services.Request("NAV-3", 1));
            Invoke("1003", Services.Request("NAV-4", 1));
            Invoke("1003", Services.Request("NAV-5", 1));

            var first = services.Nav.Line(line);
            var second = services.Nav.Line(line + 1);
            // Exactly one of the first two calls went to the /NAV1/ path.
            Assert.NotEqual(first.Contains("/NAV1/"), second.Contains("/NAV1/"));
            // The third call's line must equal the first's with only the batch id changed, e.g.
            // "... /NAV1/... NAV-3" becomes "... /NAV1/... NAV-5".
            Assert.Equal(first.Replace("NAV-3", "NAV-5"), services.Nav.Line(line + 2));
        }

        [Fact]
        public void InvalidRequestIsAnsweredWithValidationErrorAndNavIsNotCalled()
        {
            int line = services.Nav.Output.Length;
            // A batch with zero transactions is answered with Status "VALIDATION ERROR" by the
            // internal service itself.
            var invalid = Services.Request("NAV-6", 0);

            var batch = Services.Batch(Invoke("1001", invalid));
            Invoke("1001", Services.Request("NAV-7", 1));

            Assert.Equal("VALIDATION ERROR", (string)batch.Attribute("Status"));
            // NAV-7 being the first NAV line after the recorded count shows that NAV-6 never
            // reached NAV.
            Assert.EndsWith("NAV-7", services.Nav.Line(line));
        }

        [Fact]
        public void NavCredentialsAreNotSentOverPlainHttp()
        {
            // Built directly, outside the running service, with NAV user and key set.
            var nav = new NAVService(new ServiceConfig(), new ServiceLogging(), true, "navuser", "navkey") { Timeout = 5000 };

            Assert.Throws<ArgumentException>(() => nav.InvokeNavisionStat("http://127.0.0.1:8092/NAV1/WS/GISWSInterface", Services.Request("NAV-10", 1), false, false));
        }

        [Fact]
        public void WrongNavCredentialsAndWindowsImpersonationAreAnsweredWithFejl()
        {
            // Company 1004's route needs a Windows logon, which fails; the error comes back inside
            // a Batch with Status "Fejl" instead of as a fault.
            var impersonated = Services.Batch(Invoke("1004", Services.Request("NAV-8", 1)));
            Assert.Equal("Fejl", (string)impersonated.Attribute("Status"));
            Assert.Contains("UserCredentials.LogonUser", (string)impersonated.Attribute("ErrorMessage"));

            services.Nav.Dispose();
            // A key other than "navkey" makes NAV answer 401 to the internal service's
            // navuser:navkey credentials.
            services.Nav = services.StartNav("anden-noegle");
            try
            {
                var refused = Services.Batch(Invoke("1001", Services.Request("NAV-9", 1)));
                Assert.Equal("Fejl", (string)refused.Attribute("Status"));
                Assert.Contains("401", (string)refused.Attribute("ErrorMessage"));
            }
            finally
            {
                services.Nav.Dispose();
                // Restored with the key the internal service sends, so later tests get NAV
                // answers.
                services.Nav = services.StartNav("navkey");
            }
        }
    }
}
