/*
 * Builds the fixed-shape outbound status document: one Batch element under
 * NavisionStatIntegrationOutbound, carrying the caller's status and error text, with empty sender
 * and time attributes and zero transaction counts. The XDocument method does the building, and the
 * string method serializes that document together with its declaration.
 */
using NSIntegrationServiceCommon.Common;
using System;
using System.Xml.Linq;

namespace NSIntegrationServiceCommon.DataStreams
{
    public class IntegrationServiceResponseManager
    {

        public IntegrationServiceResponseManager() { }

        public String GetIntegrationServiceResponseAsString(String statusText, String messageText)
        {
            XDocument xOut = GetIntegrationServiceResponseAsXDocument(statusText, messageText);
            // XDocument.ToString omits the XML declaration, so it is prepended by hand on its own
            // line.
            return xOut.Declaration.ToString() + Environment.NewLine + xOut.ToString();
        }

        public XDocument GetIntegrationServiceResponseAsXDocument(String statusText, String messageText)
        {
            XDocument xOut;
            String errorMessage = String.Empty;

            try
            {
                // Caps the error text at 1024 characters, so a 1500-character message keeps its
                // first 1024. A null messageText throws here and surfaces as the
                // ApplicationException below.
                if (messageText.Length > 0)
                {
                    Int32 length = messageText.Length;
                    if (length > 1024) { length = 1024; }
                    errorMessage = messageText.Substring(0, length);
                }
                else { errorMessage = messageText; }

                XNamespace xmlns = "http://www.agency.example/NavisionStat/NavisionStatIntegration/2009/05/01";
                xOut = new XDocument(
                    new XDeclaration(ConfigConstants.XDeclarationVersion, ConfigConstants.XDeclarationEncoding, ConfigConstants.XDeclarationStandalone),
                           new XElement(xmlns + "NavisionStatIntegrationOutbound",
                            new XElement(xmlns + "Batch",
                            new XAttribute("SenderSystem", ""),
                            new XAttribute("SenderSystemBatchID", ""),
                            new XAttribute("Status", statusText),
                            new XAttribute("OriginalDateTime", ""),
                            new XAttribute("StatusDateTime", ""),
                            new XAttribute("NoOfTransactions", "0"),
                            new XAttribute("NoOfProcessedTransactions", "0"),
                            new XAttribute("NoOfFailedTransactions", "0"),
                            new XAttribute("ErrorMessage", errorMessage)
                            )));
            }
            catch (Exception e)
            {
                // Any failure is rethrown as an ApplicationException whose message is prefixed
                // with the method name.
                throw new System.ApplicationException(string.Format("GetIntegrationServiceResponseAsXDocument(): '{0}'", e.Message));
            }
            return xOut;

        }

    }
}
