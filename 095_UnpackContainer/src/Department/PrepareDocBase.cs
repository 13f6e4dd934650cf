/*
 * Runs the same three steps for one document that PrepareTransBase runs for each document of a
 * package: confirm the name, unpack and store the zipped source, and set a visualization content
 * with the same InternalDocId. It then calls SupportOperation, a hook that subclasses may override
 * for extra work. Subclasses supply TypeOfDoc as their key. Unlike PrepareTransBase, this class
 * neither catches nor logs errors.
 */
using System;
using System.IO;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Interfaces.PackageDesc.Common;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using UnpackContainer.Interfaces.Specials;
using UnpackContainer.Interfaces.Support;

namespace UnpackContainer.Department;

/// <summary>
/// Базовая обработка документов
/// </summary>
public abstract class PrepareDocBase<T> : IPrepareDoc<T>
    where T : Enum
{
    private readonly IUnpackSupport _unpackSupport;
    private readonly ILogger<PrepareDocBase<T>> _logger;
    
    protected PrepareDocBase(IUnpackSupport unpackSupport, ILogger<PrepareDocBase<T>> logger)
    {
        _unpackSupport = unpackSupport;
        _logger = logger;
    }
    
    
    /// <summary>
    /// Обработать документ
    /// </summary>
    public void PrepareDocInfo(IDoc docInfo)
    {
        docInfo.OriginalFileName = _unpackSupport.ConfirmFileName(docInfo.OriginalFileName, docInfo.DocType);
        
        docInfo.UnpactedSourceContent = _unpackSupport.UnpackAndSaveDataFromZip(docInfo.DocSourceContent, docInfo.OriginalFileName);
        
        docInfo.VisualizeContent = new Content
        {
            InternalDocId = docInfo.UnpactedSourceContent.InternalDocId,
            OriginalFileName = docInfo.OriginalFileName,
            FileExtention = Path.GetExtension(docInfo.OriginalFileName),
        };
        
        // The hook runs after all three fields are set, so an override can read the confirmed name
        // and both contents.
        SupportOperation(docInfo);
    }

    /// <summary>
    /// The default does nothing, so subclasses that need no extra step leave it as is.
    /// </summary>
    public virtual void SupportOperation(IDoc doc)
    {
        
    }


    public abstract T TypeOfDoc { get; }
}
