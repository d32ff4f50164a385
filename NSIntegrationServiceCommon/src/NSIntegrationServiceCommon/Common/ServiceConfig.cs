/*
 * Builds the service settings once, in the constructor. It first derives the application directory
 * from where this assembly runs and hangs every file and folder path off it. It then copies the
 * recognised appSettings values into public fields, converting the numeric and yes/no ones.
 * Finally it sets CollectLoggingData from the two logging flags. Any failure along the way
 * surfaces as an exception from the constructor, and ListAllConfigSettings then prints the
 * resulting values.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Configuration;

namespace NSIntegrationServiceCommon.Common
{
    public class ServiceConfig
    {
        public string WSApplicationDirectory;               // Web service executing directory
        public string CompanyQueueListConfigFileFullPath;
        public string CompanyEndpointListConfigFileFullPath;
        public string SchemaFileListConfigFileFullPath;
        public string LogFilesFolderFullPath;
        public string XmlSchemasFolderFullPath;
        public string MessageTempFiles;                     // Stores Message file temporarily message before sendin
        public bool CollectLoggingData;
        public string QueuePath;
        public string MessageLabelText;
        public string SendEncoding;
        public string ReceiveEncoding;
        public int MSMQTimeOut;
        public bool TraceLogging;
        public bool ErrorLogging;
        public bool DatastreamLogging;

        /// <summary>
        /// Delegate type for the local text-to-bool lambda; inside this class its name hides the
        /// ConvertToBool class.
        /// </summary>
        private delegate bool ConvertToBool(string s);

        public ServiceConfig()
        {
            // Accepts the same words as ConvertToBool.IsStringTrue: j, ja, y, yes or true in any
            // case; null, empty or other text gives false.
            ConvertToBool convert = bs =>
            {
                if (!string.IsNullOrEmpty(bs))
                {
                    if (bs.ToLower() == "j" || bs.ToLower() == "ja" || bs.ToLower() == "y" || bs.ToLower() == "yes" || bs.ToLower() == "true")
                    {
                        return true;
                    }
                }
                return false;
            };

            try
            {
                string localDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                // Cuts at the last separator followed by bin, so C:\site\bin becomes C:\site; a
                // path with no such part makes LastIndexOf return -1, and Substring then throws
                // into the catch below.
                string baseDir = localDir.Substring(0, localDir.LastIndexOf(Path.DirectorySeparatorChar + "bin"));
                // Drops a remaining file:\ prefix, which is six characters long, if the path still
                // has one.
                if (baseDir.StartsWith(@"file:\"))
                {
                    baseDir = baseDir.Substring(6);
                }
                WSApplicationDirectory = baseDir;
                // The two company list files and the log folder sit directly under the application
                // directory, while the schema list file lives inside xml\schemas.
                CompanyQueueListConfigFileFullPath = Path.Combine(WSApplicationDirectory, ConfigConstants.CompanyQueueListConfigFileName);
                CompanyEndpointListConfigFileFullPath = Path.Combine(WSApplicationDirectory, ConfigConstants.CompanyEndpointListConfigFileName);
                LogFilesFolderFullPath = Path.Combine(WSApplicationDirectory, ConfigConstants.LogFilesFolder);
                XmlSchemasFolderFullPath = Path.Combine(WSApplicationDirectory, "xml", "schemas");
                SchemaFileListConfigFileFullPath = Path.Combine(XmlSchemasFolderFullPath, ConfigConstants.SchemaFileListConfigFileName);

                NameValueCollection appSetting = ConfigurationManager.AppSettings;
                string keyToProcess = string.Empty;
                // Walks every appSettings key and compares it in lower case, so key casing in the
                // config does not matter. Unrecognised keys are ignored, and settings that are
                // absent keep their defaults: null, false or 0.
                for (int k = 0; k < appSetting.Count; k++)
                {
                    keyToProcess = appSetting.GetKey(k).ToLower();
                    if (keyToProcess == ConfigConstants.AppSettingsKeyQueuePath.ToLower())
                    {
                        QueuePath = appSetting[k];
                    }
                    else if (keyToProcess == ConfigConstants.AppSettingsKeyMessageLabelText.ToLower())
                    {
                        MessageLabelText = appSetting[k];
                    }
                    else if (keyToProcess == ConfigConstants.AppSettingsKeySendEncoding.ToLower())
                    {
                        SendEncoding = appSetting[k];
                    }
                    else if (keyToProcess == ConfigConstants.AppSettingsKeyReceiveEncoding.ToLower())
                    {
                        ReceiveEncoding = appSetting[k];
                    }
                    else if (keyToProcess == ConfigConstants.AppSettingsKeyMSMQTimeOut.ToLower())
                    {
                        // A value that is not an integer leaves the timeout at 0.
                        if (!int.TryParse(appSetting[k], out MSMQTimeOut))
                        {
                            MSMQTimeOut = 0;
                        }
                    }
                    else if (keyToProcess == ConfigConstants.AppSettingsTraceLogging.ToLower())
                    {
                        TraceLogging = convert(appSetting[k]);
                    }
                    else if (keyToProcess == ConfigConstants.AppSettingsErrorLogging.ToLower())
                    {
                        ErrorLogging = convert(appSetting[k]);
                    }
                    else if (keyToProcess == ConfigConstants.AppSettingsDatastreamLogging.ToLower())
                    {
                        DatastreamLogging = convert(appSetting[k]);
                    }
                    else if (keyToProcess == ConfigConstants.AppSettingsMessageTempFiles.ToLower())
                    {
                        MessageTempFiles = appSetting[k];
                        // Ensures a trailing separator so file names can be appended directly,
                        // e.g. C:\temp becomes C:\temp\.
                        if (!MessageTempFiles.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        {
                            MessageTempFiles = MessageTempFiles + Path.DirectorySeparatorChar;
                        }
                    }
                }
                // Only error or trace logging switches data collection on; datastream logging
                // alone does not.
                if (ErrorLogging || TraceLogging)
                {
                    CollectLoggingData = true;
                }
                else
                {
                    CollectLoggingData = false;
                }
            }
            catch (Exception e)
            {
                // The new exception carries the original message behind a ServiceConfig: prefix,
                // so callers see which step failed.
                throw new System.Exception("ServiceConfig: " + e.Message);
            }
        }

        /// <summary>
        /// Returns one name=value line per path and setting, each ending with Environment.NewLine;
        /// MSMQTimeOut and the flags are printed through ToString.
        /// </summary>
        public string ListAllConfigSettings()
        {
            return "WSApplicationDirectory=" + WSApplicationDirectory + Environment.NewLine +
                "CompanyQueueListConfigFileFullPath=" + CompanyQueueListConfigFileFullPath + Environment.NewLine +
                "CompanyEndpointListConfigFileFullPath=" + CompanyEndpointListConfigFileFullPath + Environment.NewLine +
                "SchemaFileListConfigFileFullPath=" + SchemaFileListConfigFileFullPath + Environment.NewLine +
                "LogFilesFolderFullPath=" + LogFilesFolderFullPath + Environment.NewLine +
                "XmlSchemasFolderFullPath=" + XmlSchemasFolderFullPath + Environment.NewLine +
                "QueuePath=" + QueuePath + Environment.NewLine +
                "MessageLabelText=" + MessageLabelText + Environment.NewLine +
                "SendEncoding=" + SendEncoding + Environment.NewLine +
                "ReceiveEncoding=" + ReceiveEncoding + Environment.NewLine +
                "MSMQTimeOut=" + MSMQTimeOut.ToString() + Environment.NewLine +
                "TraceLogging=" + TraceLogging.ToString() + Environment.NewLine +
                "ErrorLogging=" + ErrorLogging.ToString() + Environment.NewLine +
                "DatastreamLogging=" + DatastreamLogging.ToString() + Environment.NewLine +
                "CollectLoggingData=" + CollectLoggingData.ToString() + Environment.NewLine;
        }
    }
}
