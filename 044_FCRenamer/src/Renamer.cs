/*
 * Renames form files and rewrites their content so they can be sent by a representative, either
 * for one stream or for a batch listed in an XML config. The stream Rename validates the personal
 * data into a string map and then takes one of three paths. NDS declaration names are rewritten by
 * regex and their content is streamed through with edits. .txt files are renamed and edited as
 * text documents. Other files get a pattern-based name and, when the pattern's parameters ask for
 * it, edited XML. The map is shared and changed along the way: identification results are added to
 * it and FILENAME is overwritten with the new name.
 */
using FCRenamer.Abstractions;
using FCRenamer.Abstractions.Internal.Metadata;
using FCRenamer.Abstractions.Internal.Operations;
using FCRenamer.Metadata;
using FCRenamer.Operations;

namespace FCRenamer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    using global::FCRenamer.ConfigModels;
    using global::FCRenamer.InternalModels;

    using Delimon.Win32.IO;

    using File = Delimon.Win32.IO.File;
    using Path = Delimon.Win32.IO.Path;
    using FileMode = Delimon.Win32.IO.FileMode;

    public class Renamer : Abstractions.IRenamer
    {
        /// <summary>
        /// Registers the metadata provider, replacement operation, regex patterns and file
        /// processor as singletons. Every other method looks them up through
        /// InternalInterfaceProvider, so none of them works until a Renamer has been constructed.
        /// </summary>
        public Renamer()
        {
            InternalInterfaceProvider.AddToSingleton<IMetadataProvider, MetadataProvider>(new MetadataProvider());
            InternalInterfaceProvider.AddToSingleton<IReplacementOperation, ReplacementOperation>(new ReplacementOperation());
            InternalInterfaceProvider.AddToSingleton<RegexPatterns>(new RegexPatterns());
            InternalInterfaceProvider.AddToSingleton<FileProcessor>(new FileProcessor());

        }
        #region IRenamer implementation

        /// <summary>
        /// Fills the file-name template for knd by replacing each *key* placeholder with
        /// additionalParams[key]. For example, the template "*A*_*B*" with A="x" and B="y" gives
        /// "x_y". A placeholder missing from the dictionary throws FormNotSupportedException.
        /// Replace swaps every occurrence at once, so a repeated placeholder is fully handled on
        /// its first match.
        /// </summary>
        public string GenerateName(string knd, Dictionary<string, string> additionalParams)
        {
            var templateName = InternalInterfaceProvider.GetFromSingleton<IMetadataProvider>().GetFileNameFormat(knd);
            // Group 1 captures the text between two asterisks; match.Value still includes the
            // asterisks, so they are removed along with the key.
            var regex = new Regex(@"\*([^\*]+)\*");
            string result = templateName;
            foreach (Match match in regex.Matches(templateName))
            {
                if (!additionalParams.TryGetValue(match.Groups.Count > 1 ? match.Groups[1].Value : match.Groups[0].Value, out string replacement))
                {
                    throw new FormNotSupportedException("В словаре не найден ключ = " + match.Value + " Регекс в котором велся поиск:" + templateName);
                }
                result = result.Replace(match.Value, replacement);

            }
            return result;
        }

        /// <summary>
        /// Single-file entry point. It writes the modified document to output when the content
        /// changes, and returns the new name together with a ContentModified flag. On the path that
        /// returns before the XML is loaded, neither input nor output is touched.
        /// </summary>
        public FCRenamer.Abstractions.ModifiedFile Rename(Stream input, Stream output, Abstractions.RenamerInfo info)
        {
            // Logs every input field before any validation, so even rejected data appears in the
            // log.
            Logger.Log($@"File renaming has started: {Path.GetFileNameWithoutExtension(info.FileName)}");
            Logger.Log(new StringBuilder(
                $"Rename data:\r\nSurname = {info.Surname}\r\nName = {info.Name}\r\nPatronymic = {info.Patronymic}\r\nINN = {
                        info.INN}\r\nKPP = {info.KPP}\r\nOrganization name = {info.OrganizationName}\r\nDataPoa = {
                        info.DataPOA}\r\nFileName = {info.FileName}\r\nUPFR = {info.UPFR}").ToString());
            try
            {
                // Validates required fields first. A blank surname, name, INN, organization or
                // file name, or a blank KPP when one is required, throws ArgumentNullException.
                // The general catch below logs it and rethrows.
                var infoMap = ConvertInformation(info);

                var ext = Path.GetExtension(info.FileName);
                var filename = Path.GetFileNameWithoutExtension(info.FileName);

                // NDS declarations and their corrections skip pattern matching entirely and go
                // through ProcessNds.
                if (IsRegexNdsOrCorrectionAtt(filename))
                {
                    return ProcessNds(input, infoMap, output);
                }

                var applicablePatterns = InternalInterfaceProvider.GetFromSingleton<RegexPatterns>().GetPatternsExcl(ext);

                // Применим все паттерны для расширения и посмотрим, какие из них подходят напрямую под файл
                var list = new List<PatternMatch>();
                // Each pattern whose Match accepts the name is re-matched as an anchored,
                // case-insensitive regex built from its mask with no INN modification. This keeps
                // the groups available for building the new name.
                foreach (var pattern in applicablePatterns)
                {
                    if (pattern.Match(filename))
                    {
                        list.Add(
                            new PatternMatch
                            {
                                Match = Regex.Match(filename, "^" + RegexPatterns.ProcessPattern(pattern.Mask, RegexPatterns.ePatMod.NoMod) + "$", RegexOptions.IgnoreCase),
                                UsedPattern = pattern.Mask
                            });
                    }
                }
                // Если для файла не подобран шаблон, то форма не поддерживается.
                if (!list.Any())
                {
                    throw new FormNotSupportedException($"Форма не может быть преобразована для отправки представителем {filename}{ext}");
                }

                // When several patterns apply, only the first is used, so pattern order decides
                // the result.
                var patternMatch = list.First();

                // The comparison is ordinal and case-sensitive, so a ".TXT" extension falls
                // through to the XML path.
                if (ext == ".txt")
                {
                    var fileInfo = ProcessTxt(input, infoMap, patternMatch, output);
                    Logger.Log($@"File has been modifyed: '{fileInfo.NewFileName}'");
                    return fileInfo;
                }

                var modParams = InternalInterfaceProvider.GetFromSingleton<RegexPatterns>().GetModifyParameters(patternMatch.UsedPattern);

                // Генерим новое имя для файла
                var neededName = GenerateNewFileNameForXml(infoMap, patternMatch);
                Logger.Log($@"Файл был переименован: '{neededName.ModifyFileInfo.NewFileName}'");
                // When the chosen pattern's parameters ask for no modification, the input stream
                // is never read.
                if (!modParams.Modify)
                {
                    // Если модификация файла не предусмотрена, то сразу возвращаем результат
                    return neededName.ModifyFileInfo;
                }
                // Модифицим содержимое xml
                var doc = XDocument.Load(input);
                // Identification results go into infoMap with Add. Add throws ArgumentException if
                // a key already exists, for example one of the keys set by ConvertInformation.
                var ids = InternalInterfaceProvider.GetFromSingleton<RegexPatterns>().IdentificateDocument(doc.Root, "xml");
                foreach (var KeyAndValue in ids)
                {
                    infoMap.Add(KeyAndValue.Key, KeyAndValue.Value);
                    Logger.Log($@"Файл был идентифицирован как {'[' + KeyAndValue.Key}]:[{KeyAndValue.Value}]");
                }

                // Если форма требует об обязательном параметре "Реквизиты доверенности", но он почему-то не задан - сообщим об этом
                if (GetFormsThatNeedRequisites().Data.Where(item => item.KND.Equals(infoMap["KND"]) && item.FormVersion.Equals(infoMap["VersForm"])).Any())
                {
                    if (string.IsNullOrEmpty(info.DataPOA))
                    {
                        throw new IncorrectDataException(
                            "Информация о доверенности не была передана для подготовки документа. Обратитесь в техподдержку!");
                    }

                    if (info.DataPOA.Length > 120)
                    {
                        throw new IncorrectDataException(
                            "Длина имени доверенности не должна быть больше 120 символов!");
                    }
                }
                // Nothing has been written to output before this point, so a requisites error
                // leaves output unwritten.
                ProcessNonTxt(doc, infoMap, output, neededName);
                Logger.Log($@"Содержимое файла было изменено: '{neededName.ModifyFileInfo.NewFileName}'");
                return neededName.ModifyFileInfo;
            }
            catch (FormNotSupportedException e)
            {
                // Form-not-supported errors are logged with the message only, while all other
                // errors also log the stack trace. Both catches rethrow the original exception.
                Logger.Log($@"Form isn't supported: {e.Message}");
                throw;
            }
            catch (Exception e)
            {
                Logger.Log($"Error: {e.Message}\r\nStack trace:\r\n{e.StackTrace}");
                throw;
            }
        }

        /// <summary>
        /// Batch entry point. It deserializes a Config, passes each listed file to the stream
        /// Rename and writes a windows-1251 report to resultFilePath: one progress line per file,
        /// followed by either a success line with the output path or an error line. A failure on
        /// one file is reported and the loop moves on. Only a config that cannot be opened or
        /// deserialized ends the run, after the exception is printed to the console. The report
        /// file is created before the config is read.
        /// </summary>
        public void Rename(string configFilePath, string resultFilePath)
        {
            using (var resultFile = File.Open(resultFilePath, FileMode.Create))
            {
                var xmlSerializer = new XmlSerializer(typeof(Config));

                Config config;
                try
                {
                    var configFile = File.Open(configFilePath, FileMode.Open);
                    config = (Config)xmlSerializer.Deserialize(configFile);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    throw;
                }
                // Данные, необходимые для переименовывания
                var renamingInfo = new Abstractions.RenamerInfo
                {
                    Surname = config.Info.Surname,
                    Name = config.Info.Name,
                    Patronymic = config.Info.Patronymic,
                    INN = config.Info.INN,
                    KPP = config.Info.KPP,
                    OrganizationName = config.Info.Organization,
                    DataPOA = config.Info.DataPOA
                };

                // Progress counter. For the second of three files named a.xml, the progress line
                // is 2/3"a.xml".
                var i = 1;
                foreach (var file in config.Files)
                {
                    var filename = Path.GetFileName(file);

                    // Запишем инфу про прогресс в отчет
                    var s = $"{i++}/{config.Files.Count}\"{filename}\"\n";
                    // Report text is encoded as windows-1251, so characters outside that code page
                    // are written as replacement characters.
                    var bytes = Encoding.GetEncoding("windows-1251").GetBytes(s);
                    resultFile.Write(bytes, 0, bytes.Length);

                    try
                    {
                        // Обработаем файл
                        renamingInfo.FileName = file;
                        // The processed content is first staged in a new temp file. The final copy
                        // then goes to the temp folder under the new name.
                        using (var fileToRename = File.Open(file, FileMode.Open))
                        {
                            using (var renamedFile = CreateFileStreamInTempFolder())
                            {
                                var fileInfo = Rename(fileToRename, renamedFile, renamingInfo);
                                var resultFileName = Path.GetTempPath() + fileInfo.NewFileName;
                                using (var resultFileStream = File.Create(resultFileName))
                                {
                                    // ContentModified picks the source: the staged output when
                                    // Rename rewrote the content, otherwise the original file
                                    // rewound to its start.
                                    if (fileInfo.ContentModified)
                                    {
                                        renamedFile.Seek(0, SeekOrigin.Begin);
                                        renamedFile.CopyTo(resultFileStream);
                                    }
                                    else
                                    {
                                        fileToRename.Seek(0, SeekOrigin.Begin);
                                        fileToRename.CopyTo(resultFileStream);
                                    }
                                }

                                // The success text is set only when Rename and the copy both
                                // finish. If an exception occurs first, s keeps the progress text
                                // and is not written again; the catch writes an error line
                                // instead.
                                s = "Succeded:\"" + resultFileName + "\"\n";
                                
                            }

                        }
                        
                        
                        bytes = Encoding.GetEncoding("windows-1251").GetBytes(s);
                        resultFile.Write(bytes, 0, bytes.Length);
                    }
                    // Информирование об ошибке в логе - если форма не поддерживается. Эту ошибку нужно перехватить в первую очередь
                    catch (FormNotSupportedException e)
                    {
                        // Each catch converts its message from UTF-8 to windows-1251 and writes
                        // it. It then replaces the shared renamingInfo with a fresh copy built
                        // from the config. FileName is set again at the start of the next
                        // iteration.
                        bytes = Encoding.UTF8.GetBytes("Форма не может быть преобразована для отправки представителем:\"" + e.Message + "\"\n");
                        var destEncoding = Encoding.GetEncoding("Windows-1251");
                        var output = Encoding.Convert(Encoding.UTF8, destEncoding, bytes);
                        resultFile.Write(output, 0, output.Length);
                        renamingInfo = new Abstractions.RenamerInfo
                        {
                            Surname = config.Info.Surname,
                            Name = config.Info.Name,
                            Patronymic = config.Info.Patronymic,
                            INN = config.Info.INN,
                            KPP = config.Info.KPP,
                            OrganizationName = config.Info.Organization,
                            DataPOA = config.Info.DataPOA
                        };
                    }
                    // Информирование об ошибке в логе - если данные не подходят под формат формы
                    catch (IncorrectDataException e)
                    {
                        // Data errors and all other exceptions get the same report prefix; only
                        // form-not-supported errors get a distinct one.
                        bytes = Encoding.UTF8.GetBytes("Форма не поддерживается:\"" + e.Message + "\"\n");
                        var destEncoding = Encoding.GetEncoding("Windows-1251");
                        var output = Encoding.Convert(Encoding.UTF8, destEncoding, bytes);
                        resultFile.Write(output, 0, output.Length);
                        renamingInfo = new Abstractions.RenamerInfo
                        {
                            Surname = config.Info.Surname,
                            Name = config.Info.Name,
                            Patronymic = config.Info.Patronymic,
                            INN = config.Info.INN,
                            KPP = config.Info.KPP,
                            OrganizationName = config.Info.Organization,
                            DataPOA = config.Info.DataPOA
                        };
                    }
                    // Информирование об ошибке в логе - в общем случае.
                    catch (Exception e)
                    {
                        bytes = Encoding.UTF8.GetBytes("Форма не поддерживается:\"" + e.Message + "\"\n");
                        var destEncoding = Encoding.GetEncoding("Windows-1251");
                        var output = Encoding.Convert(Encoding.UTF8, destEncoding, bytes);
                        resultFile.Write(output, 0, output.Length);
                        renamingInfo = new Abstractions.RenamerInfo
                        {
                            Surname = config.Info.Surname,
                            Name = config.Info.Name,
                            Patronymic = config.Info.Patronymic,
                            INN = config.Info.INN,
                            KPP = config.Info.KPP,
                            OrganizationName = config.Info.Organization,
                            DataPOA = config.Info.DataPOA
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns the KND and form-version pairs whose documents require DataPOA. Rename uses this
        /// list for its requisites check.
        /// </summary>
        public Abstractions.KndRenamerList GetFormsThatNeedRequisites()
        {
            return InternalInterfaceProvider.GetFromSingleton<IMetadataProvider>().GetFormsThatNeedRequisites();
        }
        /// <summary>
        /// Logs every key and value, then leaves the replacement itself to the registered
        /// IReplacementOperation.
        /// </summary>
        public void ReplaceFileElements(string fileName, Stream inputFileContent, Stream outputFileContent, Dictionary<string, string> dataToReplace)
        {
            var stringBuild = new StringBuilder($"ReplaceFileElements data:\r\nFileName [{fileName}]ReplaceData:\r\n");
            foreach (var key in dataToReplace)
            {
                stringBuild.AppendLine($@"  # Key = {key.Key} | Value = {key.Value}");
            }
            Logger.Log(stringBuild.ToString());
            InternalInterfaceProvider.GetFromSingleton<IReplacementOperation>().ReplaceFileElements(fileName, inputFileContent, outputFileContent, dataToReplace);
        }

        #endregion

        /// <summary>
        /// Проверяет, является ли передаваемый файл декларацией или корректировочной декларацией
        /// </summary>
        /// <param name="filename">Имя файла без расширения</param>
        /// <returns>true, если файл является декларацией или корректировочной декларацией</returns>
        private bool IsRegexNdsOrCorrectionAtt(string filename)
        {
            // Matches the following parts in order: NO_NDS, a one- or two-digit version, two
            // four-digit groups, a block that is either 12 digits or 14 digits plus 2 word
            // characters plus 3 digits, eight digits, and a tail of 1 to 36 non-space characters.
            // An example is NO_NDS.5_1111_2222_123456789012_12345678_abc.
            var regexDecl = new Regex(@"^NO_NDS\.\d{1,2}_\d{4}_\d{4}_(\d{12}|\d{14}\w{2}\d{3})_\d{8}_\S{1,36}$");
            // Correction names use the same layout after a KO_ prefix from the listed set.
            var regexCorr = new Regex(@"^KO_(RRAVNNDS|RRAVPRVZNDS|RRDPRNDS|RRGAZNDS|RRGDPRVZNDS|RRGDTRNDS|RRMORNDS|RRNEFTNDS|RRNFTSNDS|RRPRVZNDS|RRTDNDS|RRTRDNDS|RRTRINNDS|RRZDNNDS)\.2_\d{4}_\d{4}_(\d{12}|\d{14}\w{2}\d{3})_\d{8}_\S{1,36}$");
            return regexDecl.Match(filename).Success || regexCorr.Match(filename).Success;
        }

        /// <summary>
        /// The caller owns the returned stream and disposes it.
        /// </summary>
        private static System.IO.FileStream CreateFileStreamInTempFolder()
        {
            return File.Open(Path.GetTempFileName(), FileMode.OpenOrCreate);
        }

        /// <summary>
        /// Преобразует входные данные в словарь готовый для вставки данных в документы и имя файла
        /// </summary>
        /// <param name="information">Класс с входными данными</param>
        /// <returns>Словарь</returns>
        private Dictionary<string, string> ConvertInformation(Abstractions.RenamerInfo information)
        {
            // The initializer runs top to bottom, so INN has already been checked for blank when
            // its Length is read on the KPP line. KPP is optional only for a 12-character INN.
            // With INN "123456789012", KPP is taken as given, even null. A 10-character INN
            // requires a non-blank KPP. Patronymic, DataPOA and UPFR are copied without checks.
            return
                new Dictionary<string, string>
                {
                    ["FAMILY"] = this.CheckOnEmpty(information.Surname, "фамилия"),
                    ["NAME"] = this.CheckOnEmpty(information.Name, "имя"),
                    ["PATRO"] = information.Patronymic,
                    ["INN"] = this.CheckOnEmpty(information.INN, "ИНН"),
                    ["KPP"] = (information.INN.Length == 12) ? information.KPP : this.CheckOnEmpty(information.KPP, "КПП"),
                    ["NAIMORG"] = this.CheckOnEmpty(information.OrganizationName, "имя организации"),
                    ["DATAPOA"] = information.DataPOA,
                    ["FILENAME"] = this.CheckOnEmpty(information.FileName, "имя файла"),
                    ["UPFR"] = information.UPFR,
                    ["VERSRENAMER"] = "FCRenamerApplication" + " версия " + InternalInterfaceProvider.GetFromSingleton<IMetadataProvider>().GetCurrentVersion()
                };
        }

        /// <summary>
        /// Проверяет значение на пустоту
        /// </summary>
        /// <param name="value"> Значение для проверки </param>
        /// <param name="parametrName"> Имя параметра </param>
        private string CheckOnEmpty(string value, string parametrName)
        {
            // A whitespace-only value counts as empty. The exception's parameter name carries the
            // readable field label.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentNullException(parametrName);
            }
            return value;
        }

        /// <summary>
        /// Проверяет будет ли наименование файла соответствовать Физическому лицу
        /// </summary>
        /// <param name="infoMap">Словарь с информацией о файле и пользователе</param>
        private bool ReportWasFromFizik(Dictionary<string, string> infoMap)
        {
            var fileName = Path.GetFileNameWithoutExtension(infoMap["FILENAME"]);
            // Names starting with пфр or ПФР, or with PFR in any letter case, return false without
            // any pattern checks. Mixed-case Cyrillic such as Пфр does not match.
            var regexPfr = new Regex("(^пфр.*$)|(^ПФР.*$)|(^(?i)(PFR).*$)");
            if (regexPfr.Match(fileName).Success)
            {
                return false;
            }
            var patterns = InternalInterfaceProvider.GetFromSingleton<RegexPatterns>().GetPatterns(Path.GetExtension(infoMap["FILENAME"]));
            // Matches the name against every pattern for its extension in both the Fizik and Jurik
            // modified forms. The queries are lazy and rerun their regexes on each Any call.
            var fizikMatches = patterns.Select(pattern => new { Match = Regex.Match(fileName, "^" + RegexPatterns.ProcessPattern(pattern, RegexPatterns.ePatMod.ModInnFizik) + "$", RegexOptions.IgnoreCase), Pattern = pattern }).Where(match => match.Match.Success);
            var jurikMatches = patterns.Select(pattern => new { Match = Regex.Match(fileName, "^" + RegexPatterns.ProcessPattern(pattern, RegexPatterns.ePatMod.ModInnJurik) + "$", RegexOptions.IgnoreCase), Pattern = pattern }).Where(match => match.Match.Success);
            // Exactly one side must match. If neither side matches, or both do, the method throws.
            if (!(fizikMatches.Any() ^ jurikMatches.Any()))
            {
                throw new Exception($@"Ошибка определения Юрик-Физик по имени файла");
            }

            return fizikMatches.Any();
        }

        /// <summary>
        /// Метод устанавливает в нижний регистр расширение файла
        /// </summary>
        private static string SetExtensionToLower(string file)
        {
            // For example, "a.XML" becomes "a.xml". Only the name part is kept, so any directory
            // in the input is dropped.
            var fileWithoutExtension = Path.GetFileNameWithoutExtension(file);
            var ext = Path.GetExtension(file).ToLower();
            return fileWithoutExtension + ext;
        }
        /// <summary>
        /// Builds the new .txt name from the matched pattern, identifies the text document and adds
        /// its keys to infoMap, then edits the document and saves it to output. FILENAME still
        /// holds the original name here, which ReportWasFromFizik needs to look up the patterns for
        /// the extension.
        /// </summary>
        private Abstractions.ModifiedFile ProcessTxt(Stream inputDocument,
            Dictionary<string, string> infoMap,
            PatternMatch patternMatch,
            Stream outputStream)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(infoMap["FILENAME"]);
            var info = new Abstractions.ModifiedFile
            {
                ContentModified = true,
                NewFileName = InternalInterfaceProvider.GetFromSingleton<RegexPatterns>().CalcNewFileNameTxt(infoMap, fileNameWithoutExtension, patternMatch.UsedPattern, patternMatch.Match)
            };
            info.NewFileName += ".txt";
            var document = XTextDocument.Load(inputDocument);
            var ids = InternalInterfaceProvider.GetFromSingleton<RegexPatterns>().IdentificateDocument(document.Root, "txt");
            foreach (var keyAndValue in ids)
            {
                infoMap.Add(keyAndValue.Key, keyAndValue.Value);
            }
            InternalInterfaceProvider.GetFromSingleton<FileProcessor>().ModifyTxt(document, infoMap, ReportWasFromFizik(infoMap));
            document.Save(outputStream);
            return info;
        }

        /// <summary>
        /// Uses the IsFizik value computed earlier in GenerateNewFileNameForXml. By now FILENAME
        /// has been replaced with a name that has no extension.
        /// </summary>
        private void ProcessNonTxt(XDocument inputDocument, Dictionary<string, string> infoMap, Stream outputStream, NewFileInfo fileInfo)
        {
            fileInfo.ModifyFileInfo.ContentModified = true;
            InternalInterfaceProvider.GetFromSingleton<FileProcessor>().ModifyXml(inputDocument, infoMap, fileInfo.IsFizik);
            inputDocument.Save(outputStream);
        }

        /// <summary>
        /// IsFizik is computed first, while FILENAME still has its original name and extension. If
        /// the calculated name equals the old one ignoring case, the old name is kept and NoRename
        /// is set to "True". FILENAME is then overwritten with the name without extension. Only the
        /// returned name gets the original extension appended.
        /// </summary>
        private NewFileInfo GenerateNewFileNameForXml(Dictionary<string, string> infoMap, PatternMatch patternMatch)
        {
            var output = new NewFileInfo
            {
                IsFizik = ReportWasFromFizik(infoMap)
            };
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(infoMap["FILENAME"]);
            var ext = Path.GetExtension(infoMap["FILENAME"]);
            var newFileName = RegexPatterns.CalcNewFileNonTxt(infoMap, fileNameWithoutExtension, patternMatch.UsedPattern, patternMatch.Match, false);
            if (!newFileName.Equals(fileNameWithoutExtension, StringComparison.InvariantCultureIgnoreCase))
            {
                Logger.Log($@"Новое имя файла [{newFileName}] не идентично старому [{fileNameWithoutExtension}]. Заменим");
                output.ModifyFileInfo.NewFileName = newFileName;
            }
            else
            {
                infoMap["NoRename"] = true.ToString();
                Logger.Log($@"Имя файла менять не будем. Оно идентично [{fileNameWithoutExtension}]");
                output.ModifyFileInfo.NewFileName = fileNameWithoutExtension;
            }
            infoMap["FILENAME"] = output.ModifyFileInfo.NewFileName;
            output.ModifyFileInfo.NewFileName += ext;
            return output;
        }
        /// <summary>
        /// Replaces every INN block in the name with INN followed by KPP, and lowercases the
        /// extension. For example, _123456789012_ with INN 1234567890 and KPP 123456789 becomes
        /// _1234567890123456789_.
        /// </summary>
        private Abstractions.ModifiedFile ProcessNds(Stream inputDocument, Dictionary<string, string> infoMap, Stream outputStream)
        {
            var output = new Abstractions.ModifiedFile
            {
                ContentModified = true
            };

            var name = Path.GetFileName(infoMap["FILENAME"]);
            var s = "_" + infoMap["INN"] + infoMap["KPP"] + "_";
            Regex regexINN = new Regex("_(\\d{12}|\\d{14}\\w{2}\\d{3})_");
            output.NewFileName = SetExtensionToLower(regexINN.Replace(name, s));
            infoMap["FILENAME"] = output.NewFileName;

            // Modificate as stream
            using (var reader = new StreamReader(inputDocument, Encoding.GetEncoding(1251)))
            {
                var buffer = new char[32768];
                int charsRead;
                bool modif = false;
                bool modif2 = false;
                while ((charsRead = reader.ReadBlock(buffer, 0, 32768)) != 0)
                {
                    // Once both ИдФайл and ВерсПрог have been found, the remaining blocks are
                    // copied unchanged. Until then, each block is searched and rewritten.
                    if(modif && modif2)
                    {
                        // windows-1251 is single-byte, so writing the first charsRead bytes of the
                        // encoded buffer writes exactly the characters read.
                        var bytesOut = Encoding.GetEncoding(1251).GetBytes(buffer);
                        outputStream.Write(bytesOut, 0, charsRead);
                    }
                    else
                    {
                        var chunk = new string(buffer, 0, charsRead);
                        if (chunk.IndexOf("ИдФайл=", StringComparison.Ordinal) != -1)
                        {
                            modif = true;
                            // ИдФайл gets the new name without extension. The regex accepts word
                            // characters, hyphens, dots and spaces inside the quotes.
                            var newNodeValue = "ИдФайл=\"" + Path.GetFileNameWithoutExtension(output.NewFileName) + "\"";
                            var regex = new Regex(@"ИдФайл=""[\w\-. ]+""");
                            chunk = regex.Replace(chunk, newNodeValue);
                        }

                        if (chunk.IndexOf("ВерсПрог=", StringComparison.Ordinal) != -1)
                        {
                            modif2 = true;
                            // ВерсПрог gets the version string from VERSRENAMER. The lazy pattern
                            // stops at the first closing quote.
                            var newNodeValue = "ВерсПрог=\"" + infoMap["VERSRENAMER"] + "\"";
                            var regex = new Regex("ВерсПрог=\"(.*?)\"");
                            chunk = regex.Replace(chunk, newNodeValue);
                        }

                        // Save.
                        var bytes = Encoding.GetEncoding(1251).GetBytes(chunk);
                        outputStream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            return output;
        }
    }

    /// <summary>
    /// Adapter for the older IRenamer contract. It converts that contract's types to and from the
    /// Abstractions types and forwards each call to one inner Renamer.
    /// </summary>
    [Obsolete("Используйте класс Renamer")]
    public class RenamerImpl : IRenamer
    {
        private readonly Renamer _renamer;

        public RenamerImpl()
        {
            _renamer = new Renamer();
        }
        public string GenerateName(string id, Dictionary<string, string> dict)
        {
            return _renamer.GenerateName(id, dict);
        }

        public KndRenamerList GetFormsWhenNeedRequisetes()
        {
            // Maps KND to Knd and FormVersion to VersForm for each entry.
            var data = _renamer.GetFormsThatNeedRequisites()
                .Data.Select(q => new KndRenamerItem { Knd = q.KND, VersForm = q.FormVersion }).ToList();
            return new KndRenamerList { Data = data };
        }

        /// <summary>
        /// Takes output as the last argument, unlike Renamer.Rename. DataPoa and Upfr map to
        /// DataPOA and UPFR.
        /// </summary>
        public ModifiedFile Rename(Stream input, RenamerInfo Information, Stream output)
        {
            var info = new Abstractions.RenamerInfo
            {
                Surname = Information.Surname,
                Name = Information.Name,
                Patronymic = Information.Patronymic,
                INN = Information.INN,
                KPP = Information.KPP,
                OrganizationName = Information.OrganizationName,
                DataPOA = Information.DataPoa,
                FileName = Information.FileName,
                UPFR = Information.Upfr
            };
            var answ = _renamer.Rename(input, output, info);
            return new ModifiedFile { newFileName = answ.NewFileName, contentModified = answ.ContentModified };
        }

        public void Rename(string inputFilename, string outputFilename)
        {
            _renamer.Rename(inputFilename, outputFilename);
        }
    }
}
