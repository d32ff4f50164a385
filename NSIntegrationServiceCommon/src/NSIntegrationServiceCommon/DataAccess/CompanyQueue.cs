/*
 * Plain data record for one MSMQ queue or one web service entry of a company, filled by
 * CompanyQueueList from the queue list XML. Each lookup fills only the fields of its own kind.
 */
using NSIntegrationServiceCommon.Common;

namespace NSIntegrationServiceCommon.DataAccess
{
    public class CompanyQueue
    {
        public string companyIdentifier;
        public string queueType;
        public int queueNumber;
        public string requestQueue;
        public string responseQueue;

        // For NAV web services
        public string serviceUrl;
        public string navUserPasswordUser;
        public string navUserPasswordKey;
        public string sendRequestAsFilePathString;
        public bool sendRequestAsFilePath;
        public bool navUserPassword;

        public CompanyQueue()
        {
        }
    }
}
