/*
 * Asynchronous contract with one operation that takes a Guid and returns a Task carrying no
 * result.
 */
using System;
using System.Threading.Tasks;

namespace SendToDepartmentService.Interfaces
{
    public interface ISendToDepartmentService
    {
        Task SendDocumentPoaToIFns(Guid guid);
    }
}
