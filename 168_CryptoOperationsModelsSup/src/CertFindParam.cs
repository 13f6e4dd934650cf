using CryptoOperations.Interface.Enum;
using System.Security.Cryptography.X509Certificates;

namespace CryptoOperations.Models.Sup
{
    ///<summary>
    ///Параметры для поиска сертификата в хранилище
    ///</summary>
    public class CertFindParam : Interface.Sup.ICertFindParam
    {
        ///<summary>
        ///Метод поиска сертификатов
        ///</summary>
        public CertFindType CertFindType { get; set; }
        ///<summary>
        ///Строка для поиска
        ///</summary>
        public string CertFindData { get; set; }
        ///<summary>
        ///PIN-код для доступа к секретной части контейнера ключей
        ///</summary>
        public string PinToken { get; set; }
    }
}
