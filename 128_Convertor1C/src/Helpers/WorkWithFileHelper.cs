using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Convertor1C.Enums;
using Convertor1C.Models.Common;
using Delimon.Win32.IO;
using File = Delimon.Win32.IO.File;

namespace Convertor1C.Helpers
{
    /// <summary>
    /// Maps an input file name to its type and ID, and builds the output name and format version
    /// from them. Every method reads the file from disk again, so one call to GetOutputFileInfo can
    /// load the same file more than once.
    /// </summary>
    static class WorkWithFileHelper
    {
        /// <summary>
        /// Group 1 of each input mask is the file ID that the output masks reuse. The masks are not
        /// anchored, so a mask can match anywhere in the name. The first mask that matches during
        /// enumeration decides the type.
        /// </summary>
        static WorkWithFileHelper()
        {
            // Список всех возможных файловых масок для входящих файлов
            allInputFileMasks = new Dictionary<string, FileType>
            {
                {@"prParseReestrFile_(\d{10}_\d{4}-\d{2}-\d{2}_\S{1,36}).xml", FileType.PrParseReestrFile},
                {@"LNDATAINS_(\d{10}_\d{4}_\d{2}_\d{2}_\S{1,36})_request.xml", FileType.Format1C},
                {@"ReestrLN_(\d{10}_\d{4}-\d{2}-\d{2}_\S{1,36}).xml", FileType.Format1C},
                {@"E_(\d{10}_\d{4}_\d{2}_\d{2}_\d{1,4}).xml", FileType.ReestrFss},
                {@"POVD_(\d{8}_\S{1,36}).xml", FileType.Poved},
                {@"(\d{10}_Y_\d{4}).xml", FileType.Poved}
            };

            // Список всех возможных файловых масок для выходящих файлов
            allOutputFileMasks = new Dictionary<FileType, string>
            {
                {FileType.PrParseReestrFile, "LNDATAINS_{0}_request.xml"},
                {FileType.Format1C, "LNDATAINS_{0}_request.xml"},
                {FileType.ReestrFss, "E_{0}.xml"},
                {FileType.Poved, "REQOVED_{0}_{1}_{2}_{3}_{4}_request.xml"}
            };
        }

        /// <summary>
        /// Set only in the static constructor and read-only afterwards.
        /// </summary>
        private static Dictionary<string, FileType> allInputFileMasks { get; }
        private static Dictionary<FileType, string> allOutputFileMasks { get; }

        /// <summary>
        /// DetermineFileType runs first and throws for an unknown name, so no name or version is
        /// produced for it.
        /// </summary>
        public static OutputFileInfo GetOutputFileInfo(string inputFilePath, string fileCounter)
        {
            var inputFileInfo = DetermineFileType(inputFilePath);

            return new OutputFileInfo
            {
                NewFilename = GenerateNewFilename(inputFileInfo, inputFilePath, fileCounter),
                FileType = inputFileInfo.FileType,
                FileVersion = DetermineFileVersion(inputFilePath, inputFileInfo.FileType)
            };
        }

        /// <summary>
        /// Определяет формат конкретного файла
        /// </summary>
        /// <param name="inputFilePath">Полный путь до обрабатываемого файла</param>
        public static InputFileInfo DetermineFileType(string inputFilePath)
        {
            string filename = Path.GetFileName(inputFilePath);

            foreach (var allInputFileMask in allInputFileMasks)
            {
                var regex = new Regex(allInputFileMask.Key, RegexOptions.Compiled);

                // Match searches the whole file name, not only from its first character.
                var match = regex.Match(filename);

                if (match.Success)
                    return new InputFileInfo
                    {
                        FileId = match.Groups[1].Value,
                        FileType = allInputFileMask.Value
                    };
            }

            // The message lists every input mask so the user can see which names are accepted.
            throw new Exception($"Имя файла \"{filename}\" не соответствует ни одной маске. Список доступных масок: " + string.Join(", ", allInputFileMasks.Select(mask => mask.Key)));
        }

        /// <summary>
        /// Формирует новое имя файла
        /// </summary>
        /// <param name="inputFileInfo">Данные о типе файла (получаются через метод DetermineFileType)</param>
        /// <param name="inputFilePath">Полный путь до обрабатываемого файла</param>
        /// <param name="fileCounter">Счётчик РНС за текущий день</param>
        public static string GenerateNewFilename(InputFileInfo inputFileInfo, string inputFilePath, string fileCounter)
        {
            // A FileType with no entry in allOutputFileMasks throws KeyNotFoundException here,
            // before the switch default is reached.
            var outputMask = allOutputFileMasks[inputFileInfo.FileType];

            switch (inputFileInfo.FileType)
            {
                case FileType.ReestrFss:
                    return GenerateNewReestrFssFilename(inputFileInfo.FileId, fileCounter, outputMask);
                case FileType.Poved:
                    return GenerateNewPovedFilename(inputFileInfo.FileId, inputFilePath, outputMask);
                case FileType.Format1C:
                case FileType.PrParseReestrFile:
                    // Turns a YYYY-MM-DD part of the ID into YYYY_MM_DD. Example: ID
                    // 1234567890_YYYY-MM-DD_abc gives
                    // LNDATAINS_1234567890_YYYY_MM_DD_abc_request.xml.
                    return string.Format(outputMask, inputFileInfo.FileId.Replace("-", "_"));
                default:
                    throw new Exception("Не удалось сгенерировать новое имя файла");
            }
        }

        /// <summary>
        /// Определяет версию формата файла
        /// </summary>
        /// <param name="inputFilePath">Полный путь до обрабатываемого файла</param>
        /// <param name="fileType">Тип обрабатываемого файла</param>
        public static string DetermineFileVersion(string inputFilePath, FileType fileType)
        {
            // Format1C and ReestrFss are never looked up and always get an empty version.
            string fileVersion = string.Empty;

            switch (fileType)
            {
                case FileType.Poved:
                    // The result is ignored. If the lookup fails, the version stays empty.
                    TryDeterminePovedFileVersion(inputFilePath, "software", out fileVersion);
                    break;
                case FileType.PrParseReestrFile:
                    // The first try looks for an unqualified "rowset" element. It returns false
                    // only when that element is missing or the file fails to load, and only then
                    // does the namespaced ROWSET lookup run. A rowset element without a version
                    // attribute returns true with an empty version and skips the fallback.
                    if (!TryDeterminePrParseReestrFileVersion(inputFilePath, "rowset", out fileVersion))
                    {
                        TryDeterminePrParseReestrFileVersion(inputFilePath, "ROWSET", "prParseReestrFile", out fileVersion);
                    }
                    break;
            }

            return fileVersion;
        }

        /// <summary>
        /// Определяет версию формата файла (для ПОВЭД)
        /// </summary>
        /// <param name="inputFilePath">Полный путь до обрабатываемого файла</param>
        /// <param name="tag">Тег в котором содержится информация о версии</param>
        /// <param name="fileVersion">Версия формата файла</param>
        public static bool TryDeterminePovedFileVersion(string inputFilePath, string tag, out string fileVersion)
        {
            fileVersion = string.Empty;

            try
            {
                XmlDocument xmlDocument = LoadXmlDocument(inputFilePath);

                // Item(0) is null when the tag is absent. The resulting NullReferenceException is
                // caught below and turned into false.
                fileVersion = xmlDocument.GetElementsByTagName(tag).Item(0).InnerText;

                return true;
            }
            catch
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Определяет версию формата файла (для данных ПРФ)
        /// </summary>
        /// <param name="inputFilePath">Полный путь до обрабатываемого файла</param>
        /// <param name="tag">Тег в котором находится тег с namespace</param>
        /// <param name="tagWithNamespaceUri">Тег с информацией об namespace</param>
        /// <param name="fileVersion">Версия формата файла</param>
        /// <param name="versionAttrName">Имя атрибута с версией формата</param>
        public static bool TryDeterminePrParseReestrFileVersion(string inputFilePath, string tag, string tagWithNamespaceUri, out string fileVersion, string versionAttrName = "version")
        {
            fileVersion = string.Empty;

            try
            {
                XmlDocument xmlDocument = LoadXmlDocument(inputFilePath);

                // NamespaceURI is an empty string for an element without a namespace, so null here
                // means only that the element is missing.
                string namespaceUri = xmlDocument.GetElementsByTagName(tagWithNamespaceUri).Item(0)?.NamespaceURI;

                if (namespaceUri == null)
                {
                    return false;
                }

                // ROWSET is matched by local name within the namespace of the prParseReestrFile
                // element. A ROWSET element in another namespace is not found.
                XmlAttributeCollection nodeAttributes = xmlDocument.GetElementsByTagName(tag, namespaceUri).Item(0)?.Attributes;

                // Null attributes, from a missing element, make GetFileVersion throw. The catch
                // below turns that into false.
                fileVersion = GetFileVersion(nodeAttributes, versionAttrName);

                return true;
            }
            catch
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Определяет версию формата файла (для данных ПРФ и ЭЛН - 1С Формат)
        /// </summary>
        /// <param name="inputFilePath">Полный путь до обрабатываемого файла</param>
        /// <param name="tag">Тег в котором содержится информация о версии</param>
        /// <param name="fileVersion">Версия формата файла</param>
        /// <param name="versionAttrName">Имя атрибута с версией формата</param>
        public static bool TryDeterminePrParseReestrFileVersion(string inputFilePath, string tag, out string fileVersion, string versionAttrName = "version")
        {
            fileVersion = string.Empty;

            try
            {
                XmlDocument xmlDocument = LoadXmlDocument(inputFilePath);

                XmlAttributeCollection nodeAttributes = xmlDocument.GetElementsByTagName(tag).Item(0)?.Attributes;

                fileVersion = GetFileVersion(nodeAttributes, versionAttrName);

                return true;
            }
            catch
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Загрузка XML документа для обработки
        /// </summary>
        /// <param name="pathToFile">Путь до выбранного файла</param>
        public static XmlDocument LoadXmlDocument(string pathToFile)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file loads.
            xmlDocument.XmlResolver = null;

            // The stream is opened for reading only and lets other readers share the file, so a
            // read-only file loads and a missing one throws. The stream is closed before the
            // document is returned.
            using (System.IO.FileStream fs = System.IO.File.Open(pathToFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                xmlDocument.Load(fs);
            }

            return xmlDocument;
        }

        /// <summary>
        /// Инициализация имени выходного файла (ПОВЭД)
        /// </summary>
        /// <param name="fileId">ID файла</param>
        /// <param name="inputFilePath">Полный путь до обрабатываемого файла</param>
        /// <param name="outputMask">Маска выходного файла</param>
        private static string GenerateNewPovedFilename(string fileId, string inputFilePath, string outputMask)
        {
            XmlDocument xmlDocument = LoadXmlDocument(inputFilePath);

            // Falls back to regNumFund when insurerRegNumber is absent or empty. If both are
            // absent, the number is null and string.Format writes an empty segment.
            string insurerRegNumber = xmlDocument.GetElementsByTagName("insurerRegNumber").Item(0)?.InnerText;

            if (string.IsNullOrEmpty(insurerRegNumber))
            {
                insurerRegNumber = xmlDocument.GetElementsByTagName("regNumFund").Item(0)?.InnerText;
            }

            // Both Poved input masks guarantee an ID of at least nine characters, so index 8
            // always exists.
            string date = fileId[8] == '_' ?
                                fileId.Substring(0, 8) :
                                DateTime.Now.ToString("yyyyMMdd");
            // A new GUID is generated on every call, so the same input never gets the same output
            // name twice.
            string guid = Guid.NewGuid().ToString();

            // Example: reg number 1234567890, date YYYYMMDD and GUID g give
            // REQOVED_1234567890_YYYY_MM_DD_g_request.xml.
            return string.Format(outputMask, insurerRegNumber, date.Substring(0, 4), date.Substring(4, 2), date.Substring(6, 2), guid);
        }

        /// <summary>
        /// Инициализация имени выходного файла (Cумма для ФСС в формате XML - запрос)
        /// </summary>
        /// <param name="fileId">ID файла</param>
        /// <param name="fileCounter">Счётчик РНС за текущий день</param>
        /// <param name="outputMask">Маска выходного файла</param>
        private static string GenerateNewReestrFssFilename(string fileId, string fileCounter, string outputMask)
        {
            // The counter must parse as an int and have at most four characters. It is inserted
            // exactly as given, with no padding.
            if (!int.TryParse(fileCounter, out int txtCounter))
                throw new Exception("Не удалось определить счётчик по данному РНС и дате");

            if (fileCounter.Length > 4)
                throw new Exception("Неверное количество символов в счётчике");

            // The index points just past the last '_'. Remove drops the trailing number and Insert
            // appends the counter. Example: 1234567890_YYYY_MM_DD_7 with counter "0012" gives
            // E_1234567890_YYYY_MM_DD_0012.xml.
            int lastIndexUnderscore = fileId.LastIndexOf('_') + 1;

            return string.Format(outputMask, fileId.Remove(lastIndexUnderscore).Insert(lastIndexUnderscore, fileCounter));
        }

        /// <summary>
        /// Возвращает версию формата файла
        /// </summary>
        /// <param name="nodeAttributes">Атрибуты тега с версией</param>
        /// <param name="versionAttrName">Имя атрибута с версией формата</param>
        private static string GetFileVersion(XmlAttributeCollection nodeAttributes, string versionAttrName)
        {
            // Returns an empty string when no attribute matches. Matching is by LocalName, so a
            // prefixed attribute with that local name also counts.
            string fileVersion = string.Empty;

            for (int i = 0; i < nodeAttributes.Count; i++)
            {
                if (nodeAttributes.Item(i).LocalName == versionAttrName)
                {
                    fileVersion = nodeAttributes.Item(i).Value;

                    break;
                }
            }

            return fileVersion;
        }
    }
}
