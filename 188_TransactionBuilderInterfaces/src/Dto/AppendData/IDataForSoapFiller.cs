using System.Collections.Generic;

namespace TransactionBuilder.Interfaces.Dto.AppendData
{
    /// <summary>
    /// Исходные данные для заполнения сведений о SOAP-подписи.
    /// </summary>
    public interface IDataForSoapFiller
    {
        Dictionary<string, string> SourceDataAboutInputData { get; }

        List<string> FindedInternalData { get; }

        string ActorPrefix { get; }

        string IdAboutBlock { get; }
    }
}
