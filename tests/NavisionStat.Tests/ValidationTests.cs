/*
 * These tests drive the internal integration service's document validation through the shared
 * Services helpers. Each answer is XML whose batch element carries a Status of "OK" or "VALIDATION
 * ERROR" and, on failure, an ErrorMessage. They also check that failures reach the validation log,
 * that the Base64 variant wraps both request and answer, and what happens when settings cannot be
 * read. The last two tests build GenericDataStreamManager directly to check where the schema list
 * comes from and how an http schema import is resolved.
 */
using System.IO;
using NSIntegrationServiceCommon.Common;
using NSIntegrationServiceCommon.Common.Utilities;
using NSIntegrationServiceCommon.DataStreams;
using Xunit;

namespace NavisionStat.Tests
{
    /// <summary>
    /// Tests in the "Services" collection do not run in parallel with other test classes in that
    /// collection.
    /// </summary>
    [Collection("Services")]
    public class ValidationTests
    {
        [Fact]
        public void ValidDocumentAnswersOK()
        {
            var answer = Services.CallInternal(s => s.ValidateIntegrationDocument(Services.Request("B-1", 2)));

            Assert.Equal("OK", (string)Services.Batch(answer).Attribute("Status"));
        }

        [Fact]
        public void DocumentMissingRequiredAttributeAnswersValidationErrorNamingIt()
        {
            // The literal text is removed only if Request writes the attribute with one leading
            // space and double quotes. Otherwise Replace changes nothing and the document stays
            // valid.
            var request = Services.Request("B-2", 1).Replace(" SenderSystemBatchID=\"B-2\"", "");

            var batch = Services.Batch(Services.CallInternal(s => s.ValidateIntegrationDocument(request)));

            Assert.Equal("VALIDATION ERROR", (string)batch.Attribute("Status"));
            Assert.Contains("SenderSystemBatchID", (string)batch.Attribute("ErrorMessage"));
        }

        [Fact]
        public void UnregisteredStreamAnswersUgyldigDatastrom()
        {
            // The message is built from the namespace, a dot, the root name and a final dot:
            // "urn:other" and "Other" give "urn:other.Other.".
            var batch = Services.Batch(Services.CallInternal(s => s.ValidateIntegrationDocument("<Other xmlns=\"urn:other\"/>")));

            Assert.Equal("VALIDATION ERROR", (string)batch.Attribute("Status"));
            Assert.Equal("Ugyldig datastrøm urn:other.Other.", (string)batch.Attribute("ErrorMessage"));
        }

        [Fact]
        public void ValidationErrorIsWrittenToTheValidationLog()
        {
            // A fresh namespace keeps the log search from matching lines that earlier runs or
            // other tests left behind.
            var stream = "urn:log-" + System.Guid.NewGuid();

            Services.CallInternal(s => s.ValidateIntegrationDocument("<Other xmlns=\"" + stream + "\"/>"));

            var log = Path.Combine(Services.Root, "NSInternalIntegrationService", "Log");
            // Every ValidationLog_*.txt file is searched, since the test does not fix the log
            // file's exact name.
            Assert.Contains(Directory.GetFiles(log, "ValidationLog_*.txt"), file => File.ReadAllText(file).Contains("Ugyldig datastrøm " + stream));
        }

        [Fact]
        public void Base64CallRoundTrips()
        {
            // The answer is Base64 as well, so it is decoded before the batch element is read.
            var answer = Services.CallInternal(s => s.ValidateIntegrationDocumentBase64(Base64.Encode(Services.Request("B-3", 1))));

            Assert.Equal("OK", (string)Services.Batch(Base64.Decode(answer)).Attribute("Status"));
        }

        [Fact]
        public void SettingsThatCannotBeReadAreAnsweredWithValidationError()
        {
            // The same method is reached by assembly and type name through OutsideBin. There the
            // settings cannot be read, and the error text starts with the "ServiceConfig: "
            // prefix.
            var answer = OutsideBin.Call("NSInternalIntegrationService", "NSInternalIntegrationService",
                "NSInternalIntegrationService.NSInternalIntegrationServiceImpl", "ValidateIntegrationDocument", Services.Request("B-5", 1));

            var batch = Services.Batch(answer);
            Assert.Equal("VALIDATION ERROR", (string)batch.Attribute("Status"));
            Assert.StartsWith("ServiceConfig: ", (string)batch.Attribute("ErrorMessage"));
        }

        [Fact]
        public void StreamBuiltWithoutSettingsUsesTheApplicationsSchemaList()
        {
            // With no settings passed, the manager uses the default ServiceConfig schema list
            // path. That path is reported in the validation error and logged after "DataList: ".
            var stream = new GenericDataStreamManager(Services.Request("B-6", 1));
            var logging = new ServiceLogging(true);

            stream.ValidateDataStream();
            stream.LogDataStreamData(logging, "datastream");

            var schemaList = new ServiceConfig().SchemaFileListConfigFileFullPath;    // the tests' folder has none
            Assert.Contains(schemaList, stream.ValidateErrorMessage);
            Assert.Contains("DataList: " + schemaList, logging.GetAllMessages);
        }

        [Fact]
        public void HttpSchemaImportIsResolvedToTheLocalCachedCopy()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var settings = new ServiceConfig { XmlSchemasFolderFullPath = folder, SchemaFileListConfigFileFullPath = Path.Combine(folder, "SchemaFiles.config") };
            File.WriteAllText(settings.SchemaFileListConfigFileFullPath,
                "<list><schemaFiles><schemaFile><dataStreamRootName>Main</dataStreamRootName><dataStreamNameSpace>urn:main</dataStreamNameSpace>" +
                "<schemaFileName>Main.xsd</schemaFileName></schemaFile></schemaFiles></list>");
            // Main.xsd takes its Code type from urn:types through an import with an http
            // schemaLocation.
            File.WriteAllText(Path.Combine(folder, "Main.xsd"),
                "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' xmlns:t='urn:types' targetNamespace='urn:main' elementFormDefault='qualified'>" +
                "<xs:import namespace='urn:types' schemaLocation='http://schemas.example/common/Types.xsd'/>" +
                "<xs:element name='Main'><xs:complexType><xs:sequence><xs:element name='Code' type='t:Code'/></xs:sequence></xs:complexType></xs:element></xs:schema>");
            Directory.CreateDirectory(Path.Combine(folder, "common"));
            // The local copy sits at common/Types.xsd under the schemas folder, matching the path
            // part of the import's URL.
            var localCopy = Path.Combine(folder, "common", "Types.xsd");
            // maxLength 3 lets "ABC" (3 chars) pass and makes "ABCD" (4 chars) fail.
            File.WriteAllText(localCopy,
                "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='urn:types'>" +
                "<xs:simpleType name='Code'><xs:restriction base='xs:string'><xs:maxLength value='3'/></xs:restriction></xs:simpleType></xs:schema>");

            var valid = new GenericDataStreamManager("<Main xmlns='urn:main'><Code>ABC</Code></Main>", settings);
            var tooLong = new GenericDataStreamManager("<Main xmlns='urn:main'><Code>ABCD</Code></Main>", settings);
            Assert.True(valid.ValidateDataStream(), valid.ValidateErrorMessage);
            Assert.False(tooLong.ValidateDataStream());

            File.Delete(localCopy);
            // The same manager now fails, so the imported schema is resolved again on this call
            // rather than kept from the first one.
            Assert.False(valid.ValidateDataStream());
            var missing = Assert.Throws<System.ApplicationException>(() =>
                new TALRENIXXmlResolver(folder).ResolveUri(null, "http://schemas.example/common/Types.xsd"));
            Assert.StartsWith("The local cached schema file is not found", missing.Message);
            // Cleanup runs only when every assertion above has passed.
            Directory.Delete(folder, true);
        }
    }
}
