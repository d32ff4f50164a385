namespace NSIntegrationServiceCommon.DataAccess
{
    /// <summary>
    /// Names one queue by company, type and number; the constructor stores values unchecked.
    /// </summary>
    public class LoadBalance
    {
        public string companyIdentifier;
        public string queueType;
        public int queueNumber;

        public LoadBalance()
        {
        }

        public LoadBalance(string companyIdentifier, string queueType, int queueNumber)
        {
            this.companyIdentifier = companyIdentifier;
            this.queueType = queueType;
            this.queueNumber = queueNumber;
        }
    }
}
