/*
 * Turns a CheckRequiredDocsType value into a new check strategy: AnyDocumentMatch maps to
 * CheckRequiredDocsAny and AllDocumentMatch to CheckRequiredDocsAll. Any other value throws
 * NotImplementedException.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Strategy.CheckRequiredDocs;
using ZalneTro.Strategy.CheckRequiredDocs;

namespace ZalneTro.Strategy.Factories
{
    internal class CheckRequiredDocsFactory : ICheckRequiredDocsFactory
    {
        private readonly IServiceProvider _provider;

        public CheckRequiredDocsFactory(IServiceProvider provider)
        {
            _provider = provider;
        }

        public ICheckRequiredDocs Create(CheckRequiredDocsType checkType)
        {
            return checkType switch
            {
                CheckRequiredDocsType.AnyDocumentMatch => Create(typeof(CheckRequiredDocsAny)),
                CheckRequiredDocsType.AllDocumentMatch => Create(typeof(CheckRequiredDocsAll)),
                _ => throw new NotImplementedException()
            };
        }

        private ICheckRequiredDocs Create(Type type)
        {
            // ActivatorUtilities builds the class even though it is not registered, filling
            // constructor parameters from the provider, so each call returns a new instance.
            return (ICheckRequiredDocs)ActivatorUtilities.CreateInstance(_provider, type);
        }
    }
}
