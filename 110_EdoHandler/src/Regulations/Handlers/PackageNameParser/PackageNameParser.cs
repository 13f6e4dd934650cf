/*
 * Entry point for package name parsing. It normalizes and splits the container name, picks the
 * department from the first part, and hands the split parts to that department's parser, obtained
 * from the factory.
 */
using System;
using System.IO;
using System.Linq;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using EdoHandler.Regulations.Models.Common;
using Microsoft.Extensions.Logging;

namespace EdoHandler.Regulations.Handlers.PackageNameParser
{
    public class PackageNameParser : IPackageNameParser
    {
        private readonly ILogger<PackageNameParser> _logger;
        private readonly IPackageNameParserInternalFactories _packageNameParserInternalFactories;

        /// <inheritdoc />
        public PackageNameParser(IPackageNameParserInternalFactories packageNameParserInternalFactories, ILogger<PackageNameParser> logger)
        {
            _packageNameParserInternalFactories = packageNameParserInternalFactories;
            _logger = logger;
        }

        /// <inheritdoc />
        public PackageNameInfo ParseName(string inputContainerName)
        {
            _logger.LogInformation($"Получили имя файла {inputContainerName}");

            // Every occurrence of "stat_unformal." is removed, wherever it appears in the name,
            // before splitting.
            inputContainerName = inputContainerName.Replace("stat_unformal.", "");


            // The directory and the last extension are dropped before splitting. For example,
            // X_s1_r1_42_3_1.xml yields six parts, the minimum accepted here, although department
            // parsers may demand more.
            var data = Path.GetFileNameWithoutExtension(inputContainerName).Split("_");
            if (data.Length < 6)
            {
                throw new Exception($"Не удалось распарсить имя. Ожидалось 6 элементов и больше однако в имени [{inputContainerName}] было найдено [{data.Length}]");
            }

            // The first part is matched case-insensitively against every department's non-empty
            // PackageNamePrefix. The first match wins, and no match throws.
            var department = BaseEnum<DepartmentType, int>.GetAllItems()
                .FirstOrDefault(q =>
                    !string.IsNullOrEmpty(q.PackageNamePrefix) &&
                    q.PackageNamePrefix.Equals(data[0], StringComparison.InvariantCultureIgnoreCase));

            if (department is null)
            {
                throw new Exception($"Не удалось распарсить тип контейнера из имени [{inputContainerName}]!");
            }

            return _packageNameParserInternalFactories.GetParser(department).ParseName(data, inputContainerName);
        }
    }
}
