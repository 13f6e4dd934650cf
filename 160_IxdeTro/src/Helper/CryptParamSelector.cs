using NativeLibs.Interfaces.CommonObject.CommonStructure;

namespace IxdeTro.Helper
{
    /// <summary>
    /// Алгоритмы и тип провайдера по алгоритму открытого ключа сертификата. Ключ, не относящийся к
    /// ГОСТ Р 34.10-2012, считается ключом ГОСТ Р 34.10-2001.
    /// </summary>
    internal class CryptParamSelector
    {
        /// <summary>
        /// OID алгоритма хэширования.
        /// </summary>
        public string OidHashAlgorithm { get; private set; }

        /// <summary>
        /// Идентификатор алгоритма хэширования в провайдере.
        /// </summary>
        public int HashAlgorithm { get; private set; }

        /// <summary>
        /// Тип провайдера.
        /// </summary>
        public int ProvType { get; private set; }

        /// <summary>
        /// Алгоритм эфемерного ключа согласования.
        /// </summary>
        public int KeyAlgorithm { get; private set; }

        public void InitializeCryptParams(CERT_INFO certInfo)
        {
            switch (certInfo.SubjectPublicKeyInfo.Algorithm.pszObjId)
            {
                case "1.2.643.7.1.1.1.1":
                    OidHashAlgorithm = "1.2.643.7.1.1.2.2";
                    HashAlgorithm = 0x8021;
                    ProvType = 80;
                    KeyAlgorithm = 0xAA47;
                    break;
                case "1.2.643.7.1.1.1.2":
                    OidHashAlgorithm = "1.2.643.7.1.1.2.3";
                    HashAlgorithm = 0x8022;
                    ProvType = 81;
                    KeyAlgorithm = 0xAA43;
                    break;
                default:
                    OidHashAlgorithm = "1.2.643.2.2.9";
                    HashAlgorithm = 0x801E;
                    ProvType = 75;
                    KeyAlgorithm = 0xAA25;
                    break;
            }
        }
    }
}
