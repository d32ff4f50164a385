/*
 * Wraps a parsed XML data stream, records its root name and namespace, and validates it against an
 * XSD chosen by that name and namespace. The constructors parse or accept the document and then
 * call GetRootNameSpace. ValidateDataStream looks the schema up in the schema list file, compiles
 * it with a resolver rooted in the schema folder, and collects every validation message.
 * LogDataStreamData writes the names, the schema path and the validation outcome, so it gives a
 * meaningful result only after ValidateDataStream has run.
 */
using NSIntegrationServiceCommon.Common;
using NSIntegrationServiceCommon.DataAccess;
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Schema;

namespace NSIntegrationServiceCommon.DataStreams
{
    public abstract class DataStreamBase
    {
        protected XDocument XDocumentDataStream;
        public String DataStreamRootName;
        public XNamespace DataStreamNameSpace;
        public String DataStreamNameSpaceName;
        public String SkemaFileFullPath;

        /// <summary>
        /// Empty after a successful ValidateDataStream and also before any validation, otherwise
        /// the failure text. LogDataStreamData uses it to choose between logging an error and
        /// logging Ok.
        /// </summary>
        public String ValidateErrorMessage;

        protected ServiceConfig Settings;
        
        /// <summary>
        /// Leaves the document and the root name fields null; only the other constructors set them.
        /// </summary>
        public DataStreamBase() 
        { 
            Settings = new ServiceConfig();
        }

        public DataStreamBase(String xmlStringDataStream)
        {
            // Malformed XML makes XDocument.Parse throw here, so no object is created.
            XDocumentDataStream = XDocument.Parse(xmlStringDataStream);
            Settings = new ServiceConfig();
            GetRootNameSpace();
        }
        public DataStreamBase(String xmlStringDataStream, ServiceConfig settings)
        {
            XDocumentDataStream = XDocument.Parse(xmlStringDataStream);
            Settings = settings;
            GetRootNameSpace();
        }
        public DataStreamBase(XDocument xmlXDocumentDataStream)
        {
            XDocumentDataStream = xmlXDocumentDataStream;
            Settings = new ServiceConfig();
            GetRootNameSpace();
        }
        public DataStreamBase(XDocument xmlXDocumentDataStream, ServiceConfig settings)
        {
            XDocumentDataStream = xmlXDocumentDataStream;
            Settings = settings;
            GetRootNameSpace();
        }

        private void GetRootNameSpace()
        {
            DataStreamRootName = XDocumentDataStream.Document.Root.Name.LocalName;
            DataStreamNameSpace = XDocumentDataStream.Document.Root.Name.Namespace;
            DataStreamNameSpaceName = XDocumentDataStream.Document.Root.Name.NamespaceName;
        }

        public Boolean ValidateDataStream()
        {
            Boolean rValue = true;
            ValidateErrorMessage = String.Empty;

            try
            {
                // The lookup keys are the root's local name and its namespace URI. A null result
                // means the stream type is unknown, and that becomes the error message.
                SchemaFile schemaFileInfo = new SchemaFile().GetSchemaFileByDataStreamName(DataStreamRootName, DataStreamNameSpaceName, Settings.SchemaFileListConfigFileFullPath);
                if (schemaFileInfo == null)
                {
                    throw new System.ApplicationException(string.Format("Ugyldig datastrøm {0}.{1}.", DataStreamNameSpaceName, DataStreamRootName));
                }
                SkemaFileFullPath = Path.Combine(Settings.XmlSchemasFolderFullPath, schemaFileInfo.schemaFileName);
                if (!File.Exists(SkemaFileFullPath)) { throw new System.ApplicationException(string.Format("XmlSchemaFile findes ikke ({0}).", SkemaFileFullPath)); }

                // The resolver is built on the schema folder so that includes or imports
                // referenced by the main schema are looked up there.
                TALRENIXXmlResolver xr = new TALRENIXXmlResolver(Settings.XmlSchemasFolderFullPath);
                XmlSchemaSet xsc = new XmlSchemaSet();
                xsc.XmlResolver = xr;
                xsc.Add(null, System.Xml.XmlReader.Create(SkemaFileFullPath));
                xsc.Compile();

                string validateError = String.Empty;
                Boolean errors = false;

                // The handler appends each message without a separator instead of throwing, so all
                // problems end up in one string; two errors give their texts joined back to back.
                XDocumentDataStream.Validate(xsc, (o, e) =>
                        {
                            validateError += e.Message;
                            errors = true;
                        });

                if (errors == true) { throw new System.ApplicationException(validateError); }
            }
            catch (Exception e)
            {
                // Every failure above, whether the lookup, a missing file, the schema compile or
                // the validation, ends here as false plus the exception message.
                rValue = false;
                ValidateErrorMessage = e.Message;
            }
            return rValue;
        }

        public void LogDataStreamData(ServiceLogging loggings, String startTitle)
        {
            loggings.LogMessageStart(startTitle);
            loggings.LogMessage("DataStreamRootName=" + this.DataStreamRootName);
            loggings.LogMessage("DataStreamNameSpace=" + this.DataStreamNameSpaceName);
            loggings.LogMessage(string.Format("GetSchemaFileByDataStreamName, DataList: {0}", this.Settings.SchemaFileListConfigFileFullPath));
            loggings.LogMessage("SkemaFileFullPath=" + this.SkemaFileFullPath);
            if (!String.IsNullOrEmpty(ValidateErrorMessage))
            {
                loggings.LogMessageError(ValidateErrorMessage);
            }
            else
            {
                loggings.LogMessage("Validation Ok");
            }
            loggings.LogMessageEnd();
        }
    }
}
