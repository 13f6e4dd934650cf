/*
 * Refreshes stored electronic power-of-attorney records from a remote document service and
 * advances their status. UpdateDocFromOsForAll selects every record in one of four statuses and
 * passes each to Update, and UpdateById does the same for a single record. Update authenticates
 * with the credentials of the record's box, reads the remote document attributes and hands over to
 * DownloadAndExtractContent. That method downloads the package, extracts its files, and runs
 * OperateWithMainDoc, SaveAttach and OperateWithSign in that order on the same in-memory record,
 * because each step reads what the previous one set. Attachments are kept in a separate storage
 * repository keyed by the record id, and the record itself is saved once at the end of the pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Exceptions;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.PoADb.Repo;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.OsIntegration;
using ExternalService.Interface.OsIntegration.Models;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Common.BaseTypes.Exceptions;
using PoA.Interface.Models;
using PoA.Interface.Operations;
using PoA.Interface.StorageAdapter;

namespace PoA.Services.Impl.Operations
{
    public class PoADocLoadFromImportLoader : IPoADocLoadFromImportLoader
    {
        private readonly ILogger<PoADocLoadFromImportLoader> _logger;
        
        private readonly IOsAuthService _osAuthService;
        private readonly IOsExport _osExport;
        private readonly IOsContainerProvider _containerProvider;
        
        private readonly IFormatProviderFactory _formatProviderFactory;
        private readonly IBasedOnGenerator _basedOnGenerator;
        
        private readonly IElectronPoARepo _electronPoARepo;
        private readonly IBoxesRepo _boxesRepo;
        private readonly IFnsOnDovStorageRepo _fnsOnDovStorageRepo;
        
        /// <summary>
        /// Update searches the remote document's comment for this fixed phrase, ignoring case.
        /// </summary>
        private readonly string _onlineSignContentComment = "Подписан представляемым лицом";

        public PoADocLoadFromImportLoader(
            ILogger<PoADocLoadFromImportLoader> logger,
            IOsAuthService osAuthService,
            IOsExport osExport,
            IOsContainerProvider containerProvider,
            IFormatProviderFactory formatProviderFactory,
            IBasedOnGenerator basedOnGenerator,
            IPowerOfAttorneyRepo powerOfAttorneyRepo,
            IElectronPoARepo electronPoARepo,
            IBoxesRepo boxesRepo, 
            IFnsOnDovStorageRepo fnsOnDovStorageRepo)
        {
            _logger = logger;
            
            _osAuthService = osAuthService;
            _osExport = osExport;
            _containerProvider = containerProvider;
            
            _formatProviderFactory = formatProviderFactory;
            _basedOnGenerator = basedOnGenerator;
            
            _electronPoARepo = electronPoARepo;
            _boxesRepo = boxesRepo;
            _fnsOnDovStorageRepo = fnsOnDovStorageRepo;
        }

        #region Public

        /// <summary>
        /// Загрузка всех документов електронных доверенностей
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        public async Task UpdateDocFromOsForAll(CancellationToken cancellationToken = default)
        {
            // Any exception ends the rest of the loop and is only logged, so callers never see a
            // failure from this method. This includes cancellation and a DbIsLockedException
            // rethrown by Update.
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Selects the same four statuses that CheckStatusAboutPoA accepts. Records moved
                // to DocSignsAdded leave this set and are no longer polled.
                var electronPoAs = await _electronPoARepo.FindAllByWhereAsync(q =>
                    q.Status == PoAStatus.NewDoc ||
                    q.Status == PoAStatus.DocCheckError ||
                    q.Status == PoAStatus.DocCheckSuccess ||
                    q.Status == PoAStatus.DocNotifyReceiveWaitSign);
                if (electronPoAs.Count == 0)
                {
                    _logger.LogTrace("Не найдено ничего для обработки");
                    return;
                }

                _logger.LogInformation($"Обновим статусы с ТК на документы в количестве [{electronPoAs.Count}]");
                foreach (var electronPoA in electronPoAs)
                {
                    // Cancellation is checked between records, so the record in progress always
                    // finishes its pass.
                    cancellationToken.ThrowIfCancellationRequested();
                    await Update(electronPoA);
                }

                _logger.LogInformation("Обновление статусов закончено");
            }
            catch (Exception e)
            {
                _logger.LogInformation(e, "Ошибка при обновлении статусов из ТК");
            }
        }

        /// <summary>
        /// Обновление по идентификатору
        /// </summary>
        /// <param name="electronPoAId">Идентификатор электронной доверенности</param>
        /// <param name="cancellationToken">Токен отмены</param>
        public async Task UpdateById(Guid electronPoAId, CancellationToken cancellationToken = default)
        {
            // Unlike the batch method, this loads a record of any status and lets exceptions
            // escape. A missing id raises PoANotFoundException, and Update itself skips statuses
            // outside the polled four.
            var electronPoA = await _electronPoARepo.SelectFirsOrDefault(electronPoAId);
            if (electronPoA == null)
            {
                throw new PoANotFoundException(electronPoAId.ToString());
            }
            
            cancellationToken.ThrowIfCancellationRequested();
            await Update(electronPoA);
        }

        #endregion

        #region Private

        private async Task Update(ElectronPoA electronPoA)
        {
            try
            {
                // This guard matters for UpdateById, which does not filter by status.
                if (CheckStatusAboutPoA(electronPoA.Status) == false)
                {
                    return;
                }

                // Without a package chain id or an IdOs there is nothing to fetch remotely, so the
                // record is left untouched.
                if (electronPoA.PackageChainId == null)
                {
                    return;
                }

                // Credentials are per box. The record's BoxName selects the login and password,
                // and the resulting session token is carried by every later remote call in this
                // pass.
                var (login, password) = await _boxesRepo.LoadLoginAndPassword(electronPoA.BoxName);
                var sessionToken = await _osAuthService.AuthByLoginAndPassword(login, password);

                if (electronPoA.IdOs == null)
                {
                    _logger.LogWarning("electronPoA.IdOs is null");
                    return;
                }
                
                // The attributes supply the remote LastUpdate stamp and the Comment used below and
                // inside DownloadAndExtractContent.
                var attributes = await _osExport.LoadDocAttribute(sessionToken, electronPoA.PackageChainId.Value, electronPoA.IdOs.Value);

                // Download, extraction and saving of the record all happen inside this call.
                await DownloadAndExtractContent(electronPoA, sessionToken, attributes);

                if (string.IsNullOrEmpty(attributes.Comment))
                {
                    if (electronPoA.LastOsUpdate == attributes.LastUpdate)
                    {
                        _logger.LogInformation("Даты обновления одинаковы!");
                        return;
                    }
                }
                else
                {
                    if (attributes.Comment.Contains(_onlineSignContentComment, StringComparison.InvariantCultureIgnoreCase) == false &&
                        electronPoA.LastOsUpdate == attributes.LastUpdate)
                    {
                        _logger.LogInformation("Даты обновления одинаковы!");
                        return;
                    }
                }
            }
            catch (DbIsLockedException)
            {
                // A locked database is rethrown rather than logged. The batch loop then stops
                // instead of trying the next record against the same lock.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure is logged and the record is not saved in this pass.
                _logger.LogError(e, "Неожиданная ошибка при работе с данными");
            }
        }
        
        /// <summary>
        /// Загрузка и работа с контентом
        /// </summary>
        /// <param name="electronPoA">Eектронная доверенность</param>
        /// <param name="sessionToken">Токен сессии</param>
        /// <param name="attributes">Значение свойств</param>
        private async Task DownloadAndExtractContent(ElectronPoA electronPoA, string sessionToken, IDocAttribute attributes)
        {
            // The package stream is owned here and disposed in the finally block below, whether
            // extraction succeeds or fails.
            var resStream = await _osExport.DownloadPackage(sessionToken, electronPoA.PackageChainId);
            try
            {
                // The remote timestamp is stored even when the package holds no main file.
                electronPoA.LastOsUpdate = attributes.LastUpdate;
                
                // Extraction writes files to disk. Each OsExportedFile carries its path and an
                // OsImportType that picks out the main image, the attachment or the signature, and
                // only the first file of each type is used.
                var resOfExport = await _containerProvider.ExportFileFromContainer(resStream);
                
                _logger.LogInformation($"Из пакета документа было вытащено [{resOfExport.Count}]  документов.");
                // Order matters here. OperateWithMainDoc sets the status from schema validation,
                // SaveAttach reports whether the package brought its own attachment, and
                // OperateWithSign reads both.
                await OperateWithMainDoc(electronPoA, attributes,
                    resOfExport.FirstOrDefault(q => q.TypeOfOsImport == OsImportType.MainImage));
                var isSaveAttach = await SaveAttach(electronPoA,
                    resOfExport.FirstOrDefault(q => q.TypeOfOsImport == OsImportType.AttachmentImage));
                await OperateWithSign(electronPoA,
                    resOfExport.FirstOrDefault(q => q.TypeOfOsImport == OsImportType.MainImageSignature),
                    isSaveAttach);

                // Temporary files are deleted only after every reader above has finished. A failed
                // delete is logged and does not stop the save.
                foreach (var exportedFile in resOfExport)
                {
                    try
                    {
                        File.Delete(exportedFile.PathToFile);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, $"Ошибка при удалении файла [{exportedFile.PathToFile}]");
                    }
                }
            }
            finally
            {
                if (resStream != null)
                {
                    await resStream.DisposeAsync();
                }
            }
            
            _logger.LogInformation($"Обновляем инфу по записи [{electronPoA.Id}]");
            // The record is saved once per pass, after all three handlers have changed it in
            // memory.
            await _electronPoARepo.UpdateAsync(electronPoA);
        }

        /// <summary>
        /// Работа с основным документом
        /// </summary>
        /// <param name="electronPoA">Электронная доверенность</param>
        /// <param name="attributes">Атрибуты</param>
        /// <param name="mainFile">Основной файл</param>
        private async Task OperateWithMainDoc(
            ElectronPoA electronPoA, 
            IDocAttribute attributes, 
            OsExportedFile mainFile)
        {
            // Without a main file, the status, XML and party fields keep their previous values.
            if (mainFile == null)
            {
                _logger.LogInformation("Не найдено файла доверенности");
                return;
            }
            
            // The bytes are read once and reused for both FileXml and GetDocInfoFromFormat. The
            // schema check opens its own stream on the same path.
            var bytes = await File.ReadAllBytesAsync(mainFile.PathToFile);

            electronPoA.FileXml = bytes;
            electronPoA.FileName = mainFile.FileName;

            electronPoA.LastOsUpdate = attributes.LastUpdate;

            // Cleared first so that error text from an earlier failed check does not survive a
            // passing one.
            electronPoA.ErrorText = "";
            
            // Validation and field extraction always use the Dover5_09 format provider.
            var formatProvider = _formatProviderFactory.LoadProvider(FormatVersion.Dover5_09);
            
            bool schemaValidation;
            await using (var stream = new FileStream(mainFile.PathToFile, FileMode.Open, FileAccess.Read))
            {
                string fullMessageError;
                (schemaValidation, fullMessageError) = formatProvider.ValidateBySchemaWithAllErrorText(stream);
                if (schemaValidation == false) 
                {
                    electronPoA.ErrorText = fullMessageError;
                }
            }

            _logger.LogInformation($"Результат проверки файла по схеме [{schemaValidation}] [{mainFile.FileName}]");
            
            // Fields are copied only when the parser returns them. A missing To or From, or a null
            // date, keeps the stored value, while Number is overwritten even when null.
            var info = formatProvider.GetDocInfoFromFormat(bytes);
            if (info != null)
            {
                if (info.To != null)
                {
                    electronPoA.RepresentativeInn = info.To.OrgInn;
                    electronPoA.RepresentativeKpp = info.To.OrgKpp;
                    electronPoA.RepresentativeName = info.To.OrgName;
                }

                if (info.From != null)
                {
                    electronPoA.PrincipalInn = info.From.OrgInn;
                    electronPoA.PrincipalKpp = info.From.OrgKpp;
                    electronPoA.PrincipalName = info.From.OrgName;
                }

                if (info.ExpireDate != null)
                {
                    electronPoA.ExpireDate = info.ExpireDate.Value;
                }

                if (info.BeginDate != null)
                {
                    electronPoA.BeginDate = info.BeginDate.Value;
                }

                electronPoA.Number = info.Number;
            }
            
            // Schema validity alone decides the status. A passing main file moves a DocCheckError
            // record to DocCheckSuccess, and a failing one moves any polled record to
            // DocCheckError.
            electronPoA.Status = schemaValidation ? PoAStatus.DocCheckSuccess : PoAStatus.DocCheckError;
        }

        /// <summary>
        /// Работа с подписью
        /// </summary>
        /// <param name="electronPoA">Электронная доверенность</param>
        /// <param name="fileSign">Файл</param>
        /// <param name="contains">Флаг содержания прикрепленной онДоВ</param>
        private async Task OperateWithSign(
            ElectronPoA electronPoA, 
            OsExportedFile fileSign,
            bool contains)
        {
            // For example, take a DocCheckSuccess record whose package holds a valid main file but
            // no signature and no attachment, and whose two INNs are equal. It ends this pass in
            // DocNotifyReceiveWaitSign with a converted attachment stored. A later pass whose
            // package includes a signature moves it to DocSignsAdded.
            if (fileSign != null)
            {
                _logger.LogInformation("Найден файл подписи!" + fileSign.FileName);
                // A signature is accepted only when the main file passed validation in this pass,
                // or when no main file came and the record is still waiting for a signature. The
                // status then becomes DocSignsAdded, which the poller no longer selects.
                if (electronPoA.Status == PoAStatus.DocCheckSuccess || electronPoA.Status == PoAStatus.DocNotifyReceiveWaitSign)
                {
                    // мы можем обновить подпись
                    electronPoA.ErrorText = "";
                    electronPoA.SignFile = await File.ReadAllBytesAsync(fileSign.PathToFile);
                    electronPoA.Status = PoAStatus.DocSignsAdded;
                }
                else
                {
                    // In any other status the signature bytes are discarded and only the event is
                    // logged.
                    _logger.LogCritical($"Файл не соответсвует схеме поэтом подпись сохранена не будет [{fileSign.FileName}]");
                }
            }
            else if (electronPoA.Status == PoAStatus.DocCheckSuccess && electronPoA.RepresentativeInn?.Equals(electronPoA.PrincipalInn) == true)
            {
                _logger.LogTrace("Доверенность требует подписи локально ибо инн совпадает ! [" + electronPoA.PrincipalInn + "]");
                electronPoA.ErrorText = "";
                electronPoA.Status = PoAStatus.DocNotifyReceiveWaitSign;
                
                // An attachment is generated from the main XML only when the package brought none,
                // so a supplied attachment is never overwritten by a converted one.
                if (contains == false)
                {
                    await ConvertOnDovelToOnDov(electronPoA);
                }
            } 
        }

        /// <summary>
        /// Конвертация OnDovel в OnDov
        /// </summary>
        /// <param name="electronPoA">Электронная доверенность</param>
        private async Task ConvertOnDovelToOnDov(ElectronPoA electronPoA)
        {
            try
            {
                _logger.LogInformation("Создаем OnDov на основе OnDovel для сохранения!");
                // CreateNewByteArray takes the stored main XML and returns a tuple whose second
                // item is saved as the attachment. The attachment's name is derived from the main
                // file's name using the same two formats.
                var (_, fileForSign) = _basedOnGenerator.CreateNewByteArray(FormatVersion.Dover5_09, FormatVersion.Dovel5_10, electronPoA.FileXml);
                
                var fileName = _basedOnGenerator.CreateFileName(
                    FormatVersion.Dover5_09,
                    FormatVersion.Dovel5_10,
                    electronPoA.FileName);

                await SaveAttach(electronPoA.Id, fileName, fileForSign);
            }
            catch (Exception e)
            {
                // The error is swallowed, so a failed conversion still lets
                // DownloadAndExtractContent save the status change.
                _logger.LogError(e, $"Ошибка при создании OnDov на основе OnDovel!");
            }
        }
        
        /// <summary>
        /// Сохранение приложения
        /// </summary>
        /// <param name="electronPoA">Электронная доверенность</param>
        /// <param name="attach">Приложение</param>
        /// <returns>Результат</returns>
        private async Task<bool> SaveAttach(ElectronPoA electronPoA, OsExportedFile attach)
        {
            // Returns whether the package supplied an attachment. OperateWithSign uses this flag
            // to decide whether to convert.
            if (attach != null)
            {
                await SaveAttach(electronPoA.Id, attach.FileName,  await File.ReadAllBytesAsync(attach.PathToFile));
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Сохранение приложения
        /// </summary>
        /// <param name="idElectron">Идентификатор файла</param>
        /// <param name="fileName">Имя оригинального файла</param>
        /// <param name="fileContent">Контент фала</param>
        private async Task SaveAttach(Guid idElectron, string fileName, byte[] fileContent)
        {
            // Inserts or updates by PoA id. The first matching storage row is updated, otherwise a
            // new row with a fresh GUID is inserted, so repeated passes replace the attachment
            // instead of adding copies.
            var attach = await _fnsOnDovStorageRepo.GetFirstWhereAsync(q => q.IdElectron == idElectron);
            if (attach == null)
            {
                await _fnsOnDovStorageRepo.InsertAsync(
                    new FnsOnDovStorage
                    {
                        FileName = fileName,
                        Id = Guid.NewGuid(),
                        FileXml = fileContent,
                        IdElectron = idElectron
                    });
            }
            else
            {
                attach.FileName = fileName;
                attach.FileXml = fileContent;
                await _fnsOnDovStorageRepo.UpdateAsync(attach);
            }
        }

        /// <summary>
        /// Проверка статуса
        /// </summary>
        /// <param name="status">Статус</param>
        private bool CheckStatusAboutPoA(PoAStatus status)
        {
            // This list must stay in step with the status filter in UpdateDocFromOsForAll, and
            // UpdateById relies on it alone.
            if (status == PoAStatus.NewDoc 
                || status == PoAStatus.DocCheckSuccess 
                || status == PoAStatus.DocNotifyReceiveWaitSign 
                || status == PoAStatus.DocCheckError)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
