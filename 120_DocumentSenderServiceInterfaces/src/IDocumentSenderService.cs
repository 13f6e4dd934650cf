/*
 * Declares two operations that any implementation of this service must provide.
 */
using Common.Interfaces.Enums;
using SenderIdentification.Interfaces.Models;

namespace DocumentSenderService.Interfaces
{
    public interface IDocumentSenderService
    {
        /// <summary>
        /// Returns a string result; department uses the DepartmentsType enum from
        /// Common.Interfaces.Enums.
        /// </summary>
        string SendDocumentGetDocFlowId(string idElectronPoa, DepartmentsType department, IInfoForSend senderOrgInfo);
        void SendFssResponse(string containerPath, string headers, string boxname);
    }
}
