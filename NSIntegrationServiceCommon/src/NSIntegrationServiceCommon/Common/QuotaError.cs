/*
 * Tells whether an error text reports an exceeded message size or string content length quota by
 * searching it for either of two fixed phrases, matched case-sensitively. Either phrase yields
 * true, and a null text makes IsMatch throw.
 */
using System.Text.RegularExpressions;

namespace NSIntegrationServiceCommon.Common
{
    public class QuotaError
    {
        public QuotaError()
        {
        }

        public static bool IsQuotaError(string errorText)
        {
            bool quotaError = false;
            Regex regEx1 = new Regex(@"The maximum message size quota for incoming messages");
            if (regEx1.IsMatch(errorText))
            {
                quotaError = true;
            }
            Regex regEx2 = new Regex(@"The maximum string content length quota");
            if (regEx2.IsMatch(errorText))
            {
                quotaError = true;
            }
            return quotaError;
        }
    }
}
