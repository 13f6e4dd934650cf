/*
 * Plain result holders for re-enrolment: a storage that can hold a key container, and the result
 * of a certificate request, in full form with the storage details and in short form with only
 * container name and request bytes.
 */
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Data.ReenroleManager;

namespace IxdeTro.Model.ReenroleManager
{
    internal class StorageInfo : IStorageInfo
    {
        public string Name { get; set; }

        public int Type { get; set; }

        public bool HasSpace { get; set; }

        public string VolumeLabel { get; set; }

        public ITokenInfo TokenInfo { get; set; }
    }

    internal class CertRequestResult : ICertRequestResult
    {
        public string ContainerName { get; set; }

        public byte[] BdRequest { get; set; }

        public string StorageName { get; set; }

        public int StorageType { get; set; }

        public string VolumeLabel { get; set; }
    }

    internal class ShortCertRequestResult : IShortCertRequestResult
    {
        public string ContainerName { get; set; }

        public byte[] BdRequest { get; set; }
    }
}
