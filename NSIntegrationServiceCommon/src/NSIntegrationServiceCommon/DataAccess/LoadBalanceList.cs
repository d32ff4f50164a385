/*
 * Keeps in memory the queue number last stored per company, and per queue type for MSMQ, so a
 * later request can move on to the next queue. The Get methods return the first matching entry's
 * number, or ConfigConstants.QueueMinimumQueueNumber when none exists. The Persist methods update
 * a matching entry or add a new one. Two text dumps list the contents.
 */
using System.Collections.Generic;
using System.Text;
using NSIntegrationServiceCommon.Common;

namespace NSIntegrationServiceCommon.DataAccess
{
    public class LoadBalanceList : List<LoadBalance>
    {
        public LoadBalanceList()
        {
        }

        public int GetQueueNumberByCompanyIdentifierAndType(string companyIdentifier, string queueType)
        {
            int currentQueueNumber = ConfigConstants.QueueMinimumQueueNumber;
            foreach (LoadBalance queue in this)
            {
                // Company and type must both match exactly, case-sensitively.
                if (queue.companyIdentifier == companyIdentifier && queue.queueType == queueType)
                {
                    currentQueueNumber = queue.queueNumber;
                    break;
                }
            }
            return currentQueueNumber;
        }

        public int GetQueueNumberByCompanyIdentifier(string companyIdentifier)
        {
            int currentQueueNumber = ConfigConstants.QueueMinimumQueueNumber;
            foreach (LoadBalance queue in this)
            {
                // Matches on company alone, so the first entry of that company is used whatever
                // its queue type.
                if (queue.companyIdentifier == companyIdentifier)
                {
                    currentQueueNumber = queue.queueNumber;
                    break;
                }
            }
            return currentQueueNumber;
        }

        public void PersistQueueNumberForCompanyIdentifierAndType(string companyIdentifier, string queueType, int queueNumber)
        {
            LoadBalance queueFound = null;
            foreach (LoadBalance queue in this)
            {
                if (queue.companyIdentifier == companyIdentifier && queue.queueType == queueType)
                {
                    queueFound = queue;
                    break;
                }
            }
            if (queueFound != null)
            {
                // Only a changed number is written, and removing then re-adding the entry moves it
                // to the end of the list.
                if (queueFound.queueNumber != queueNumber)
                {
                    this.Remove(queueFound); // must to remove, so that to clear the old buffered entries.
                    queueFound.queueNumber = queueNumber;
                    this.Add(queueFound);
                }
            }
            else
            {
                // A company and type not seen before gets a new entry.
                queueFound = new LoadBalance(companyIdentifier, queueType, queueNumber);
                this.Add(queueFound);
            }
        }

        // For NAV Web services there is no queueType
        public void PersistQueueNumberForCompanyIdentifier(string companyIdentifier, int queueNumber)
        {
            LoadBalance queueFound = null;
            foreach (LoadBalance queue in this)
            {
                if (queue.companyIdentifier == companyIdentifier)
                {
                    queueFound = queue;
                    break;
                }
            }
            if (queueFound != null)
            {
                if (queueFound.queueNumber != queueNumber)
                {
                    this.Remove(queueFound); // must to remove, so that to clear the old buffered entries.
                    queueFound.queueNumber = queueNumber;
                    this.Add(queueFound);
                }
            }
            else
            {
                // Web service entries are stored with an empty queue type, so the typed lookup
                // finds them only when asked for an empty type.
                queueFound = new LoadBalance(companyIdentifier, "", queueNumber);
                this.Add(queueFound);
            }
        }

        public StringBuilder GetLoadBalanceList(string indent)
        {
            StringBuilder returnStatus = new StringBuilder();
            foreach (LoadBalance queue in this)
            {
                returnStatus.AppendLine(indent + queue.companyIdentifier + " - " + queue.queueType + " - " + queue.queueNumber.ToString());
            }
            return returnStatus;
        }

        public StringBuilder GetLoadBalanceListWeb(string indent)
        {
            StringBuilder returnStatus = new StringBuilder();
            foreach (LoadBalance queue in this)
            {
                // Same dump as above but without the queue type, which is empty for web service
                // entries.
                returnStatus.AppendLine(indent + queue.companyIdentifier + " - " + queue.queueNumber.ToString());
            }
            return returnStatus;
        }
    }
}
