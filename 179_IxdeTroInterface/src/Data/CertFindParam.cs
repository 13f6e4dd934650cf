/*
 * Search criterion for a certificate store: a CertParams search kind paired with the string to
 * match, read-only through ICertFindParam and settable on the concrete class.
 */
using IxdeTro.Interface.Enums;

namespace IxdeTro.Interface.Data
{
    /// <summary>
    /// Условие поиска сертификата в хранилище.
    /// </summary>
    public interface ICertFindParam
    {
        CertParams TypeToSearchBy { get; }

        string DataToSearch { get; }
    }

    public class CertFindParam : ICertFindParam
    {
        /// <summary>
        /// Leaves both properties at their defaults, to be set afterwards.
        /// </summary>
        public CertFindParam()
        {
        }

        public CertFindParam(CertParams typeToSearchBy, string dataToSearch)
        {
            TypeToSearchBy = typeToSearchBy;
            DataToSearch = dataToSearch;
        }

        public CertParams TypeToSearchBy { get; set; }

        public string DataToSearch { get; set; }
    }
}
