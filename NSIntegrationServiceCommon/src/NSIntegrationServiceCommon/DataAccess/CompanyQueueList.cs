/*
 * Reads a company's queues or web service entries from the queue list XML into this list, then
 * picks from them for load balancing. The two lookups append entries to the list itself and return
 * it. GetNextQueueNumberInList takes the last used number and returns the queue that follows,
 * wrapping to the lowest one. It also treats ConfigConstants.QueueMinimumQueueNumber, the value
 * LoadBalanceList returns when nothing is stored, as start at the lowest queue. GetQueuesInList
 * dumps the entries as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using NSIntegrationServiceCommon.Common;

namespace NSIntegrationServiceCommon.DataAccess
{
    public class CompanyQueueList : List<CompanyQueue>
    {
        public CompanyQueueList()
        {
        }

        // Get all company queues by queue type - MSMQ version
        public CompanyQueueList GetCompanyMSMQByCompanyIdentifier(string companyIdentifier, string selectForQueueType, string companyListConfigFileFullPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(companyIdentifier))
                {
                    // Each messageQueue under each matching messageQueueType becomes one entry, so
                    // one company and type can give several numbered queues.
                    List<CompanyQueue> returnCompanyQueue =
                            (
                            from sc in XElement.Load(companyListConfigFileFullPath).Elements("companyQueues").Elements("companyQueue")
                            from qtype in sc.Elements("messageQueueTypes").Elements("messageQueueType")
                            from qu in qtype.Elements("messageQueues").Elements("messageQueue")
                            where (string)sc.Element("companyIdentifier") == companyIdentifier &&
                                    ((string)qtype.Element("queueType")).ToLower() == selectForQueueType
                            select new CompanyQueue
                            {
                                companyIdentifier = (string)sc.Element("companyIdentifier"),
                                queueType = (string)qtype.Element("queueType"),
                                queueNumber = (int)qu.Attribute("queueNumber"),
                                requestQueue = (string)qu.Attribute("requestQueue"),
                                responseQueue = (string)qu.Attribute("responseQueue")
                            })
                            .ToList();
                    if (returnCompanyQueue.Count >= 1)
                    {
                        // Entries are appended to whatever the list already holds, so calling
                        // again on the same instance adds them a second time.
                        foreach (CompanyQueue queue in returnCompanyQueue)
                        {
                            this.Add(queue);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure comes back as an ApplicationException whose message starts with
                // the method name.
                throw new System.ApplicationException(string.Format("GetCompanyMSMQByCompanyIdentifier(): {0}", e.Message));
            }
            return this;
        }

        // Get all company queues by queue type - Web Services version
        public CompanyQueueList GetCompanyWebServiceByCompanyIdentifier(string companyIdentifier, string companyListConfigFileFullPath, ServiceLogging loggings)
        {
            try
            {
                if (!string.IsNullOrEmpty(companyIdentifier))
                {
                    // Each NAVService element of the matching company becomes one entry, with url,
                    // navUser, navUserKey and sendRequestAsFilePath read as attributes; the queue
                    // type and the request and response queue fields stay unset.
                    XElement listFile = XElement.Load(companyListConfigFileFullPath);
                    List<CompanyQueue> returnCompanyQueue = null;

                    returnCompanyQueue =
                    (
                        from sc in listFile.Elements("companyQueues").Elements("companyQueue")
                        from service in sc.Elements("NAVService")
                        where (string)sc.Element("companyIdentifier") == companyIdentifier
                        select new CompanyQueue
                        {
                            companyIdentifier = (string)sc.Element("companyIdentifier"),
                            serviceUrl = (string)service.Attribute("url"),
                            sendRequestAsFilePathString = (string)service.Attribute("sendRequestAsFilePath"),
                            navUserPasswordUser = (string)service.Attribute("navUser"),
                            navUserPasswordKey = (string)service.Attribute("navUserKey"),
                            navUserPassword = true
                        }
                    ).ToList();

                    // Web service entries carry no queueNumber in the file, so they are numbered
                    // 1, 2, 3 in document order for the load balancing methods.
                    int lineNo = 1;
                    if (returnCompanyQueue.Count >= 1)
                    {
                        foreach (CompanyQueue queue in returnCompanyQueue)
                        {
                            queue.queueNumber = lineNo++;
                            if (string.IsNullOrEmpty(queue.navUserPasswordUser) || string.IsNullOrEmpty(queue.navUserPasswordKey))
                            {
                                queue.navUserPassword = false;
                            }
                            if (!string.IsNullOrEmpty(queue.sendRequestAsFilePathString))
                            {
                                // Only the text true, in any case, sets the flag; any other value
                                // or a missing attribute leaves it false.
                                if (queue.sendRequestAsFilePathString.ToUpper().Equals("TRUE"))
                                {
                                    queue.sendRequestAsFilePath = true;
                                }
                            }
                            this.Add(queue);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw new System.ApplicationException(string.Format("GetCompanyWebServiceByCompanyIdentifier(): {0}", e.Message));
            }
            return this;
        }

        // Get the Queue Number for use in Load Balancing next time
        public CompanyQueue GetNextQueueNumberInList(int currentQueueNumber)
        {
            bool foundNextQueueNumber = false;
            CompanyQueue returnCompanyQueue = null;
            // The sentinel means nothing has been used yet, so the search starts at the lowest
            // numbered queue.
            if (currentQueueNumber == ConfigConstants.QueueMinimumQueueNumber)
            {
                returnCompanyQueue = GetMinimumQueueNumberInList();
            }
            else
            {
                // Takes the first queue in list order whose number is above the current one. With
                // numbers 1, 2, 3 and current 2 it returns 3; with current 3 nothing is higher, so
                // it wraps to 1. An empty list yields null.
                foreach (CompanyQueue queue in this)
                {
                    if (queue.queueNumber > currentQueueNumber)
                    {
                        returnCompanyQueue = queue;
                        foundNextQueueNumber = true;
                        break;
                    }
                }
                if (!foundNextQueueNumber)
                {
                    returnCompanyQueue = GetMinimumQueueNumberInList();
                }
            }
            return returnCompanyQueue;
        }

        // Get list of all queues with same Company Identifier and Queue Type
        // but with a minimum Queue Number, this will the start position for the Load Balance.
        public CompanyQueue GetMinimumQueueNumberInList()
        {
            int minimumQueueNumber = ConfigConstants.QueueMinimumQueueNumber;
            CompanyQueue returnCompanyQueue = null;
            foreach (CompanyQueue queue in this)
            {
                // The sentinel start makes the first queue the initial pick, and after that only a
                // smaller number replaces it: 3, 1, 2 gives 1. An empty list returns null.
                if (queue.queueNumber < minimumQueueNumber || minimumQueueNumber == ConfigConstants.QueueMinimumQueueNumber)
                {
                    minimumQueueNumber = queue.queueNumber;
                    returnCompanyQueue = queue;
                }
            }
            return returnCompanyQueue;
        }

        public StringBuilder GetQueuesInList(string indent)
        {
            StringBuilder returnStatus = new StringBuilder();
            foreach (CompanyQueue queue in this)
            {
                // One line per queue, fields joined by " - " and prefixed by indent; unset fields
                // print as empty text.
                returnStatus.AppendLine
                (
                        indent +
                        queue.companyIdentifier + " - " + queue.queueType + " - " + queue.queueNumber.ToString() + " - " +
                        queue.requestQueue + " - " + queue.responseQueue + " - " + queue.serviceUrl + " - send as filepath=" + queue.sendRequestAsFilePath.ToString()
                );
            }
            return returnStatus;
        }
    }
}
