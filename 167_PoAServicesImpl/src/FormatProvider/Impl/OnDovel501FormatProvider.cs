/*
 * Provider for ON_DOVEL501_XML, whose model class is OnDovelRoot. It supports schema validation by
 * resolving a schema file under the configured reference folder, and it is the target format used
 * when a new electronic document is created from an existing one.
 */
using System.IO;
using Config.Interfaces;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Mapper.Models.Formats.OnDovel;
using ZalneTro.Abstractions.Xml;

namespace PoA.Services.Impl.FormatProvider.Impl
{
    /// <inheritdoc cref="FormatProvideBase{TXmlBaseType}" />
    public class OnDovel501FormatProvider
        : FormatProvideBase<OnDovelRoot>
    {
        /// <inheritdoc />
        public OnDovel501FormatProvider(IWebAppConfig webAppConfig,
            ILogger<FormatProvideBase<OnDovelRoot>> logger,
            IXmlWithCacheSerializer xmlWithCacheSerializer,
            IPoAMapper mapper)
            : base(logger, xmlWithCacheSerializer, mapper)
        {
            // The path is resolved once in the constructor. A later change to the configured root
            // folder reaches only providers created after that change.
            SchemaPath = GetSchemaPath(webAppConfig);
        }

        /// <inheritdoc />
        public override FormatVersion FormatType => FormatVersion.ON_DOVEL501_XML;

        /// <inheritdoc />
        protected override string SchemaPath { get; }

        /// <summary>
        /// Получить путь до схемы
        /// </summary>
        /// <param name="webAppConfig"></param>
        /// <returns></returns>
        private string GetSchemaPath(IWebAppConfig webAppConfig)
        {
            // The relative part uses backslash separators. For example, a root of "D:\Ref" gives
            // "D:\Ref\FormatCheck\Report_ON_DOVEL_501_XML\dtd\main.xml".
            return Path.Combine(webAppConfig.FoldersSettings.PathToRootRefDir, "FormatCheck\\Report_ON_DOVEL_501_XML\\dtd\\main.xml");
        }
    }
}
