/*
 * Turns each dated stat file in the configured folder into one send request and deletes the file
 * once the callback accepts it. CollectTypedStatInDomainType scans the folder for names matching
 * FileMask and skips files whose embedded date is missing or is today. For each remaining file it
 * wraps the bytes as a Base64 item in a StatCommonObject and hands that to the caller's callback.
 * A failing file is logged and kept on disk, so the next pass retries it, and the loop moves on to
 * the next file.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Common;
using Common.Interfaces.Support;
using Config.Interfaces;
using Helper.Module.Interfaces;
using Helper.Static;
using Microsoft.Extensions.Logging;
using StatService.Net.Interfaces.Enums;
using StatService.Net.Interfaces.Models;
using StatService.Net.Interfaces.StatItemsPart;
using StatService.Net.Interfaces.TypeOfStatCollectors;
using StatService.Net.Model;
using StatService.Net.StatItemsPart;


namespace StatService.Net.StatCollector.DataBase
{
    public class OnlineMkDbStatCollector : IStatOfDataBaseCollector
    {
        private readonly IWebAppConfig _appSettings;
        private readonly ILogger<OnlineMkDbStatCollector> _logger;
        private readonly IGzipModuleOperator _gzipModuleOperator;

        public StatCollectableType StatType => StatCollectableType.OnlineMkProxy;
        public string VersionOfStat => "onlineInRef_1.0";
        public string FileMask => StatDbFileNames.OnlineMkProxyStat;

        public OnlineMkDbStatCollector(
            IWebAppConfig appSettings,
            ILogger<OnlineMkDbStatCollector> logger,
            IGzipModuleOperator gzipModuleOperator)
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
            // With no stat folder configured, this source yields nothing and logs nothing.
            if (string.IsNullOrEmpty(_appSettings.FoldersSettings.PathToStatFolder))
            {
                return;
            }

            // This call is outside the per-file try, so a missing folder throws out of this method
            // and is logged by StatCollector.CollectToAction.
            var foundFiles = Directory.GetFiles(
                _appSettings.FoldersSettings.PathToStatFolder,
                PrepareFileMaskToSearch(),
                SearchOption.TopDirectoryOnly);

            if (foundFiles.Length == 0)
            {
                _logger.LogWarning($"У провайдера [{StatType}] не найдено файлов для отправки!");
                return;
            }
            var counterForSendUploadFiles = 0;
            foreach (var file in foundFiles)
            {
                try
                {
                    if (!CheckThatFileNeedCollect(file))
                    {
                        _logger.LogWarning($"Файл [{file}] будет пропущен!");
                        continue;
                    }

                    _logger.LogTrace("Собираем информацию о файле [" + file + "]!");
                    var info = new StatCollectResult
                    {
                        CollectabledData = CollectFileInfo(file),
                        VersionOfCollectStat = VersionOfStat,
                        IsCollectSuccessAndNeedSend = true,
                        StatCollectableType = StatType,
                        TypeOfSerObject = typeof(StatCommonObject)
                    };

                    // Delete runs only after the callback returns. When the send fails, the
                    // callback throws, the catch below logs it, and the file remains on disk.
                    collectSuccessResult.Invoke(info);
                    _logger.LogTrace("Информация собрана, файл удаляется [" + file + "]!");
                    File.Delete(file);
                    counterForSendUploadFiles++;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, $"Ошибка при сборе статистики из провайдера [{StatType}]");
                }
            }
            _logger.LogTrace($"Найдено [{foundFiles.Length}] подходящих по маске из них отправлено [{counterForSendUploadFiles}]!");
        }

        private IStatCommonObject CollectFileInfo(string pathToStatFile)
        {
            using (var streamFile = File.OpenRead(pathToStatFile))
            {
                using (var packedStreamFile = _gzipModuleOperator.GetPacktedStream(streamFile))
                {
                    StatCommonObject objectForCollecting = new StatCommonObject
                    {
                        Version = VersionOfStat
                    };
                    // The whole file is read into memory through the operator's stream and stored
                    // as one item named StatInGzipAndBase64Info, so memory use grows with the
                    // file's size.
                    objectForCollecting.Add("StatInGzipAndBase64Info", Convert.ToBase64String(packedStreamFile.ConvertStreamToByte()));

                    return objectForCollecting;
                }
            }
        }

        private bool CheckThatFileNeedCollect(string pathToFile)
        {
            var dateTimePart = ExtractDateTime(pathToFile);
            if (!dateTimePart.HasValue)
            {
                return false;
            }

            // Only files whose date stamp differs from today's local date are collected; today's
            // file stays for a later pass.
            return dateTimePart.Value.Date != DateTime.Now.Date;
        }

        private DateTime? ExtractDateTime(string pathToFile)
        {
            var shortFileName = Path.GetFileNameWithoutExtension(pathToFile);
            // The prefix length is the file name with the placeholder formatted as empty and the
            // extension removed. Whatever follows the prefix must be exactly yy.MM.dd, or null is
            // returned and the file is skipped. A name shorter than the prefix makes Substring
            // throw, which the per-file catch logs.
            var indexToStartExtract = Path.GetFileNameWithoutExtension(string.Format(FileMask, "")).Length;
            if (DateTime.TryParseExact(shortFileName.Substring(indexToStartExtract), "yy.MM.dd", CultureInfo.InvariantCulture,DateTimeStyles.None, out var returningObject))
            {
                return returningObject;
            }

            return null;
        }

        private string PrepareFileMaskToSearch()
        {
            // Filling the placeholder with * gives the search pattern for Directory.GetFiles.
            return string.Format(FileMask, "*");
        }
    }
}
