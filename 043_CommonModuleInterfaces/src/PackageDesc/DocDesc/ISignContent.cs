using Common.Interfaces.Support;

namespace CommonModule.Interfaces.PackageDesc.DocDesc
{
    /// <summary>
    /// Information about signature
    /// </summary>
    public interface ISignContent : IContent, IContentInfo
    {
        /// <summary>
        /// Data about signer role
        /// </summary>
        string Role { get; set; }
    }
}
