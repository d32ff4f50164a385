/*
 * A concrete data stream with no behaviour of its own. It only passes three of the base
 * constructors through and has no constructor taking an XDocument with settings.
 */
using NSIntegrationServiceCommon.Common;
using System;
using System.Xml.Linq;

namespace NSIntegrationServiceCommon.DataStreams
{
    public class GenericDataStreamManager : DataStreamBase
    {
        public GenericDataStreamManager(String xmlStringDataStream) : base(xmlStringDataStream) { }
        public GenericDataStreamManager(String xmlStringDataStream, ServiceConfig settings) : base(xmlStringDataStream, settings) { }
        public GenericDataStreamManager(XDocument xmlXDocumentDataStream) : base(xmlXDocumentDataStream) { }
    }
}
