using Common.Interfaces.Enums;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.PackageDesc.Common;

namespace TransactionBuilder.DocInfoFillers
{
    ///<summary>
    /// Базовый класс для конфигурации документа в ФСС. Позволяет настроить конфигурацию в один метод для кадого документа
    ///</summary>
    public class FssDocInfoFillerBase
    {
        /// <summary>
        /// The doc type code and description are fixed by the constructor and written together as
        /// DocType.
        /// </summary>
        protected int DocTypeForCreate;

        protected string DocTypeForCreateDesc;

        /// <summary>
        /// Тип контента
        /// </summary>
        public string ContentType;
        /// <summary>
        /// Сжимать файл
        /// </summary>
        public bool ToCompress;

        /// <summary>
        /// Зашифровать файл
        /// </summary>
        public bool ToEncrypt;

        /// <summary>
        /// Тип подписи файла
        /// </summary>
        public SignFormat SignFormat;

        /// <summary>
        /// Тип сжатия файла
        /// </summary>
        public ZipContentType CompressFormat;
        /// <summary>
        /// Оригинальное имя файла
        /// </summary>
        public string OriginalFileName;

        public FssDocInfoFillerBase(int docTypeForCreate, string docTypeForCreateDesc)
        {
            DocTypeForCreateDesc = docTypeForCreateDesc;
            DocTypeForCreate = docTypeForCreate;
        }
        /// <summary>
        /// Overwrites every listed field of docInfo. Any public field left unset is written as its
        /// default: null, false or the enum's zero value.
        /// </summary>
        public void Fill(IDoc docInfo)
        {
            docInfo.ContentType = ContentType;
            docInfo.IsCompressed = ToCompress;
            docInfo.IsEncrypted = ToEncrypt;
            docInfo.SignFormat = SignFormat;
            docInfo.CompresFormat = CompressFormat;
            docInfo.OriginalFileName = OriginalFileName;
            // A new TypeOf is created per call, so documents never share a DocType instance.
            docInfo.DocType = new TypeOf
            {
                TypeInCode = DocTypeForCreate,
                Type = DocTypeForCreateDesc
            };
        }
    }
}
