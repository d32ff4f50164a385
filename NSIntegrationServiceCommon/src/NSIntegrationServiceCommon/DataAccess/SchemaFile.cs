/*
 * Finds which schema file belongs to a data stream by its root element name and namespace, reading
 * the schema list XML file again on every call. Entries under schemaFiles/schemaFile must match
 * both values, and the first hit is copied into a new object. The instance the method is called on
 * is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace NSIntegrationServiceCommon.DataAccess
{
    public class SchemaFile
    {
        public string dataStreamRootName;
        public string dataStreamNameSpace;
        public string schemaFileName;

        public SchemaFile()
        {
        }

        // Get a Schema file by Data Stream name
        public SchemaFile GetSchemaFileByDataStreamName(string dataStreamRootName, string dataStreamNameSpace, string dataStreamListConfigFileFullPath)
        {
            SchemaFile returnSchemaFile = null;
            try
            {
                // Both root name and namespace must be non-empty, otherwise null is returned
                // without reading the file; both are compared exactly and case-sensitively, and no
                // match also gives null.
                if (!string.IsNullOrEmpty(dataStreamRootName) && !string.IsNullOrEmpty(dataStreamNameSpace))
                {
                    List<SchemaFile> schFilList =
                            (
                            from sc in XElement.Load(dataStreamListConfigFileFullPath).Elements("schemaFiles").Elements("schemaFile")
                            where (string)sc.Element("dataStreamRootName") == dataStreamRootName &&
                                (string)sc.Element("dataStreamNameSpace") == dataStreamNameSpace
                            select new SchemaFile
                            {
                                dataStreamRootName = (string)sc.Element("dataStreamRootName"),
                                dataStreamNameSpace = (string)sc.Element("dataStreamNameSpace"),
                                schemaFileName = (string)sc.Element("schemaFileName")
                            })
                            .ToList();
                    if (schFilList.Count >= 1)
                    {
                        returnSchemaFile = schFilList.First();
                    }
                }
            }
            catch (Exception e)
            {
                // Missing files, bad XML or query errors surface as an ApplicationException whose
                // message starts with the method name.
                throw new System.ApplicationException(string.Format("GetSchemaFileByDataStreamName(): {0}", e.Message));
            }
            return returnSchemaFile;
        }
    }
}
