// STAND-IN: Microsoft Dynamics NAV can't be had here. This small program stands in for NAV's SOAP web service
// (codeunit GISWSInterface) and for the NAV Application Server (NAS) that serves the MSMQ queues, so that the
// internal service's NAV and MSMQ routes can run. It is not part of the product.
using System;
using System.IO;
using System.Linq;
using System.Messaging;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace NavStandIn
{
    /// <summary>
    /// nav PREFIX [NAVUSER NAVUSERKEY]: answers InvokeNavisionStatWithXml and InvokeNavisionStatWithFilePath (SOAP 1.1)
    /// on the HTTP prefix; with a NAV user and key only calls carrying them as HTTP Basic credentials are answered.
    /// nas QUEUEPATH REQUESTQUEUE...: answers the request files whose paths arrive on the request queues.
    /// Each answer is computed from the request; one line per call on stdout.
    /// </summary>
    public static class Program
    {
        private static readonly XNamespace Ns = "http://www.agency.example/NavisionStat/NavisionStatIntegration/2009/05/01";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Gis = "urn:microsoft-dynamics-schemas/codeunit/GISWSInterface";

        public static void Main(string[] args)
        {
            if (args[0] == "nas")
            {
                ServeQueues(args[1], args.Skip(2).ToArray());
            }
            else
            {
                ServeWebService(args[1], args.Length > 3 ? args[2] : null, args.Length > 3 ? args[3] : null);
            }
        }

        private static void ServeQueues(string queuePath, string[] requestQueues)
        {
            foreach (var name in requestQueues)
            {
                var queue = new MessageQueue(queuePath + name);
                new Thread(() => ServeQueue(queue, name)).Start();
            }
            Console.WriteLine("NAS stand-in lytter på {0}", string.Join(", ", requestQueues));
        }

        /// <summary>Answers each request file path on the queue with the answer file's path on the message's ResponseQueue.</summary>
        private static void ServeQueue(MessageQueue queue, string name)
        {
            while (true)
            {
                var request = queue.Receive();
                try
                {
                    request.BodyStream.Position = 0;
                    string answerFilePath = AnswerFile(new StreamReader(request.BodyStream, Encoding.UTF8).ReadToEnd(), name);
                    var answer = new Message
                    {
                        BodyStream = new MemoryStream(Encoding.UTF8.GetBytes(answerFilePath)),
                        CorrelationId = request.Id,
                        Label = request.Label
                    };
                    request.ResponseQueue.Send(answer);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Fejl: {0}", e.Message);
                }
            }
        }

        private static void ServeWebService(string prefix, string navUser, string navUserKey)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("NAV stand-in lytter på {0}", prefix);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context, navUser, navUserKey);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Fejl: {0}", e.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static void Answer(HttpListenerContext context, string navUser, string navUserKey)
        {
            string credentials = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(navUser + ":" + navUserKey));
            if (navUser != null && context.Request.Headers["Authorization"] != credentials)
            {
                context.Request.InputStream.CopyTo(Stream.Null);
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"NAV\"");
                return;
            }

            var call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
            string via = call.Name.LocalName + " " + context.Request.Url.AbsolutePath;
            string result;
            if (call.Name == Gis + "InvokeNavisionStatWithXml")
            {
                result = Answer((string)call.Element(Gis + "p_XMLRequest"), via);
            }
            else if (call.Name == Gis + "InvokeNavisionStatWithFilePath")
            {
                result = AnswerFile((string)call.Element(Gis + "p_RequestFilePathKey"), via);
            }
            else
            {
                throw new InvalidOperationException("Ukendt kald " + call.Name);
            }

            var envelope = new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                new XElement(Gis + (call.Name.LocalName + "_Result"), new XElement(Gis + "return_value", result))));
            var body = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>Reads and deletes the request file, writes the answer to a new file beside it and returns its path.</summary>
        private static string AnswerFile(string requestFilePath, string via)
        {
            string request = File.ReadAllText(requestFilePath);
            File.Delete(requestFilePath);
            string answerFilePath = Path.Combine(Path.GetDirectoryName(requestFilePath), Guid.NewGuid() + ".xml");
            File.WriteAllText(answerFilePath, Answer(request, via));
            return answerFilePath;
        }

        /// <summary>The NavisionStatIntegrationOutbound answer to a NavisionStatIntegrationInbound request: every transaction processed.</summary>
        private static string Answer(string request, string via)
        {
            var batch = XDocument.Parse(request).Root.Element(Ns + "Batch");
            Console.WriteLine("{0} {1}", via, (string)batch.Attribute("SenderSystemBatchID"));
            var transactions = batch.Elements(Ns + "Transaction").Count().ToString();
            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                new XElement(Ns + "NavisionStatIntegrationOutbound",
                    new XElement(Ns + "Batch",
                        new XAttribute("SenderSystem", (string)batch.Attribute("SenderSystem")),
                        new XAttribute("SenderSystemBatchID", (string)batch.Attribute("SenderSystemBatchID")),
                        new XAttribute("Status", "OK"),
                        new XAttribute("NoOfTransactions", transactions),
                        new XAttribute("NoOfProcessedTransactions", transactions),
                        new XAttribute("NoOfFailedTransactions", "0")))).ToString();
        }
    }
}
