/*
 * Leader of an organization as string properties implementing ILeader. OrgInfoService fills it in
 * two ways: for an INN whose length is not 12 it deserializes the leader response with Json.NET,
 * and for a 12-character INN it sets only LastName, FirstName, MiddleName and Position from the
 * organization's full name.
 */
using DossierInterfaces;

namespace DossierLoader
{
    /// <summary>
    /// The mixed casing follows ILeader; Json.NET still binds lower-case names such as inn to JSON
    /// keys, since its matching ignores case. A new instance with every property null is what
    /// LeaderInfoCollection returns for an empty list.
    /// </summary>
    internal class LeaderInfo : ILeader
    {

        #region Interface Properties

        public string positionCode
        {
            get;
            set;
        }

        public string Position
        {
            get;
            set;
        }

        public string id
        {
            get;
            set;
        }

        public string type
        {
            get;
            set;
        }

        public string inn
        {
            get;
            set;
        }

        public string ogrn
        {
            get;
            set;
        }

        public string grn
        {
            get;
            set;
        }

        public string fullName
        {
            get;
            set;
        }

        public string shortName
        {
            get;
            set;
        }

        public string LastName
        {
            get;
            set;
        }

        public string FirstName
        {
            get;
            set;
        }

        public string MiddleName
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

        public string statusGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as text, with no parsing.
        /// </summary>
        public string date
        {
            get;
            set;
        }

        public string invalidData
        {
            get;
            set;
        }

        #endregion
    }
}
