/*
 * Address of an organization as settable string parts, from postal index down to flat,
 * implementing IAddress. OrgInfoService fills it by deserializing the address response with
 * Json.NET, which binds JSON keys to these property names without regard to case.
 */
using DossierInterfaces;
namespace DossierLoader
{
    /// <summary>
    /// A key missing from the response leaves its property null, so code reading an address must
    /// allow for null parts.
    /// </summary>
    class FullAddress : IAddress
    {

        #region Implement Properties IAdress

        public string Index
        {
            get;
            set;
        }
        public string RegionCode
        {
            get;
            set;
        }
        public string RegionType
        {
            get;
            set;
        }
        public string RegionName
        {
            get;
            set;
        }
        public string AreaType
        {
            get;
            set;
        }
        public string AreaName
        {
            get;
            set;
        }
        public string CityType
        {
            get;
            set;
        }
        public string CityName
        {
            get;
            set;
        }
        public string SettlementType
        {
            get;
            set;
        }
        public string SettlementName
        {
            get;
            set;
        }
        public string StreetType
        {
            get;
            set;
        }
        public string StreetName
        {
            get;
            set;
        }
        public string House
        {
            get;
            set;
        }
        public string Building
        {
            get;
            set;
        }
        public string Flat
        {
            get;
            set;
        }

        #endregion
    }
}
