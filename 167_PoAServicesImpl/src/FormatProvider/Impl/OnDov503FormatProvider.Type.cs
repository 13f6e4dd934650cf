using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using System;
using PoA.Interface.Mapper;
using PoA.Mapper.Models.Formats.OnDov;
using ZalneTro.Abstractions.Xml;

namespace PoA.Services.Impl.FormatProvider.Impl
{
    /// <summary>
    /// Провайдер OnDov502 REF
    /// </summary>
    public class OnDov502RefTypeFormatProvider
        : FormatProvideBase<OnDovRefType>
    {
        /// <inheritdoc />
        public override FormatVersion FormatType => FormatVersion.ON_DOV502_REF;

        /// <inheritdoc />
        protected override string SchemaPath => throw new NotSupportedException();

        /// <inheritdoc />
        public OnDov502RefTypeFormatProvider(ILogger<FormatProvideBase<OnDovRefType>> logger,
            IXmlWithCacheSerializer xmlWithCacheSerializer, IPoAMapper mapper)
            : base(logger, xmlWithCacheSerializer, mapper)
        {
        }
    }
}
