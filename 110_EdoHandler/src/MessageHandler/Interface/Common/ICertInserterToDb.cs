/*
 * Contract for storing a certificate in the database unless its thumbprint already exists.
 */
using System.Threading.Tasks;
using IxdeTro.Interface.Data.InternalAbstract;

namespace EdoHandler.MessageHandler.Interface.Common
{
    internal interface ICertInserterToDb
    {
        Task InsertCertificateIfNoeExist(X509Certificate2Tx certificate);
    }
}
