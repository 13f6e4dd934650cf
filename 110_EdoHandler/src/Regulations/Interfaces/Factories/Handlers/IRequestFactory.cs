/*
 * Each method turns a direction into one certificate request; only the encryption and SOAP
 * requests also depend on the doc flow type.
 */
using EdoHandler.Regulations.Models.DirectionsInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Handlers.Requests;

namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    /// <summary>
    /// Builds the certificate requests of a direction for signing and encryption.
    /// </summary>
    public interface IRequestFactory
    {
        IEncryptCertificateRequest CreateEncryptCertRequest(DepartmentType department, DirectionInfo direction, DocFlowType docFlowType);

        ISignCertificateRequest CreateSignCertRequest(DepartmentType department, DirectionInfo direction);

        /// <summary>
        /// Takes the MK dictionary in place of a department, unlike the other two requests.
        /// </summary>
        ISoapSignCertificateRequest CreateSoapSignCertRequest(Dictionary mkDictionary, DirectionInfo direction, DocFlowType docFlowType);
    }
}
