/*
 * Routes one integration request for a company to Navision Stat and returns the reply.
 * InvokeNSIntegration first looks for a web service route for the company. Only if none exists
 * does it look for an MSMQ queue pair of the online or batch type chosen by immediateExecuting.
 * When several routes exist, a process-wide load balance list remembers the last queue number per
 * company (and per type for MSMQ) so that successive calls rotate. The request is saved through
 * MessageInventoryHandler when needed, sent through NAVService or MSMQ, and the reply is returned;
 * a generated error document is returned when the reply can't be obtained. LogIdentity records the
 * identities the call runs under.
 */
using System;

using NSIntegrationServiceCommon.DataAccess;
using NSIntegrationServiceCommon.ServiceCode;
using NSIntegrationServiceCommon.Common;
using NSIntegrationServiceCommon.Common.Utilities;
using System.ServiceModel;
using System.Security.Principal;
using System.ServiceModel.Security.Tokens;
using System.ServiceModel.Security;
using Impersonation;
using System.Xml.Linq;
using System.Linq;
using System.Security.Cryptography;

namespace NSIntegrationServiceCommon.ServiceCode
{
    public class NSIntegration
    {
        /// <summary>
        /// Static, so the last queue numbers chosen survive across instances and calls within the
        /// same process.
        /// </summary>
        private static LoadBalanceList loadList = new LoadBalanceList();

        public String InvokeNSIntegration(String companyIdentifier, String immediateExecuting, String NSRequest, ServiceConfig settings, ServiceLogging loggings)
        {
            String NSResponse = String.Empty;
            string queueTypeData = String.Empty;
            CompanyQueue companyQueue = null;
            bool hasServiceUrlSetup = false;

            try
            {
                loggings.LogMessageStart("InvokeNSIntegration()");

                // A true immediateExecuting string selects the online type and anything else
                // selects batch. On the web service path the same flag later becomes async = not
                // immediate.
                if (ConvertToBool.IsStringTrue(immediateExecuting))
                {
                    queueTypeData = ConfigConstants.QueueTypeOnline;
                }
                else
                {
                    queueTypeData = ConfigConstants.QueueTypeBatch;
                }

                // Check for service Url setup
                loggings.LogMessage("Check NAV Service routing setup");
                loggings.LogMessage("CompanyIdentifier=" + companyIdentifier);
                loggings.LogMessage("ImmediateExecuting=" + immediateExecuting);
                loggings.LogMessage(string.Format("GetCompanyWebServiceByCompanyIdentifier, DataList: {0}", settings.CompanyQueueListConfigFileFullPath));

                // The web service lookup uses only the company identifier, not the queue type.
                CompanyQueueList companyQueueServiceList = new CompanyQueueList().GetCompanyWebServiceByCompanyIdentifier(companyIdentifier, settings.CompanyQueueListConfigFileFullPath, loggings);
                if (companyQueueServiceList != null && companyQueueServiceList.Count >= 1)
                {
                    hasServiceUrlSetup = true;
                    loggings.LogMessageList("QueueList:", companyQueueServiceList.GetQueuesInList(loggings.IndentString));
                    loggings.LogMessageList("Gl. BalanceList:", loadList.GetLoadBalanceListWeb(loggings.IndentString));
                    // A single route needs no balancing, but its number is still persisted below.
                    if (companyQueueServiceList.Count == 1)
                    {
                        companyQueue = companyQueueServiceList.First();
                    }
                    else
                    {
                        // Balancing state for the web service path is keyed by company only, kept
                        // apart from the company-and-type keys used on the MSMQ path.
                        int lastQueueNumber = loadList.GetQueueNumberByCompanyIdentifier(companyIdentifier);

                        loggings.LogMessage(string.Format("Multi: lastQueueNumber={0} for companyIdentifier={1}", lastQueueNumber.ToString(), companyIdentifier, queueTypeData));
                        // The last number used is handed to the list to choose this call's queue.
                        // That choice is persisted below so the next call for the company starts
                        // from it.
                        companyQueue = companyQueueServiceList.GetNextQueueNumberInList(lastQueueNumber);
                    }
                    loggings.LogMessage(string.Format("Persist Balance: companyIdentifier={0} queueNumber={1}", companyQueue.companyIdentifier, companyQueue.queueNumber.ToString()));
                    loadList.PersistQueueNumberForCompanyIdentifier(companyQueue.companyIdentifier, companyQueue.queueNumber);
                    loggings.LogMessageList("Ny BalanceList:", loadList.GetLoadBalanceListWeb(loggings.IndentString));
                }

                // MSMQ routing is consulted only when no web service route exists. Unlike the
                // lookup above, a missing MSMQ route is an error here.
                if (!hasServiceUrlSetup)
                {
                    // Check traditional MSMQ setup
                    loggings.LogMessage("No NAV service routing setup - check traditional MSMQ routing setup");
                    loggings.LogMessage("CompanyIdentifier=" + companyIdentifier);
                    loggings.LogMessage("ImmediateExecuting=" + immediateExecuting + " SelectForQueueType=" + queueTypeData);
                    loggings.LogMessage(string.Format("GetCompanyMSMQByCompanyIdentifier, DataList: {0}", settings.CompanyQueueListConfigFileFullPath));

                    companyQueueServiceList = new CompanyQueueList().GetCompanyMSMQByCompanyIdentifier(companyIdentifier, queueTypeData, settings.CompanyQueueListConfigFileFullPath);
                    // If the company has no queue of the selected type, an ApplicationException is
                    // thrown, which the outer catch turns into an IntegrationException.
                    if (companyQueueServiceList == null || companyQueueServiceList.Count <= 0)
                    { throw new System.ApplicationException(string.Format("Ingen MessageQueue for RegnskabsIdent '{0}' og QueueType '{1}'.", companyIdentifier, queueTypeData)); }

                    loggings.LogMessageList("QueueList:", companyQueueServiceList.GetQueuesInList(loggings.IndentString));
                    loggings.LogMessageList("Gl. BalanceList:", loadList.GetLoadBalanceList(loggings.IndentString));

                    if (companyQueueServiceList.Count == 1)
                    {
                        companyQueue = companyQueueServiceList.First();
                    }
                    else
                    {
                        int lastQueueNumber = loadList.GetQueueNumberByCompanyIdentifierAndType(companyIdentifier, queueTypeData);
                        loggings.LogMessage(string.Format("Multi: lastQueueNumber={0} for companyIdentifier={1} selectForQueueType={2}", lastQueueNumber.ToString(), companyIdentifier, queueTypeData));
                        companyQueue = companyQueueServiceList.GetNextQueueNumberInList(lastQueueNumber);
                    }
                    loggings.LogMessage(string.Format("Persist Balance: companyIdentifier={0} queueType={1} queueNumber={2}", companyQueue.companyIdentifier, companyQueue.queueType, companyQueue.queueNumber.ToString()));
                    loadList.PersistQueueNumberForCompanyIdentifierAndType(companyQueue.companyIdentifier, companyQueue.queueType, companyQueue.queueNumber);
                    loggings.LogMessageList("Ny BalanceList:", loadList.GetLoadBalanceList(loggings.IndentString));
                }

                // The raw inbound XML is written before sending, so it is kept even when sending
                // fails.
                if (settings.DatastreamLogging)
                {
                    new WriteLogging().WriteDataToFile("Inbound", "xml", NSRequest, settings.LogFilesFolderFullPath);
                }

                string requestString = string.Empty;
                // companyQueue is set by now, because both routing branches either assign it or
                // throw. The MSMQ path always sends the string returned by SaveMessage. The web
                // service path does so only when the route is set to send a file path.
                if (companyQueue.sendRequestAsFilePath || !hasServiceUrlSetup)
                {    
                    try
                    {
                        requestString = MessageInventoryHandler.SaveMessage(NSRequest, settings);
                    }
                    catch (Exception e)
                    {
                        // Returned as the response text rather than thrown, so the caller gets a
                        // plain string; the finally block still closes the log section.
                        return "NSIntegration.SaveMessage() failed: " + e.Message;
                    }
                }

                if (hasServiceUrlSetup)
                {
                    // The NAV credential flag and values come from the chosen route and decide
                    // between web.config impersonation and Basic NAV credentials inside
                    // NAVService.
                    NAVService navService = new NAVService(settings, loggings, companyQueue.navUserPassword, companyQueue.navUserPasswordUser, companyQueue.navUserPasswordKey);

                    loggings.LogMessageTimeStamp(string.Format("InitService Url={0}, immediateExecuting={1}, QueueNumber={2}", companyQueue.serviceUrl, immediateExecuting, companyQueue.queueNumber));
                     
                    try
                    {
                        if (companyQueue.sendRequestAsFilePath)
                        {
                            loggings.LogMessageTimeStamp("Send request as file path via NAV service, timeout = " + settings.MSMQTimeOut.ToString() + " mSec");
                            // The service's answer is passed to LoadMessage, and LoadMessage's
                            // result becomes the response returned to the caller.
                            NSResponse = MessageInventoryHandler.LoadMessage(navService.InvokeNavisionStat(companyQueue.serviceUrl, requestString, !ConvertToBool.IsStringTrue(immediateExecuting), true), settings);
                        }
                        else
                        {
                            loggings.LogMessageTimeStamp("Send request as XML via NAV service, timeout = " + settings.MSMQTimeOut.ToString() + " mSec");
                            NSResponse = navService.InvokeNavisionStat(companyQueue.serviceUrl, NSRequest, !ConvertToBool.IsStringTrue(immediateExecuting), false);
                        }
                        loggings.LogMessageTimeStamp("Response modtaget fra Navision Stat");
                    }
                    catch (System.Exception e)
                    {
                        // Any failure of the service call is answered with a Batch document that
                        // has Status Fejl and the full exception text. It is returned without an
                        // XML declaration, because XDocument.ToString omits it, and the outbound
                        // log below is skipped.
                        loggings.LogMessageTimeStamp("Response kunne ikke modtages fra Navision Stat - danner std exception response: ");
                        loggings.LogMessage(e.Message);

                        XNamespace xmlns = "http://www.agency.example/NavisionStat/NavisionStatIntegration/2009/05/01";

                        return new XDocument(
                        new XDeclaration(ConfigConstants.XDeclarationVersion, ConfigConstants.XDeclarationEncoding, ConfigConstants.XDeclarationStandalone),
                               new XElement(xmlns + "NavisionStatIntegrationOutbound",
                                new XElement(xmlns + "Batch",
                                new XAttribute("SenderSystem", ""),
                                new XAttribute("SenderSystemBatchID", ""),
                                new XAttribute("Status", "Fejl"),
                                new XAttribute("OriginalDateTime", ""),
                                new XAttribute("StatusDateTime", ""),
                                new XAttribute("NoOfTransactions", "0"),
                                new XAttribute("NoOfProcessedTransactions", "0"),
                                new XAttribute("NoOfFailedTransactions", "0"),
                                new XAttribute("ErrorMessage", e.ToString())
                                ))).ToString();
                    }
                    if (settings.DatastreamLogging)
                    {
                        new WriteLogging().WriteDataToFile("Outbound", "xml", NSResponse, settings.LogFilesFolderFullPath);
                    }
                }
                else
                {
                    // A new MSMQ object is created for each call, and its finalizer releases its
                    // queues.
                    MSMQ msmq = new MSMQ(settings);
                    loggings.LogMessageTimeStamp(string.Format("InitQueues Request={0}, Response={1} Type={2} QueueNumber={3}", companyQueue.requestQueue, companyQueue.responseQueue, companyQueue.queueType, companyQueue.queueNumber));
                    if (!msmq.InitQueues(companyQueue.requestQueue, companyQueue.responseQueue))
                    { throw new System.ApplicationException("InitQueues: " + msmq.InitQueuesErrorMsg); }

                    loggings.LogMessageTimeStamp("Send request til NAS");
                    // The returned message Id is the correlation id the reply must carry; null
                    // means Send failed.
                    String correlationId = msmq.Send(requestString);
                    if (correlationId != null)
                    {
                        loggings.LogMessageTimeStamp("Vent på response fra NAS, timeout = " + settings.MSMQTimeOut.ToString() + " mSec");
                        // Receive throws on timeout. That reaches the outer catch and becomes an
                        // IntegrationException, not an error document.
                        String nav = msmq.Receive(correlationId);

                        try
                        {
                            // On this path, only a failure inside LoadMessage produces the Fejl
                            // error document.
                            NSResponse = MessageInventoryHandler.LoadMessage(nav, settings);
                        }
                        catch (System.Exception e)
                        {
                            XNamespace xmlns = "http://www.agency.example/NavisionStat/NavisionStatIntegration/2009/05/01";

                            return new XDocument(
                                new XDeclaration(ConfigConstants.XDeclarationVersion, ConfigConstants.XDeclarationEncoding, ConfigConstants.XDeclarationStandalone),
                                new XElement(xmlns + "NavisionStatIntegrationOutbound",
                                    new XElement(xmlns + "Batch",
                                    new XAttribute("SenderSystem", ""),
                                    new XAttribute("SenderSystemBatchID", ""),
                                    new XAttribute("Status", "Fejl"),
                                    new XAttribute("OriginalDateTime", ""),
                                    new XAttribute("StatusDateTime", ""),
                                    new XAttribute("NoOfTransactions", "0"),
                                    new XAttribute("NoOfProcessedTransactions", "0"),
                                    new XAttribute("NoOfFailedTransactions", "0"),
                                    new XAttribute("ErrorMessage", e.ToString())
                                    ))).ToString();
                        } // End catch

                        loggings.LogMessageTimeStamp("Response modtaget fra NAS");
                        if (settings.DatastreamLogging)
                        {
                            new WriteLogging().WriteDataToFile("Outbound", "xml", NSResponse, settings.LogFilesFolderFullPath);
                        }
                    }
                    else
                    {
                        throw new System.ApplicationException("Fejl ved afsendelse af datastrøm til NavisionStat.");
                    }
                } // End else branch 
            }
            catch (IntegrationException e)
            {
                // An IntegrationException passes through without being wrapped again. Every other
                // exception is logged and rewrapped with its message only.
                throw e;
            }
            catch (Exception e)
            {
                loggings.LogMessageError(e.Message);
                throw new IntegrationException(e.Message);
            }
            finally
            {
                // Runs on every exit, including the early returns above, so each LogMessageStart
                // is paired with an end.
                loggings.LogMessageEnd();
            }
            return NSResponse;
        }

        public void LogIdentity(ServiceLogging loggings)
        {
            String currUser = "";
            String primaryUser = "";
            String winUser = "";

            // Each identity read has its own try. When there is no WCF security context or Windows
            // identity, that value stays empty and the log line is still written.
            try { currUser = WindowsIdentity.GetCurrent().Name; } catch (Exception) { }
            try { primaryUser = ServiceSecurityContext.Current.PrimaryIdentity.Name; } catch (Exception) { }
            try { winUser = ServiceSecurityContext.Current.WindowsIdentity.Name; } catch (Exception) { }

            loggings.LogMessage(string.Format("WCF Primary identity = {0}, WCF Windows identity = {1}, Current Windows identity = {2}", primaryUser, winUser, currUser));
        }
    }
}
