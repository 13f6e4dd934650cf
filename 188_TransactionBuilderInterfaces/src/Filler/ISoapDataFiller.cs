/*
 * Builds the data for signing a SOAP message from the filler's input data.
 */
using CommonModule.Interfaces.Input.SignSoapData;
using TransactionBuilder.Interfaces.Dto.AppendData;

namespace TransactionBuilder.Interfaces.Filler
{
    public interface ISoapDataFiller
    {
        ISignSoapData SignDataAboutSoap(IDataForSoapFiller dataForFill);
    }
}
