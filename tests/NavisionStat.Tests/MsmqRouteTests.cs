/*
 * Tests the MSMQ route of the internal service: company 2001 has no NAVService entries, so a
 * request goes to one of the queues that the NAS program serves. Each test records the NAS stdout
 * line count and a snapshot of the temp-file folder before calling. It then checks the answer's
 * Batch, the line the NAS prints, which is the queue name and the batch id, and that no message
 * files are left.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Xunit;

namespace NavisionStat.Tests
{
    /// <summary>InvokeNavisionStat for companies without NAVService entries: MSMQ over RabbitMQ, answered by the NAS stand-in.</summary>
    [Collection("Services")]
    public class MsmqRouteTests
    {
        private readonly Services services;

        public MsmqRouteTests(Services services)
        {
            this.services = services;
        }

        private static string Invoke(string companyIdentifier, string immediateExecuting, string batchId)
        {
            return Services.CallInternal(s => s.InvokeNavisionStat(companyIdentifier, immediateExecuting, Services.Request(batchId, 2)));
        }

        [Fact]
        public void OnlineRequestIsAnsweredByNasAndItsFilesAreGone()
        {
            int line = services.Nas.Output.Length;
            // The request file and NAS's answer file beside it both land in this folder; equality
            // afterwards requires both to be gone.
            var filesBefore = Directory.GetFiles(Services.MessageTempFiles);

            var batch = Services.Batch(Invoke("2001", "ja", "MQ-1"));

            Assert.Equal("OK", (string)batch.Attribute("Status"));
            Assert.Equal("MQ-1", (string)batch.Attribute("SenderSystemBatchID"));
            Assert.Equal("2", (string)batch.Attribute("NoOfProcessedTransactions"));
            // Online requests may go to either online queue, so both queue names are accepted.
            Assert.Matches("^ns2001onlinerequest[12] MQ-1$", services.Nas.Line(line));
            Assert.Equal(filesBefore, Directory.GetFiles(Services.MessageTempFiles));
        }

        [Fact]
        public void BatchRequestGoesToTheBatchQueueAndTwoOnlineQueuesAreUsedInTurn()
        {
            int line = services.Nas.Output.Length;

            // "nej" must reach the batch queue, while "yes" and "j" count as online.
            Invoke("2001", "nej", "MQ-2");
            Invoke("2001", "yes", "MQ-3");
            Invoke("2001", "j", "MQ-4");

            Assert.Equal("ns2001batchrequest MQ-2", services.Nas.Line(line));
            // Stripping the batch ids leaves only the queue names, e.g. "ns2001onlinerequest1 "
            // against "ns2001onlinerequest2 "; they must differ, so consecutive online requests
            // alternate queues.
            Assert.NotEqual(services.Nas.Line(line + 1).Replace("MQ-3", ""), services.Nas.Line(line + 2).Replace("MQ-4", ""));
        }

        [Fact]
        public void CompanyWithNeitherNavServiceNorQueuesGetsFault()
        {
            var fault = Assert.ThrowsAny<FaultException>(() => Invoke("9999", "ja", "MQ-5"));

            Assert.Contains("Ingen MessageQueue for RegnskabsIdent '9999' og QueueType 'online'.", fault.Message);
        }

        [Fact]
        public void NoAnswerWithinMSMQTimeOutGivesFault()
        {
            int line = services.Nas.Output.Length;
            var filesBefore = Directory.GetFiles(Services.MessageTempFiles);
            // Suspends the NAS process so the request waits unanswered on its queue until the
            // internal service's MSMQ timeout gives up.
            Process.Start("kill", "-STOP " + services.Nas.Pid).WaitForExit();
            try
            {
                var fault = Assert.ThrowsAny<FaultException>(() => Invoke("2001", "ja", "MQ-6"));
                Assert.Contains("RegnskabsIdent='2001'", fault.Message);
            }
            finally
            {
                // Resumed in finally so later tests have a NAS that answers even when an assert
                // above failed.
                Process.Start("kill", "-CONT " + services.Nas.Pid).WaitForExit();
            }
            Assert.EndsWith("MQ-6", services.Nas.Line(line));    // the late answer is written before other tests go on
            // After resuming, NAS answers the stale request and writes an answer file that nobody
            // collects; files missing from the snapshot are deleted so later snapshots compare
            // equal.
            foreach (var lateAnswer in Directory.GetFiles(Services.MessageTempFiles).Except(filesBefore))
            {
                File.Delete(lateAnswer);
            }
        }
    }
}
