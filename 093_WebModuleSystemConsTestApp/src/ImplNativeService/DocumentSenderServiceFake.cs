/*
 * Implements IDocumentSenderService only so the container can resolve it. SendDocumentGetDocFlowId
 * and SendFssResponse both throw NotImplementedException, so any flow that reaches them fails with
 * that exception.
 */
using Common.Interfaces.Enums;
using DocumentSenderService.Interfaces;
using SenderIdentification.Interfaces.Models;
using System;

namespace WebModuleSystem.Cons.TestApp.ImplNativeService
{
    public class DocumentSenderServiceFake : IDocumentSenderService
    {
        public string SendDocumentGetDocFlowId(string idElectronPoa, DepartmentsType department, IInfoForSend senderOrgInfo)
        {
            throw new NotImplementedException();
        }

        public void SendFssResponse(string containerPath, string headers, string boxname)
        {
            throw new NotImplementedException();
        }
    }
}
