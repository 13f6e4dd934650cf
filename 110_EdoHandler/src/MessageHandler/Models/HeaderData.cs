/*
 * Filled by OutputMessageHandler.CreateHeaderData and passed to the header generator: the
 * container, sender and recipient e-mails, main document dictionary, a parent mid that is null for
 * first containers, and a registration number.
 */
using EdoHandler.MessageHandler.Interface.Models;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Models
{
    class HeaderData : IHeaderData
    {
        public IContainer Container { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public Dictionary MainDocDictionary { get; set; }

        public string ParentMid { get; set; }

        public string RegNum { get; set; }
    }
}
