using System;
using Common.Interfaces.Support;

namespace UnpackContainer.SupportModel;

/// <summary>
/// Points to a stored file by its internal id. The extension may be null.
/// </summary>
public class ContentInfo : IContentInfo
{
    /// <summary>
    /// Внутрейний id файла
    /// </summary>
    public Guid InternalDocId { get; set; }
    
    /// <summary>
    /// Расширение файла
    /// </summary>
    public string? FileExtention { get; set; }
}
