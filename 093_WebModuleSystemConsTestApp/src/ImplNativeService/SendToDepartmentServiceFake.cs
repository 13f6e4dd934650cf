/*
 * SendDocumentPoaToIFns throws NotImplementedException for every GUID; the class exists so
 * ISendToDepartmentService resolves.
 */
using SendToDepartmentService.Interfaces;
using System;
using System.Threading.Tasks;

namespace WebModuleSystem.Cons.TestApp.ImplNativeService
{
    public class SendToDepartmentServiceFake : ISendToDepartmentService
    {
        public Task SendDocumentPoaToIFns(Guid guid)
        {
            throw new NotImplementedException();
        }
    }
}
