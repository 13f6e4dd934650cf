/*
 * Prepares every document of an unpacked package in place. For each document it settles the file
 * name, extracts the zipped source into storage, and sets a visualization content that points at
 * the stored result. Derived classes only supply TypeOfTrans, which SubNotifyFssCommon uses as the
 * factory key to pick a preparer for a transaction type. A failure is logged with that key and
 * rethrown, and documents handled before the failure keep their new values.
 */
using System;
using System.IO;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using UnpackContainer.Interfaces.Specials;
using UnpackContainer.Interfaces.Support;

namespace UnpackContainer.Department.Fss.Edo;

public abstract class PrepareTransBase<T> : IPrepareTrans<T>
    where T : Enum
{
    private readonly ILogger<PrepareTransBase<T>> _logger;
    private readonly IUnpackSupport _unpackSupport;

    protected PrepareTransBase(ILogger<PrepareTransBase<T>> logger, IUnpackSupport unpackSupport)
    {
        _logger = logger;
        _unpackSupport = unpackSupport;
    }

    /// <summary>
    /// Подготовить вложенные документы в пакете
    /// </summary>
    /// <param name="transInfo"></param>
    public void PrepareTransInfo(ITransInfo transInfo)
    {
        try
        {
            foreach (IDoc document in transInfo.PackageDesc.PackageDocs)
            {
                // The name is confirmed first because the unpacked content takes its stored name
                // and extension from it. When the original name is null or empty, the document
                // type's Type string is used instead.
                document.OriginalFileName =
                    _unpackSupport.ConfirmFileName(document.OriginalFileName, document.DocType);
            
                document.UnpactedSourceContent =
                    _unpackSupport.UnpackAndSaveDataFromZip(document.DocSourceContent, document.OriginalFileName);
            
                // The visualization content reuses the unpacked content's InternalDocId instead of
                // storing a second copy. Only its extension is computed here, from the confirmed
                // name.
                document.VisualizeContent = new Content
                {
                    InternalDocId = document.UnpactedSourceContent.InternalDocId,
                    OriginalFileName = document.OriginalFileName,
                    FileExtention = Path.GetExtension(document.OriginalFileName),
                };
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, $"Ошибка при распаковке документа [{TypeOfTrans}]");
            throw;
        }
    }

    /// <summary>
    /// This is the key under which the preparer is registered. Two subclasses that return the same
    /// value would compete for one factory slot.
    /// </summary>
    public abstract T TypeOfTrans { get; }
}
