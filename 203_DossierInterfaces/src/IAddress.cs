/*
 * Address of an organisation split into parts, each a string: index, region code, type and name
 * pairs for region, area, city, settlement and street, then house, building and flat.
 */
namespace DossierInterfaces
{
    /// <summary>
    /// Structured address of an organisation.
    /// </summary>
    public interface IAddress
    {
        string Index { get; }
        string RegionCode { get; }
        string RegionType { get; }
        string RegionName { get; }
        string AreaType { get; }
        string AreaName { get; }
        string CityType { get; }
        string CityName { get; }
        string SettlementType { get; }
        string SettlementName { get; }
        string StreetType { get; }
        string StreetName { get; }
        string House { get; }
        string Building { get; }
        string Flat { get; }
    }
}
