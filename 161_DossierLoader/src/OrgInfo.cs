/*
 * Organization record implementing IOrgInfo. OrgInfoService fills its string properties by
 * deserializing one item of the model-list response. It sets the interface-typed Leader and
 * FullAddress afterwards, either from separate requests or from the full name.
 */
using DossierInterfaces;

namespace DossierLoader
{
    internal class OrgInfo:IOrgInfo
    {

        #region Implement Properties
        public string id
        {
            get;
            set;
        }

        public string opfId
        {
            get;
            set;
        }

       public string ShortName
        {
            get;
            set;
        }

        /// <summary>
        /// For a 12-character INN, OrgInfoService splits this on spaces into last, first and
        /// optional middle name, so it must have at least two words.
        /// </summary>
        public string FullName
        {
            get;
            set;
        }

        public string inn
        {
            get;
            set;
        }

        public string Kpp
        {
            get;
            set;
        }

        /// <summary>
        /// OrgInfoService sends this as the id parameter of the leader and address requests, for an
        /// INN whose length is not 12.
        /// </summary>
        public string Ogrn
        {
            get;
            set;
        }

        public string Address
        {
            get;
            set;
        }
        public string regionCode
        {
            get;
            set;
        }

        public string regionName
        {
            get;
            set;
        }

        public string statusCode
        {
            get;
            set;
        }

        public string statusName
        {
            get;
            set;
        }

        /// <summary>
        /// OrgInfoCollection picks the first item whose value here is "0".
        /// </summary>
        public string statusGroup
        {
            get;
            set;
        }

        public string okvedCode
        {
            get;
            set;
        }

        public string okvedName
        {
            get;
            set;
        }

        public string industryName
        {
            get;
            set;
        }

        public ILeader Leader
        {
            get;
            set;
        }

        public IAddress FullAddress
        {
            get;
            set;
        }

        #endregion
    }
}
