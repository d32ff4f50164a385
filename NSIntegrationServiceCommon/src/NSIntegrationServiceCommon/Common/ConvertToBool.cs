/*
 * Returns true only when the text is j, ja, y, yes or true in any letter case; null, empty or any
 * other text gives false.
 */
using System;

namespace NSIntegrationServiceCommon.Common
{
    public static class ConvertToBool
    {
        public static bool IsStringTrue(string bs)
        {
            if (!string.IsNullOrEmpty(bs))
            {
                if (bs.ToLower() == "j" || bs.ToLower() == "ja" || bs.ToLower() == "y" || bs.ToLower() == "yes" || bs.ToLower() == "true")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
