using CommonModule.Interfaces.PackageDesc.DocDesc;

namespace CryptoOperations.Interfaces.Support
{
    /// <summary>
    /// Чтение и сохранение содержимого документов для криптографии
    /// </summary>
    public interface ICryptoSupport
    {
        string GetContentInBase64FromFileStr(IContent contentInfo);

        IContent SaveContentToFileProvider(string contentToSave);
    }
}
