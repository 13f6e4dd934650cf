using System.Collections.Generic;
using TransactionBuilder.Interfaces.Dto.AppendData;

namespace TransactionBuilder.Dto
{
    /// <summary>
    /// Класс реализующий интерфейс IDataForSoapFiller 
    /// </summary>

    public class DataForSoapFiller : IDataForSoapFiller
    {
        /// <summary>
        /// Внутренние данные для заполнения
        /// </summary>
        public Dictionary<string, string> SourceDataAboutInputData { get; set; }
        
        /// <summary>
        /// Найденнные внутренние данные In
        /// </summary>
        public List<string> FindedInternalData { get; set; }
        
        /// <summary>
        /// Префикс для данных действия 
        /// </summary>
        public string ActorPrefix { get; set; }
        
        /// <summary>
        /// Идентификатор тэга который требуется подписать
        /// </summary>
        public string IdAboutBlock { get; set; }
    }
}
