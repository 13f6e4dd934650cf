/*
 * Parses an Fns package name, which must have exactly seven parts, and adds the document type read
 * from the seventh part.
 */
using System;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using EdoHandler.Regulations.Models.Common;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.PackageNameParser.Internal
{
    public class FnsPackageNameParser : BasePackageNameParser
    {
        public override DepartmentType SupportDepartmentType => DepartmentType.Fns;

        protected override void AppendData(PackageNameInfo result, string[] containerSplitItems, string originalName)
        {
            // Any other count throws ArgumentException, including names that passed the six-part
            // minimum checked before department parsing.
            if (containerSplitItems.Length != 7)
            {
                throw new ArgumentException($"Ожидалось имя контейнера поделенное на 7 частей у департамента типа [{SupportDepartmentType.Name}] при парсинге контейнера c именем [{originalName}]");
            }
            
            // Runs after the base has set TransactionType, so the code in item 6 is resolved
            // within that transaction's flow type, and an unknown code throws.
            var intDocumentType = int.Parse(containerSplitItems[6]);
            var docFlowType = result.TransactionType.GetDocFlowType();

            if (!RegulationsEnum<DocumentType, DocFlowType>.TryGetFromIntValue(intDocumentType, docFlowType, out var documentType))
            {
                throw new Exception($"Не удалось распарсить тип документа с именем контейнера [{originalName}]");
            }

            result.DocumentType = documentType;
        }
    }
}
