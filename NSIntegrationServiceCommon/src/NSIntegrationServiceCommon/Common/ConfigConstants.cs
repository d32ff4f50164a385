/*
 * Gathers the fixed names the integration service looks up: configuration file names, log and
 * schema folder names, appSettings keys, queue type words, XML declaration parts, and the response
 * root, namespace and status texts. Because each value is const, it is copied into every assembly
 * that uses it, so a change only takes effect there once that code is rebuilt.
 */
namespace NSIntegrationServiceCommon.Common
{
    public static class ConfigConstants
    {
        /// <summary>
        /// The queue list and the endpoint list both name the same file, so both lists are read
        /// from one configuration file.
        /// </summary>
        public const string CompanyQueueListConfigFileName = "ServiceLists.config";
        public const string CompanyEndpointListConfigFileName = "ServiceLists.config";
        public const string SchemaFileListConfigFileName = "SchemaFiles.config";

        public const string LogFilesFolder = "Log";
        /// <summary>
        /// Verbatim string with a backslash separator, giving a relative path two folders deep.
        /// </summary>
        public const string XmlSchemaFolder = @"xml\schemas";
        
        public const string AppSettingsKeyQueuePath = "QueuePath";
        public const string AppSettingsKeyMessageLabelText = "MessageLabelText";
        public const string AppSettingsKeySendEncoding = "SendEncoding";
        public const string AppSettingsKeyReceiveEncoding = "ReceiveEncoding";
        public const string AppSettingsKeyMSMQTimeOut = "MSMQTimeOut";
        public const string AppSettingsTraceLogging = "TraceLogging";
        public const string AppSettingsErrorLogging = "ErrorLogging";
        public const string AppSettingsDatastreamLogging = "DatastreamLogging";
        public const string AppSettingsMessageTempFiles = "MessageTempFiles";

        public const string QueueTypeOnline = "online";
        public const string QueueTypeBatch = "batch";

        public const int QueueMinimumQueueNumber = -1;


        public const string XDeclarationVersion = "1.0";
        public const string XDeclarationEncoding = "utf-8";
        public const string XDeclarationStandalone = "yes";

        public const string IntegrationServiceResponseRootName = "IntegrationServiceResponse";
        public const string IntegrationServiceResponseNameSpace = "http://www.integration-host.example/NavisionStat/NavisionStatIntegration/2009/05/01";
        public const string IntegrationServiceResponseStatusOK = "OK";
        public const string IntegrationServiceResponseStatusError = "VALIDATION ERROR";


    }
}
