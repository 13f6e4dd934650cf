using CommonModule.Interfaces.PackageDesc;

namespace PackContainer.Interfaces.Support
{
    /// <summary>
    /// Prepares the documents of a package before it is packed.
    /// </summary>
    public interface IPrepareDoc
    {
        void ZipDocFromPackage(IPackageDesc packageDesc);
    }
}
