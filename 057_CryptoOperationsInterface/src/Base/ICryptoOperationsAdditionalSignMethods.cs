using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Interface.Base
{
    /// <summary>
    /// Every method reads a signed container stream. UnpackSignedFile writes the unpacked content
    /// into the second stream. The two GetCertsFromSign overloads differ only in whether context
    /// settings are passed.
    /// </summary>
    public interface ICryptoOperationsAdditionalSignMethods
    {
        /// <summary> 
        /// Развернуть содержимое подписанного сообщения 
        /// 
        /// На вход подается поток со встроенным контейнером подписи в формате CAdES BES. Данный метод развертывает 
        /// содержимое подписанного сообщения и помещает выделенную информацию в передаваемый в параметре или 
        /// созданный в методе поток данных.
        /// </summary>
        void UnpackSignedFile(System.IO.Stream signData, System.IO.Stream sgnInfoRes);

        /// <summary>
        /// Получить информацию о сертификатах, вшитых в подписанный контейнер 
        /// </summary>
        ICertsData GetCertsFromSign(System.IO.Stream sgnContent);

        /// <summary>
        /// Получить информацию о сертификатах, вшитых в подписанный контейнер 
        /// </summary>
        ICertsData GetCertsFromSign(System.IO.Stream sgnContent, IAdditCryptoParam additCryptoParams);
    }
}
