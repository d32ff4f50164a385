/*
 * Converts text to and from Base64 through UTF-8 bytes, so Decode(Encode(s)) returns s; Decode
 * throws a FormatException on input that is not valid Base64.
 */
using System;
using System.Text;

namespace NSIntegrationServiceCommon.Common.Utilities
{
    public static class Base64
    {
        public static string Encode(string str)
        {
            byte[] encbuff = new UTF8Encoding().GetBytes(str);
            return Convert.ToBase64String(encbuff);
        }

        public static string Decode(string base64EncodedString)
        {
            byte[] decbuff = Convert.FromBase64String(base64EncodedString);
            return new UTF8Encoding().GetString(decbuff);
        }
    }
}
