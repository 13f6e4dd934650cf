/*
 * Shared parsing for package names already split on underscores. It resolves the document flow and
 * transaction types for the department the subclass reports and fills in the sender, receiver and
 * id, then lets subclasses add fields through AppendData.
 */
using System;
using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using EdoHandler.Regulations.Models.Common;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.Regulations.Handlers.PackageNameParser.Internal
{
    public abstract class BasePackageNameParser : IPackageNameParserInternalDep, IPackageNameParserInternal
    {
        public abstract DepartmentType SupportDepartmentType { get; }

        public PackageNameInfo ParseName(string[] containerSplitItems, string originalName)
        {
            // Items 4 and 5 hold the numeric flow and transaction codes, and a non-numeric value
            // makes int.Parse throw FormatException. For [P, s1, r1, 42, 3, 1], flow code 3 is
            // looked up within the department and transaction code 1 within that flow. SenderId,
            // ReceiverId and Id then become s1, r1 and 42.
            var intDocFlow = int.Parse(containerSplitItems[4]);

            if (!RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromIntValue(intDocFlow, SupportDepartmentType, out var docFlowType))
            {
                throw new Exception($"Не удалось определить тип ДО для пакета с именем [{originalName}] при этом депаратамент [{SupportDepartmentType.Name}]!");
            }

            var intTransaction = int.Parse(containerSplitItems[5]);

            if (!RegulationsEnum<TransactionType, DocFlowType>.TryGetFromIntValue(intTransaction, docFlowType, out var transactionType))
            {
                throw new Exception($"Не удалось определить тип транзакции для пакета с именем [{originalName}] при этом депаратамент [{SupportDepartmentType.Name}] и тип ДО [{docFlowType.Name}]!");
            }

            var result = new PackageNameInfo
            {
                SenderId = containerSplitItems[1],
                ReceiverId = containerSplitItems[2],
                Id = containerSplitItems[3],
                TransactionType = transactionType,
            };

            AppendData(result, containerSplitItems, originalName);

            return result;
        }

        protected virtual void AppendData(PackageNameInfo result, string[] containerSplitItems, string originalName)
        {
        }
    }
}
