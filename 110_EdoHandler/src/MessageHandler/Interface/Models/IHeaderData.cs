using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// Input of the mail header of an outgoing container.
    /// </summary>
    public interface IHeaderData
    {
        IContainer Container { get; }

        string From { get; }

        string To { get; }

        Dictionary MainDocDictionary { get; }

        string ParentMid { get; }

        string RegNum { get; }
    }
}
