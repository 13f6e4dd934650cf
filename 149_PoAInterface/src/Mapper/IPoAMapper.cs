namespace PoA.Interface.Mapper
{
    /// <summary>
    /// The mapper that hands each format version on to the IPoAMapperByType registered for it.
    /// </summary>
    public interface IPoAMapper : IPoAMapperBase
    {
    }
}
