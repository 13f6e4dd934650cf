/*
 * Content info extended with a settable original file name.
 */
using Common.Interfaces.Support;

namespace CommonModule.Interfaces.PackageDesc.DocDesc
{
    public interface IContent : IContentInfo
    {
        string OriginalFileName { get; set; }
    }
}
