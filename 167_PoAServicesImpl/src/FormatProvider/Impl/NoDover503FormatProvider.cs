using Config.Interfaces;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Mapper.Models.Formats.NoDover;
using ZalneTro.Abstractions.Xml;

namespace PoA.Services.Impl.FormatProvider.Impl
{
    /// <inheritdoc cref="FormatProvideBase{TXmlBaseType}" />
    /// <summary>
    /// Провайдер по схеме провекри без доверенности!
    /// PowerAttorneyShortInfo
    /// </summary>
    public class NoDover503FormatProvider
        : FormatProvideBase<NoDover503>
    {
        /// <inheritdoc />
        public NoDover503FormatProvider(ILogger<FormatProvideBase<NoDover503>> logger,
            IXmlWithCacheSerializer xmlWithCacheSerializer, IPoAMapper mapper)
            : base(logger, xmlWithCacheSerializer, mapper)
        {
        }

        /// <inheritdoc />
        public override FormatVersion FormatType => FormatVersion.ON_NODOVER503_XML;

        /// <inheritdoc />
        protected override string SchemaPath => throw new System.NotSupportedException($"Проверка по схеме по типу [{FormatType}] не доступна!");
    }
}
