/*
 * Looks up a company's endpoint address in the endpoint list XML file, which is loaded again on
 * every call. Entries under companyEndpoints/companyEndpoint are matched on companyIdentifier. The
 * first hit is copied into a new object, so the instance the method is called on is left
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace NSIntegrationServiceCommon.DataAccess
{
    public class CompanyEndpoint
    {
        public string companyIdentifier;
        public string companyEndpointAddress;

        public CompanyEndpoint()
        {
        }

        // Get an CompanyEndpoint by company identifier
        public CompanyEndpoint GetCompanyEndpointByCompanyIdentifier(string companyIdentifier, string companyListConfigFileFullPath)
        {
            // Null comes back for an empty identifier or when no entry matches; the identifier
            // comparison is exact and case-sensitive, and a missing companyEndpointAddress element
            // gives a null address.
            CompanyEndpoint returnCompanyEndpoint = null;
            try
            {
                if (!string.IsNullOrEmpty(companyIdentifier))
                {
                    List<CompanyEndpoint> compList =
                            (
                            from sc in XElement.Load(companyListConfigFileFullPath).Elements("companyEndpoints").Elements("companyEndpoint")
                            where (string)sc.Element("companyIdentifier") == companyIdentifier
                            select new CompanyEndpoint
                            {
                                companyIdentifier = (string)sc.Element("companyIdentifier"),
                                companyEndpointAddress = (string)sc.Element("companyEndpointAddress")
                            })
                            .ToList();
                    if (compList.Count >= 1)
                    {
                        returnCompanyEndpoint = compList.First();
                    }
                }
            }
            catch (Exception e)
            {
                // Load, parse or query errors become an ApplicationException whose message starts
                // with the method name.
                throw new System.ApplicationException(string.Format("GetCompanyEndpointByCompanyIdentifier(): {0}", e.Message));
            }
            return returnCompanyEndpoint;
        }
    }
}
