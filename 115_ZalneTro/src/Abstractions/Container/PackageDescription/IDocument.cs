namespace ZalneTro.Abstractions.Container.PackageDescription
{
    /// <summary>
    ///     Документ без содержимого
    /// </summary>
    public interface IDocument : IDocumentBase<IDigitalSignature>
    {
    }
}
