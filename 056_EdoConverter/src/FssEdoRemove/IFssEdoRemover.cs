/*
 * Contract for the Fss EDO removal that FssEdoRemoverWorker resolves and awaits.
 */
using System.Threading.Tasks;

namespace EdoConverter.FssEdoRemove
{
    public interface IFssEdoRemover
    {
        public Task RemoveAsync();
    }
}
