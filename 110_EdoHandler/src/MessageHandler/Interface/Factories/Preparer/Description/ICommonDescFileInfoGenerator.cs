using EdoHandler.Regulations.Models.DescGenerator;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Description
{
    /// <summary>
    /// Collects the common data of a description document.
    /// </summary>
    public interface ICommonDescFileInfoGenerator
    {
        CommonDescFileInfo Get(IContainer container, Dictionary mainDictOfDoc);
    }
}
