/*
 * ApplicationException subclass that carries only a message text, with no inner exception.
 */
using System;

namespace NSIntegrationServiceCommon.Common
{
    public class IntegrationException : System.ApplicationException
    {
        public IntegrationException(string msg)
            : base(msg)
        {

        }
    }
}
