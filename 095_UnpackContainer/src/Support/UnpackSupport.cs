/*
 * Extracts the first file from a stored zip document and saves it to storage as new content with a
 * fresh Guid. One overload returns the extraction descriptor and hands back the new content
 * through out; the other returns only the content. ConfirmFileName supplies the names: it uses the
 * given name, or the document type's Type string when the name is null or empty, and passes the
 * extension (".xml" by default) to ConcatFileNameWithExtIfNeded.
 */
using System;
using System.IO;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using FileProvider.Interfaces;
using Helper.Module.Interfaces;
using Helper.Module.Interfaces.Support;
using Helper.Static;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using UnpackContainer.Interfaces.Support;

namespace UnpackContainer.Support;

public class UnpackSupport : IUnpackSupport
{
    private readonly ILogger<UnpackSupport> _logger;
    private readonly IFileProvider _fileProvider;
    private readonly IZipModuleOperator _zipOperator;

    public UnpackSupport(
        ILogger<UnpackSupport> logger, 
        IFileProvider fileProvider,
        IZipModuleOperator zipOperator)
    {
        _logger = logger;
        _fileProvider = fileProvider;
        _zipOperator = zipOperator;
    }
    
    public IZipDescFile UnpackAndSaveDataFromZip(
        IContent sourceContent, 
        out IContent createdContent,
        string fileName,
        string ext = "")
    {
        try
        {
            using (var sourceStream = _fileProvider.GetDocStream(sourceContent))
            {
                // Only the first file of the zip is taken; any other entries are ignored.
                var data = _zipOperator.GetFirstOfFileFromZip(sourceStream);
                var destFileName = fileName.ConcatFileNameWithExtIfNeded(ext);
                
                // Every call creates new content with a new Guid, so unpacking the same source
                // twice stores two separate copies.
                createdContent = new Content
                {
                    FileExtention = Path.GetExtension(destFileName),
                    InternalDocId = Guid.NewGuid(),
                    OriginalFileName = destFileName
                };
                
                // The extracted stream is saved before returning. The caller receives the
                // descriptor and is responsible for disposing it.
                _fileProvider.SaveDocToStorage(createdContent, data.SourceStream);
                
                return data;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Ошибка при распаковке документа!");
            throw;
        }
    }

    public IContent UnpackAndSaveDataFromZip(
        IContent sourceContent, 
        string fileName,
        string ext = "")
    {
        // The descriptor is disposed when this method ends, after createdContent has been set, so
        // only the stored content is returned.
        using var data = UnpackAndSaveDataFromZip(sourceContent, out var createdContent, fileName, ext);
        return createdContent;
    }

    /// <summary>
    /// Взять имя файла с расширением
    /// </summary>
    /// <param name="sourceName"></param>
    /// <param name="typeOf"></param>
    /// <param name="ext"></param>
    /// <returns></returns>
    public string ConfirmFileName(string? sourceName, ITypeOf typeOf, string ext = ".xml")
    {
        // The document type name is used only as a fallback. A null or empty sourceName takes the
        // typeOf.Type path.
        if(!string.IsNullOrEmpty(sourceName)) 
            return sourceName.ConcatFileNameWithExtIfNeded(ext);
        return typeOf.Type.ConcatFileNameWithExtIfNeded(ext);
    }
}
