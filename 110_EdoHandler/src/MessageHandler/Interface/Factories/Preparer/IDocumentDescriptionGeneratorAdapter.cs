using System.Threading.Tasks;
using EdoHandler.Regulations.Models.DirectionsInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer
{
    /// <summary>
    /// Генератор файлов описаний документов в формате <see cref="IDocumentWithContent"/>
    /// </summary>
    internal interface IDocumentDescriptionGeneratorAdapter
    {
        /// <summary>
        /// Сгенерировать список описаний для документов из контейнера
        /// </summary>
        /// <param name="container">Контейнер, для которого требуется создать описания для документов</param>
        /// <param name="mainDictionary">Словарь основного документа</param>
        Task<IDocumentWithContent> GenerateDescFileInfo(IContainer container, 
            Dictionary mainDictionary);

        /// <summary>
        /// Doctype102101 /Doctype102102
        /// </summary>
        /// <param name="container">контейнер</param>
        /// <param name="mainDictionary">Основной словарь</param>
        /// <param name="directionInfo">Направление</param>
        Task AddSecondDescriptionDocPfRSocFundOnlyNeedRefactoring(
            IContainer container, Dictionary mainDictionary, 
            DirectionInfo directionInfo);
    }
}
