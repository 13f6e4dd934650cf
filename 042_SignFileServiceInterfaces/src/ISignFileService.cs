/*
 * Declares one asynchronous operation that signs the item identified by a Guid.
 */
using System;
using System.Threading.Tasks;

namespace SignFileService.Interfaces
{
    public interface ISignFileService
    {
        Task SignPoa(Guid guidPoa);
    }
}
