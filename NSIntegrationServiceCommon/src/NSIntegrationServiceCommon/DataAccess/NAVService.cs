/*
 * Sends a request to a Navision Stat SOAP endpoint and returns the reply string. A caller builds
 * the object with the service config, the logger and the company's credential choice, then calls
 * InvokeNavisionStat. Without NAV user/password credentials, that method reads a Windows account
 * from the site's web.config, logs on as that account and runs the call under its identity with
 * Windows transport authentication. With NAV credentials, the call goes out directly using HTTP
 * Basic with the given user and key. CallNAVImpl builds the binding and client for either mode and
 * chooses the file-path operation or the inline-XML operation.
 */
using NSIntegrationServiceCommon.Common;
using Impersonation;
using NSIntegrationServiceCommon.GISWSInterface;
using NSIntegrationServiceCommon.DataAccess;
using System;
using System.ServiceModel;
using System.Security.Principal;
using System.Xml;
using System.Xml.Linq;
using System.Web;

namespace NSIntegrationServiceCommon.DataAccess
{
    public class NAVService
    {
        /// <summary>
        /// Never reassigned in this class, so the impersonation branch runs whenever NAV
        /// user/password credentials are off.
        /// </summary>
        private bool doImpersonation = true;
        private ServiceLogging logging = null;

        /// <summary>
        /// Milliseconds, copied from the MSMQ timeout setting and used for both the send timeout
        /// and the receive timeout of the binding.
        /// </summary>
        public int Timeout { get; set; }
        /// <summary>
        /// Holds either the NAV user given to the constructor or, on the impersonation path, the
        /// account that LoadImpersonationUser reads from web.config.
        /// </summary>
        public string ImpersonationUserName { get; private set; }
        public string ImpersonationUserPassword { get; private set; }

        public NAVService(ServiceConfig settings, ServiceLogging logging, bool useNavUserPasswordCredentials, string navUser, string navUserKey)
        {
            Timeout = settings.MSMQTimeOut;
            this.logging = logging;

            // Application may use NAV credentials from the company queue setup instead of impersonation
            if (useNavUserPasswordCredentials)
            {
                this.useNavUserPasswordCredentials = true;
                this.ImpersonationUserName = navUser;
                this.ImpersonationUserPassword = navUserKey;
            }
        }
        /// <summary>
        /// Declared after the constructor, but its initializer still runs before the constructor
        /// body, so the constructor's assignment of true takes effect.
        /// </summary>
        private bool useNavUserPasswordCredentials = false;

        public String InvokeNavisionStat(string navServiceUrl, string request, bool async, bool requestIsFilePath)
        {
            logging.LogMessage(string.Format("Calling Navision Stat with url {0} async={1}", navServiceUrl, async));
            if (doImpersonation && !useNavUserPasswordCredentials)
            {
                // Reloaded on every call. If loading fails, the properties keep their earlier
                // values (null when never set) and the logon proceeds with those values.
                LoadImpersonationUser();
                var userCredentials = new UserCredentials(ImpersonationUserName, ImpersonationUserPassword);
                // The token from the interactive logon scopes the delegate. CallNAVImpl is told to
                // use Windows credentials, so the outgoing call authenticates as this logged-on
                // account.
                return WindowsIdentity.RunImpersonated(
                  userCredentials.LogonUser(LogonType.Interactive, LogonProvider.Default),
                  () =>
                  {
                      logging.LogMessageTimeStamp("Entered impersonation context of: " + ImpersonationUserName);
                      return CallNAVImpl(navServiceUrl, request, async, requestIsFilePath, false);
                  });
            }
            else
            {
                // Here useNavUserPasswordCredentials is always true, because doImpersonation never
                // changes, so this path uses Basic credentials.
                return CallNAVImpl(navServiceUrl, request, async, requestIsFilePath, this.useNavUserPasswordCredentials);
            }
        }

        private string CallNAVImpl(string navServiceUrl, string request, bool async, bool requestIsFilePath, bool navUserPasswordCredential)
        {
            var binding = new BasicHttpBinding();
            // Raising the buffer size, reader quotas and message size to their maximums keeps
            // large NAV responses from failing on the default WCF limits.
            binding.MaxBufferSize = Int32.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.AllowCookies = true;

            // TimeSpan takes days, hours, minutes, seconds and milliseconds, so a Timeout of 30000
            // gives 30 seconds.
            binding.ReceiveTimeout = new TimeSpan(0, 0, 0, 0, Timeout);
            binding.SendTimeout = new TimeSpan(0, 0, 0, 0, Timeout);

            // TransportCredentialOnly authenticates at the HTTP level on an http URL. The Basic
            // branch replaces it with Transport, which expects an https URL.
            binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
            if (!navUserPasswordCredential) 
            {
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
            }
            else
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            }

            binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
            binding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;
            binding.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;

            using (var client = new GISWSInterface_PortClient(binding, new EndpointAddress(navServiceUrl)))
            {
                if (!navUserPasswordCredential)
                {
                    logging.LogMessage("Using Windows credentials for NAV request");
                    // Lets the service act as the caller, which on the impersonation path is the
                    // account read from web.config.
                    client.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
                }
                else
                {
                    logging.LogMessage("Using NavUserPassword credentials for NAV request");
                    // When this mode was chosen in the constructor, these properties hold the NAV
                    // user and key rather than a Windows account.
                    client.ClientCredentials.UserName.UserName = this.ImpersonationUserName;
                    client.ClientCredentials.UserName.Password = this.ImpersonationUserPassword;
                }
                logging.LogMessageTimeStamp("Client call timestamp");
                string resp = "";
                // Selects the service operation. The request holds either a path or the XML text,
                // and async is passed through unchanged.
                if (requestIsFilePath)
                {
                    resp = client.InvokeNavisionStatWithFilePath(request, async);
                }
                else
                {
                    resp = client.InvokeNavisionStatWithXml(request, async);
                }
                logging.LogMessageTimeStamp("Client response timestamp");
                return resp;
            }
        }

        private void LoadImpersonationUser()
        {
            try
            {
                // Reads the identity element under system.web in the hosting application's
                // web.config. A missing element or attribute throws a NullReferenceException,
                // which the catch below logs.
                var root = XElement.Load(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath + "web.config");
                var systemWeb = root.Element("system.web");
                var identity = systemWeb.Element("identity");

                ImpersonationUserName = identity.Attribute("userName").Value;
                ImpersonationUserPassword = identity.Attribute("password").Value;
            }
            catch (Exception e)
            {
                logging.LogMessageError("Unable to load impersonation user from web.config! -> " + e.Message);
            }
        }
    }
}
