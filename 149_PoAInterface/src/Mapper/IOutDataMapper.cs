/*
 * Converts IPoADocInfo items into PoADeclaration objects, either one at a time or as a list.
 */
using System.Collections.Generic;
using PoA.Interface.Models;
using Router.PoA.Models.Response.Sup;

namespace PoA.Interface.Mapper
{
    public interface IOutDataMapper
    {
        List<PoADeclaration> Map(List<IPoADocInfo> input);

        PoADeclaration Map(IPoADocInfo input);
    }
}
