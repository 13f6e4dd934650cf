/*
 * Sends a stored electronic power of attorney to its tax department. It loads the record by id,
 * checks that its status is ReadyToSend or Error, and identifies the sender box and signer. It
 * then passes the document to the document sender and writes back either the returned docFlowId or
 * the error text. Every failure is logged and rethrown to the caller.
 */
namespace SendToDepartmentService
{
    using System;
    using System.Threading.Tasks;
    using Common.Interfaces.Enums;
    using DocumentSenderService.Interfaces;
    using Db.Interfaces.Entities.DoverDb;
    using Db.Interfaces.PoADb.Repo;
    using Interfaces;
    using Interfaces.Exc;
    using Microsoft.Extensions.Logging;
    using PoA.Common.BaseTypes.Exceptions;
    using SenderIdentification.Interfaces;
    using Helper.Static.Common;

    /// <summary>
    /// Сервис отправки доверенности в ФНС
    /// </summary>
    public class SendToDepartmentService : ISendToDepartmentService
{
    private readonly ILogger<SendToDepartmentService> _logger;
    
    private readonly ISenderIdentificationService _senderIdentification;
        
    private readonly IDocumentSenderService _documentSender;
        
    /// <summary>
    /// Used both to read the record and to write back the send result or the error state.
    /// </summary>
    private readonly IElectronPoARepo _electronPoaRepo;

    public SendToDepartmentService(IServiceProvider serviceProvider, ILogger<SendToDepartmentService> logger, IElectronPoARepo electronPoaRepo, IDocumentSenderService documentSender, ISenderIdentificationService senderIdentification)
    {
        _logger = logger;
        _electronPoaRepo = electronPoaRepo;
        _documentSender = documentSender;
        _senderIdentification = senderIdentification;
    }

    /// <summary>
    /// Отправка доверенности в налоговый орган
    /// </summary>
    /// <param name="guid">ИД документа в базе данных</param>
    public async Task SendDocumentPoaToIFns(Guid guid)
    {
        _logger.LogInformation($"Отправка доверенности по GUID {guid}");
        // The outer handler also catches the not-found, status and sender-identification
        // exceptions, so each of them is logged before it is rethrown.
        try
        {
            var ePoaData = await _electronPoaRepo.SelectFirsOrDefault(guid);
            if(ePoaData == null)
                throw new PoANotFoundException(guid.ToString());
            // Проверяем статус доверенности
            if (ePoaData.Status != PoAStatus.ReadyToSend && ePoaData.Status != PoAStatus.Error)
                throw new SendCommonException($"Доверенность с id {guid} не имеет статуса 'Ожидает отправки'!");
            // The returned sender info supplies the box name and signer that are logged, and it is
            // passed on to the document sender.
            var senderInfoFromPoA = await _senderIdentification.IdentifySenderByPoA(ePoaData);
            if (senderInfoFromPoA == null)
                throw new SendCommonException($"Не удалось определить отправителя по доверенности {guid}");
            _logger.LogInformation(
                $"Для доверенности {guid} нашли ящик {senderInfoFromPoA.BoxName} и подписанта " +
                $"{senderInfoFromPoA.SignerOfContainer.LastName} {senderInfoFromPoA.SignerOfContainer.Name} {senderInfoFromPoA.SignerOfContainer.Patronymic}");
            // Отправляем доверенность
            try
            {
                // Формируем и отправляем доверенность
                var docFlowId = _documentSender.SendDocumentGetDocFlowId(guid.ToString(), ePoaData.Department, senderInfoFromPoA);
                // SetThatPoASend runs only if sending returned without throwing. If SetThatPoASend
                // itself fails, the inner catch below records the record as Error.
                _logger.LogInformation($"Доверенность {guid} отправлена и ей присвоен docFlowId {docFlowId}");
                // Заполняем доп поля после успешной отправки
                await _electronPoaRepo.SetThatPoASend(ePoaData, docFlowId);
            }
            catch (Exception e)
            {
                var errorTxt = e.GetAllInnerExceptionMessage();
                _logger.LogError(e, $"При отправке доверенности с id {guid} произошла ошибка: {errorTxt}");
                // The Error status is saved before throwing, so a later call passes the status
                // check and the document can be resent.
                await _electronPoaRepo.SetErrorText(ePoaData, PoAStatus.Error, errorTxt);
                // The new exception carries only the message text, and the outer catch logs the
                // failure a second time.
                throw new SendCommonException($"При отправке доверенности с id {guid} произошла ошибка: {errorTxt}");
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, $"При отправке доверенности с id {guid} произошла ошибка!");
            // A bare throw rethrows the same exception object with its original stack trace.
            throw;
        }
    }

    }
}
