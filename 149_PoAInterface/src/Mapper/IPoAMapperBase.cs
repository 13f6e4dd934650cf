/*
 * Maps objects to IPoADocInfo and back for a given FormatVersion; IPoAMapperByType also exposes
 * the FormatType it is tied to.
 */
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Models;

namespace PoA.Interface.Mapper
{
    public interface IPoAMapperBase
    {
        IPoADocInfo Map(FormatVersion formatVersion, object objectToMap);

        object MapFrom(FormatVersion formatVersion, IPoADocInfo objectToMap);
    }

    public interface IPoAMapperByType : IPoAMapperBase
    {
        FormatVersion FormatType { get; }
    }
}
