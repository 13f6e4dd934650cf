/*
 * Asynchronously builds an IPoADocInfo from a NewPoADeclaration request model.
 */
using System.Threading.Tasks;
using PoA.Interface.Models;
using Router.PoA.Models.Request;

namespace PoA.Interface.Operations
{
    public interface IPoACreation
    {
        Task<IPoADocInfo> PreparedPoADate(NewPoADeclaration nePoADeclaration);
    }
}
