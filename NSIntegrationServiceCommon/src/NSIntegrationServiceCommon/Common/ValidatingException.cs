/*
 * Another ApplicationException subclass with only a message constructor.
 */
using System;

namespace NSIntegrationServiceCommon.Common
{
    public class ValidatingException : System.ApplicationException
    {
        public ValidatingException(string msg) : base(msg)
        {
        }
    }
}
