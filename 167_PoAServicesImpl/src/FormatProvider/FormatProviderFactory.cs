/*
 * Builds a map from format version to provider out of every injected provider and returns the one
 * registered for a requested version. The constructor fills the dictionary once through
 * InitFactory, and lookups after that only read it. An unknown version fails when it is looked up,
 * while two providers that claim the same version fail during construction.
 */
using System;
using System.Collections.Generic;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.StorageAdapter;

namespace PoA.Services.Impl.FormatProvider
{
    /// <inheritdoc />
    public class FormatProviderFactory : IFormatProviderFactory
    {
        /// <summary>
        /// Фабрика
        /// </summary>
        private readonly Dictionary<FormatVersion, IFormatProviderBase> _factory;

        /// <inheritdoc />
        public FormatProviderFactory(IEnumerable<IFormatProviderBaseFormatType> formatProvider)
        {
            _factory = new Dictionary<FormatVersion, IFormatProviderBase>();

            InitFactory(formatProvider);
        }

        /// <inheritdoc />
        public IFormatProviderBase LoadProvider(FormatVersion formatVersion)
        {
            // The check comes first so that an unknown version is reported as
            // NotSupportedException with the version in the message, instead of the dictionary's
            // KeyNotFoundException.
            if (_factory.ContainsKey(formatVersion))
            {
                return _factory[formatVersion];
            }

            throw new NotSupportedException($"Не поддерживается обработка для типа [{formatVersion}]");
        }

        /// <summary>
        /// Иницилизация фабрики
        /// </summary>
        private void InitFactory(IEnumerable<IFormatProviderBaseFormatType> formatProvider)
        {
            foreach (var provider in formatProvider)
            {
                // A duplicate is rejected instead of overwriting the earlier entry, so the order
                // of registration never decides which provider wins.
                if (!_factory.ContainsKey(provider.FormatType))
                {
                    _factory.Add(provider.FormatType, provider);
                }
                else
                {
                    throw new NotSupportedException($"Попытка добавить повторную реализацию для типа [{provider.FormatType}]");
                }
            }
        }
    }
}
