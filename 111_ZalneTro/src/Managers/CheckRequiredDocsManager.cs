/*
 * Checks whether a package's documents meet the required-document rules of its transaction type.
 * The rules are a chain of RequiredDocs nodes. Each node has a check type, a set of document types
 * and optional And and Or successors. CheckRecursive gets a strategy from the factory for each
 * node, runs it, then folds in the successors. Any exception is logged and rethrown to the caller.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Managers;

namespace ZalneTro.Managers
{
    internal class CheckRequiredDocsManager : ICheckRequiredDocsManager
    {
        private readonly ILogger<CheckRequiredDocsManager> _logger;
        private readonly ICheckRequiredDocsFactory _сheckRequiredDocsFactory;
        public CheckRequiredDocsManager(ILogger<CheckRequiredDocsManager> logger, ICheckRequiredDocsFactory сheckRequiredDocsFactory)
        {
            _logger = logger;
            _сheckRequiredDocsFactory = сheckRequiredDocsFactory;
        }

        public bool CheckRequiredDocs(IPackage package, IEnumerable<IDocumentBase> packageDocuments)
        {
            try
            {
                var requiredDocsModel = package.TransactionType.RequiredDocs;
                if (requiredDocsModel is null)
                {
                    // A transaction type with no rules passes every package.
                    return true;
                }

                return CheckRecursive(requiredDocsModel, packageDocuments);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "При проверке наличия обязательных документов контейнера произошла ошибка!");
                throw;
            }
        }

        /// <summary>
        /// The And branch is combined before the Or branch. The Or branch therefore acts as a
        /// fallback for the node and its And chain together. Example: the node passes and And
        /// fails, giving false. If Or then passes, the result is true.
        /// </summary>
        private bool CheckRecursive(Abstractions.Models.RequiredDocs.RequiredDocs requiredDocsModel, IEnumerable<IDocumentBase> packageDocuments)
        {
            var currModelResult = _сheckRequiredDocsFactory.Create(requiredDocsModel.CheckType).Check(requiredDocsModel.RequiredDocTypes, packageDocuments);

            if (requiredDocsModel.And is not null)
            {
                // Because &= does not short-circuit, the And subtree is still evaluated when this
                // node has already failed.
                currModelResult &= CheckRecursive(requiredDocsModel.And, packageDocuments);
            }

            // Or is consulted only when the result so far is false, so a passing node never
            // evaluates its Or subtree.
            if (!currModelResult && requiredDocsModel.Or is not null)
            {
                currModelResult |= CheckRecursive(requiredDocsModel.Or, packageDocuments);
            }

            return currModelResult;
        }
    }
}
