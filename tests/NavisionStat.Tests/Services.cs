/*
 * Collection fixture that starts the built programs with mono from their folders under the
 * solution root, waiting for each to print its "lytter" line, and kills them all on Dispose. Every
 * test class in the "Services" collection shares one instance. Tests that stop a program replace
 * it through the public fields and the Start methods. Static helpers build inbound requests, pick
 * the Batch out of an outbound answer, and call the internal service over WCF. OutsideBin runs one
 * service operation in a fresh AppDomain over a copy of a bin folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using NSInternalIntegrationService;
using Xunit;

namespace NavisionStat.Tests
{
    /// <summary>
    /// Starter de byggede programmer med mono fra deres applikationsmappe, som README'en gør,
    /// så de leverede konfigurationer og data er dem der testes.
    /// </summary>
    public sealed class Services : IDisposable
    {
        /// <summary>
        /// The external service listens on 8090 and the NAV program on https port 8092.
        /// </summary>
        public const string InternalAddress = "http://127.0.0.1:8091/NSInternalIntegrationService.svc";
        public static readonly XNamespace Ns = "http://www.agency.example/NavisionStat/NavisionStatIntegration/2009/05/01";
        /// <summary>
        /// Repository folder containing NavisionStat.sln; program folders and OutsideBin's bin
        /// copies are found below it.
        /// </summary>
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        public const string MessageTempFiles = "/tmp/NSIntegration/MessageTempFiles";    // som i web.config
        /// <summary>
        /// Public and writable so a test that kills a program can put a restarted one back.
        /// </summary>
        public RunningProgram Internal;
        public RunningProgram Nav;
        public RunningProgram Nas;
        public RunningProgram External;

        public Services()
        {
            Nav = StartNav("navkey");
            // The internal service creates the queues named in ServiceLists.config before it
            // prints "lytter", so it starts before the NAS program, which begins receiving on
            // those queues at once.
            Internal = StartInternal();
            // These three queue names are the ones company 2001's tests expect NAS to print.
            Nas = new RunningProgram("stubs/NavStandIn", "bin/NavStandIn.exe",
                @"nas '.\private$\' ns2001onlinerequest1 ns2001onlinerequest2 ns2001batchrequest");
            External = new RunningProgram("NavisionStatIntegrationService", "bin/NavisionStatIntegrationService.exe", "");
        }

        public RunningProgram StartNav(string navUserKey)
        {
            // NAV answers only calls carrying Basic credentials navuser and the given key.
            return new RunningProgram("stubs/NavStandIn", "bin/NavStandIn.exe", "nav https://127.0.0.1:8092/ navuser " + navUserKey);
        }

        public RunningProgram StartInternal()
        {
            return new RunningProgram("NSInternalIntegrationService", "bin/NSInternalIntegrationService.exe", "");
        }

        /// <summary>
        /// Request("NAV-1", 2) gives a Batch with SenderSystem "GIS", SenderSystemBatchID "NAV-1"
        /// and two Transaction elements with Amount 0 and 1; zero transactions gives an empty
        /// Batch.
        /// </summary>
        public static string Request(string batchId, int transactions)
        {
            var batch = new XElement(Ns + "Batch", new XAttribute("SenderSystem", "GIS"), new XAttribute("SenderSystemBatchID", batchId));
            for (int i = 0; i < transactions; i++)
            {
                batch.Add(new XElement(Ns + "Transaction", new XElement(Ns + "Amount", i)));
            }
            return new XElement(Ns + "NavisionStatIntegrationInbound", batch).ToString();
        }

        public static XElement Batch(string answer)
        {
            return XDocument.Parse(answer).Root.Element(Ns + "Batch");
        }

        public static T CallInternal<T>(Func<INSInternalIntegrationService, T> call)
        {
            // Raised quotas keep larger answers from being rejected by BasicHttpBinding's default
            // size limits.
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            var factory = new ChannelFactory<INSInternalIntegrationService>(binding, InternalAddress);
            try
            {
                return call(factory.CreateChannel());
            }
            finally
            {
                // Abort tears the factory and its channel down without a graceful close, also when
                // the call threw.
                factory.Abort();
            }
        }

        public void Dispose()
        {
            Internal.Dispose();
            Nav.Dispose();
            Nas.Dispose();
            External.Dispose();
        }

        private static string FindRoot(string dir)
        {
            while (!File.Exists(Path.Combine(dir, "NavisionStat.sln")))
            {
                // BaseDirectory ends with a separator; GetDirectoryName("/a/b/") gives "/a/b", so
                // without the trim the first step would not move up.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }
    }

    /// <summary>Et program startet med mono; dets linjer på stdout samles.</summary>
    public sealed class RunningProgram : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public RunningProgram(string folder, string exe, string arguments)
        {
            // The working directory is the program's folder, so relative paths such as bin/... and
            // the config files resolve there.
            var info = new ProcessStartInfo("mono", exe + " " + arguments)
            {
                WorkingDirectory = Path.Combine(Services.Root, folder),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            process = Process.Start(info);
            var started = new ManualResetEventSlim();
            // Registered before BeginOutputReadLine, so no line is read before the handler is in
            // place.
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null || e.Data.StartsWith("Insert: ")) return;    // Monos RabbitMQ-provider skriver "Insert: ..." på stdout
                lock (lines) lines.Add(e.Data);
                // Each program prints a line with "lytter" once it listens, which ends the
                // constructor's wait.
                if (e.Data.Contains("lytter")) started.Set();
            };
            process.BeginOutputReadLine();
            // A program that doesn't get ready within 60 seconds fails the fixture.
            Assert.True(started.Wait(TimeSpan.FromSeconds(60)), exe + " startede ikke");
        }

        public int Pid
        {
            get { return process.Id; }
        }

        public string[] Output
        {
            // The handler adds lines on another thread, so readers get a copy taken under the same
            // lock.
            get { lock (lines) return lines.ToArray(); }
        }

        /// <summary>The line number <paramref name="index"/> on stdout, once it has come.</summary>
        public string Line(int index)
        {
            // Polls every 50 ms for up to 5 seconds; asking for index 3 while 3 lines exist waits
            // for the fourth.
            for (int waited = 0; Output.Length <= index && waited < 5000; waited += 50)
            {
                Thread.Sleep(50);
            }
            // Null when the line never came, so an assert fails instead of the test hanging.
            return Output.Length > index ? Output[index] : null;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
            // Waits for the exit even after Kill, so a program started next, as the tests do for
            // NAV and the internal service, doesn't meet the old one still running.
            process.WaitForExit();
        }
    }

    /// <summary>A service's operation called in a copy of its bin folder, outside any bin folder, where ServiceConfig finds no application folder.</summary>
    public static class OutsideBin
    {
        /// <summary>The operation's answer, or its exception's type and message.</summary>
        public static string Call(string folder, string assembly, string type, string operation, params string[] arguments)
        {
            var copy = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // The test assembly is copied too, so the new domain can load OutsideBin for the
            // callback.
            foreach (var file in Directory.GetFiles(Path.Combine(Services.Root, folder, "bin")).Concat(new[] { typeof(OutsideBin).Assembly.Location }))
            {
                File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
            }
            // ApplicationBase makes the domain load the service's assemblies and settings from the
            // copy, not from the original bin.
            var domain = AppDomain.CreateDomain("OutsideBin", null, new AppDomainSetup { ApplicationBase = copy });
            try
            {
                // DoCallBack takes a method without arguments, so assembly, type, operation and
                // arguments travel as domain data in that order.
                domain.SetData("call", new[] { assembly, type, operation }.Concat(arguments).ToArray());
                domain.DoCallBack(CallInCurrentDomain);
                return (string)domain.GetData("answer");
            }
            finally
            {
                // The domain is unloaded before its folder is deleted, so its assemblies are
                // released first.
                AppDomain.Unload(domain);
                Directory.Delete(copy, true);
            }
        }

        private static void CallInCurrentDomain()
        {
            var call = (string[])AppDomain.CurrentDomain.GetData("call");
            // GetType with throwOnError true fails right away on a wrong type name, not later with
            // a null.
            var service = Activator.CreateInstance(Assembly.Load(call[0]).GetType(call[1], true));
            string answer;
            try
            {
                answer = (string)service.GetType().GetMethod(call[2]).Invoke(service, call.Skip(3).ToArray<object>());
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps what the operation threw; the inner exception gives e.g.
                // "FaultException: WS='' Fejl='ServiceConfig: ...".
                answer = e.InnerException.GetType().Name + ": " + e.InnerException.Message;
            }
            AppDomain.CurrentDomain.SetData("answer", answer);
        }
    }

    /// <summary>
    /// xUnit creates one Services for all classes marked [Collection("Services")] and doesn't run
    /// those classes in parallel with each other.
    /// </summary>
    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<Services>
    {
    }
}
