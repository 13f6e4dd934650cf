using System.Threading.Tasks;

namespace EdoHandler.Regulations.Interfaces.Handlers
{
    /// <summary>
    /// Converts an incoming fund document and sends the reading confirmation for it.
    /// </summary>
    public interface IFssResponseSender
    {
        Task SendResponse(string xmid, string boxName);

        Task ConvertEdo(string xmid, string boxName);

        Task<NeedSendResponseState> NeedSendResponseFss(string xmid, string boxName);
    }
}
