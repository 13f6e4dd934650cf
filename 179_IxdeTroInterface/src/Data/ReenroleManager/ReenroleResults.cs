using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface.Data.ReenroleManager
{
    /// <summary>
    /// Запрос на сертификат (PKCS#10) и созданный для него контейнер.
    /// </summary>
    public interface IShortCertRequestResult
    {
        string ContainerName { get; }

        byte[] BdRequest { get; }
    }

    public interface ICertRequestResult
    {
        string ContainerName { get; }

        byte[] BdRequest { get; }

        string StorageName { get; }

        /// <summary>
        /// Один из <see cref="KeyStorageTypes"/>.
        /// </summary>
        int StorageType { get; }

        string VolumeLabel { get; }
    }

    /// <summary>
    /// Носитель ключа, на котором можно создать контейнер.
    /// </summary>
    public interface IStorageInfo
    {
        string Name { get; }

        int Type { get; }

        bool HasSpace { get; }

        string VolumeLabel { get; }

        ITokenInfo TokenInfo { get; }
    }

    /// <summary>
    /// Тип носителя ключа, созданного по запросу.
    /// </summary>
    public static class KeyStorageTypes
    {
        public const int Unknown = 0;
        public const int FatType = 1;
        public const int DSType = 2;
        public const int RegistryType = 3;
        public const int HardType = 4;
        public const int ScardType = 5;
    }
}
