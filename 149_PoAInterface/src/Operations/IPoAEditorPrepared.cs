/*
 * Asynchronously returns an editor URL for the PoA with the given id.
 */
using System;
using System.Threading.Tasks;

namespace PoA.Interface.Operations
{
    public interface IPoAEditorPrepared
    {
        Task<string> PrepareEditorUrl(Guid poAId);
    }
}
