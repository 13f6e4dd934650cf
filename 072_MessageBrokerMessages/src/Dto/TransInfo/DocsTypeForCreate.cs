/*
 * Pairs a source content reference, read as Content, with an integer document type. TransBuildInfo
 * carries a list of these.
 */
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Dto.TransInfo
{
    public class DocsTypeForCreate : IDocsTypeForCreate
    {
        [JsonConverter(typeof(ConcreteTypeConverter<Content>))]
        public IContent SourceContentInfo {get; set;}
        public int DocType {get; set;}
    }
}
