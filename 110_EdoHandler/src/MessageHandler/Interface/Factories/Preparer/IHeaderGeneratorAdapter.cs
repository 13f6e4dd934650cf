/*
 * Contract for synchronously generating a HeaderGeneratedResult from IHeaderData.
 */
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Models.HeaderGenerator;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer
{
    internal interface IHeaderGeneratorAdapter
    {
        HeaderGeneratedResult Generate(IHeaderData headerData);
    }
}
