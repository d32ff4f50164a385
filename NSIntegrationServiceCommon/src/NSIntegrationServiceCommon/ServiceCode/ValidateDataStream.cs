/*
 * Checks an incoming XML document against the schema for its stream type and answers with an OK
 * status document or a ValidatingException. The document is parsed into a
 * GenericDataStreamManager, ValidateDataStream picks and applies the schema, and LogDataStreamData
 * records the outcome on both success and failure.
 */
using NSIntegrationServiceCommon.Common;
using NSIntegrationServiceCommon.DataStreams;
using System;

namespace NSIntegrationServiceCommon.ServiceCode
{
    public class ValidateDataStream
    {
        public ValidateDataStream() { }

        public String InvokeValidateDataStream(String xmlDocument, ServiceConfig settings, ServiceLogging loggings)
        {
            String rValue = String.Empty; 
            GenericDataStreamManager gdsm = null;

            try
            {
                loggings.LogMessageStart("InvokeValidateDataStream()");
                if (settings.DatastreamLogging)
                {
                    new WriteLogging().WriteDataToFile("xmlDocumnet", "xml", xmlDocument, settings.LogFilesFolderFullPath);
                }

                // Malformed XML throws while parsing, before gdsm is set, and leaves through the
                // general catch without any validation logging.
                gdsm = new GenericDataStreamManager(xmlDocument, settings);
                loggings.LogMessage(string.Format("InvokeValidateDataStream(): nameSpace='{0}' rootName='{1}'", gdsm.DataStreamNameSpaceName,gdsm.DataStreamRootName));

                if (!gdsm.ValidateDataStream())
                {
                    // The failed input is written only when error logging is on and data stream
                    // logging above hasn't already written it.
                    if (settings.ErrorLogging && !settings.DatastreamLogging)
                    {
                        new WriteLogging().WriteDataToFile("xmlDocumnet", "xml", xmlDocument, settings.LogFilesFolderFullPath);
                    }

                    throw new ValidatingException(gdsm.ValidateErrorMessage);
                }

                // Success returns the OK status with an empty error message.
                rValue = new IntegrationServiceResponseManager().GetIntegrationServiceResponseAsString(ConfigConstants.IntegrationServiceResponseStatusOK, String.Empty);
                gdsm.LogDataStreamData(loggings, "xmlDocumnet datastream");

            }
            catch (ValidatingException v)
            {
                gdsm.LogDataStreamData(loggings, "xmlDocumnet datastream");
                throw v;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                loggings.LogMessageEnd();
            }
            return rValue;
        }
    }
}
