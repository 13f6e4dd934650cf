/*
 * Gathers statistics files from the configured stat folder and hands each one to a callback as a
 * ready-to-send result. A file matching the mask is kept only if its name holds a parseable date
 * other than today. Each kept file is read through the stream from the gzip operator, stored as
 * Base64 in a StatCommonObject, passed on, and deleted once the callback returns. A failure on one
 * file is logged and the loop moves on to the next file.
 */
using System;
using System.Globalization;
using System.IO;
using Settings.Interfaces;
using StatService.Interfaces.Enums;
using StatService.Interfaces.Models;
using StatService.Interfaces.StatItemsPart;
using StatService.Interfaces.TypeOfStatCollectors;
using StatService.Model;
using StatService.StatItemsPart;
using Logger.Interfaces;
using Common;
using Common.Interfaces.Support;
using Helper.Module.Interfaces;
using Helper.Static;

namespace StatService.StatCollector.DataBase
{
    public class OnlineMkDbStatCollector : IStatOfDataBaseCollector
    {
        private readonly IAppSettings _appSettings;
        private readonly ILogger<OnlineMkDbStatCollector> _logger;
        private readonly IGzipModuleOperator _gzipModuleOperator;

        public StatCollectableType StatType => StatCollectableType.OnlineMkProxy;
        public string VersionOfStat => "onlineInRef_1.0";
        /// <summary>
        /// FileMask is a format string with one {0} slot. Filling it with "*" gives the directory
        /// search pattern, and filling it with an empty string gives the fixed prefix that
        /// ExtractDateTime strips.
        /// </summary>
        public string FileMask => StatDbFileNames.OnlineMkProxyStat;

        public OnlineMkDbStatCollector(IAppSettings appSettings, ILogger<OnlineMkDbStatCollector> logger, IGzipModuleOperator gzipModuleOperator)
        {
            _appSettings = appSettings;
            _logger = logger;
            _gzipModuleOperator = gzipModuleOperator;
        }

        public void CollectTypedStatInDomainType(Action<IStatCollectResult> collectSuccessResult)
        {
            CollectStatInfo(collectSuccessResult);
        }

        private void CollectStatInfo(Action<IStatCollectResult> collectSuccessResult)
        {
            if (string.IsNullOrEmpty(_appSettings.FolderSettings.PathToStatFolder))
                return;

            var filesInStatFolder = Directory.GetFiles(_appSettings.FolderSettings.PathToStatFolder, PrepareFileMaskToSearch(), SearchOption.TopDirectoryOnly);

            if (filesInStatFolder.Length == 0)
            {
                _logger.LogWarn($"У провайдера [{StatType}] не найдено файлов для отправки!");
                return;
            }
            // sendCount counts only files that passed the date check, were handed off without
            // error and were deleted. The final trace line compares it with all files that matched
            // the mask.
            var sendCount = 0;
            foreach (var statFile in filesInStatFolder)
            {
                try
                {
                    if (!CheckThatFileNeedCollect(statFile))
                    {
                        _logger.LogWarn($"Файл [{statFile}] будет пропущен!");
                        continue;
                    }
                    _logger.LogTrace($"Собираем информацию о файле [{statFile}]!");
                    var collectResult = new StatCollectResult()
                    {
                        CollectabledData = CollectFileInfo(statFile),
                        VersionOfCollectStat = VersionOfStat,
                        IsCollectSuccessAndNeedSend = true,
                        StatCollectableType = StatType,
                        TypeOfSerObject = typeof(StatCommonObject)
                    };
                    // The callback runs synchronously. If it throws, File.Delete is skipped and
                    // the catch below logs the error, so the file stays in the folder for a later
                    // pass.
                    collectSuccessResult(collectResult);
                    _logger.LogTrace($"Информация собрана, файл удаляется [{statFile}]!");
                    File.Delete(statFile);
                    sendCount++;
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, $"Ошибка при сборе статистики из провайдера [{StatType}]");
                }
            }
            _logger.LogTrace($"Найдено [{filesInStatFolder.Length}] подходящих по маске из них отправлено [{sendCount}]!");
        }

        private IStatCommonObject CollectFileInfo(string pathToStatFile)
        {
            // The whole file is read through the stream from GetPacktedStream and stored as one
            // Base64 item named StatInGzipAndBase64Info, under a root that carries VersionOfStat.
            // Both streams are disposed before returning.
            using (var fileStream = File.OpenRead(pathToStatFile))
            using (var packedStat = _gzipModuleOperator.GetPacktedStream(fileStream))
            {
                var rootObject = new StatCommonObject()
                {
                    Version = VersionOfStat
                };

                rootObject.Add("StatInGzipAndBase64Info", Convert.ToBase64String(StreamSupport.ConvertStreamToByte(packedStat)));

                return rootObject;
            }
        }

        private bool CheckThatFileNeedCollect(string pathToFile)
        {
            var extractedDateTime = ExtractDateTime(pathToFile);
            // A file whose name yields no date is skipped. A file dated today is also skipped and
            // stays in the folder until a run on a later day.
            if (extractedDateTime == null)
                return false;
            //Проверяем что статистика не за сегодняшний день!
            return extractedDateTime.Value.Date != DateTime.Now.Date;
        }

        private DateTime? ExtractDateTime(string pathToFile)
        {
            var fileNameWithoutExt = Path.GetFileNameWithoutExtension(pathToFile);
            var onlyNeededPart = Path.GetFileNameWithoutExtension(string.Format(FileMask, ""));

            // The name without its extension must be the mask prefix followed by a date in
            // yy.MM.dd form: two-digit year, month and day separated by dots, parsed with the
            // invariant culture. A name shorter than the prefix makes Substring throw, and the
            // caller's catch logs that.
            if (DateTime.TryParseExact(fileNameWithoutExt.Substring(onlyNeededPart.Length), "yy.MM.dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var resDateTime))
                return resDateTime;
            return null;
        }

        private string PrepareFileMaskToSearch()
        {
            return string.Format(FileMask, "*");
        }
    }
}
