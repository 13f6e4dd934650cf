/*
 * Creates per-call certificate request objects. For encrypt and sign requests, it picks the
 * concrete class by comparing the department against fixed known values; for SOAP signing, it
 * picks by the runtime type of the direction data. Each request is built through
 * ActivatorUtilities, which uses the arguments given here for matching constructor parameters and
 * resolves the remaining ones from the stored service provider. A new instance is therefore
 * produced on every call rather than a shared one.
 */
using System;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Fss;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Cyrovel;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Rpn;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.SocFund;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.DependencyInjection;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Handlers.Requests;

namespace EdoHandler.Regulations.Factories.Handlers
{
    internal class RequestFactory : IRequestFactory
    {
        /// <summary>
        /// Serves only as the source of constructor dependencies for the request objects; the
        /// factory registers nothing in it.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public RequestFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Supports only Cyrovel, Fss and Pfr. Rpn has a sign request but no encrypt request, so it
        /// reaches the NotSupportedException.
        /// </summary>
        public IEncryptCertificateRequest CreateEncryptCertRequest(
            DepartmentType department,
            DirectionInfo direction,
            DocFlowType docFlowType
        )
        {
            if (department.Equals(ZalneTro.Departments.DepartmentType.Cyrovel))
                return ActivatorUtilities.CreateInstance<CyrovelEncryptCertificateRequest>(_serviceProvider, direction);
            // The Fss encrypt request is the only one here that also receives the department and
            // docFlowType; the other branches pass just the direction.
            if (department.Equals(ZalneTro.Departments.DepartmentType.Fss))
                return ActivatorUtilities.CreateInstance<FssEncryptCertificateRequest>(_serviceProvider, department, direction, docFlowType);                          
            // Pfr maps to the SocFund request classes in both department-based methods.
            if (department.Equals(ZalneTro.Departments.DepartmentType.Pfr))
                return ActivatorUtilities.CreateInstance<SocFundEncryptCertificateRequest>(_serviceProvider, direction);                          
            // Reached by Rpn and by any department not listed above; the department is formatted
            // into the message via ToString.
            throw new NotSupportedException(string.Format("Неподдерживаемый депaртамент в фабрике запросов {0}", department));
        }

        /// <summary>
        /// Supports Rpn, Cyrovel, Fss and Pfr. Any other department throws NotSupportedException.
        /// </summary>
        public ISignCertificateRequest CreateSignCertRequest(
            DepartmentType department,
            DirectionInfo direction
        )
        {
            // Checks run in order and return on the first Equals match, so supporting another
            // department means adding a branch before the throw.
            if (department.Equals(ZalneTro.Departments.DepartmentType.Rpn))
                return ActivatorUtilities.CreateInstance<RpnSignCertificateRequest>(_serviceProvider, direction);                
            if (department.Equals(ZalneTro.Departments.DepartmentType.Cyrovel))
                return ActivatorUtilities.CreateInstance<CyrovelSignCertificateRequest>(_serviceProvider, direction);
            if (department.Equals(ZalneTro.Departments.DepartmentType.Fss))
                return ActivatorUtilities.CreateInstance<FssSignCertificateRequest>(_serviceProvider, direction);
            if (department.Equals(ZalneTro.Departments.DepartmentType.Pfr))
                return ActivatorUtilities.CreateInstance<SocFundSignCertificateRequest>(_serviceProvider, direction);
            throw new NotSupportedException(string.Format("Неподдерживаемый депaртамент в фабрике запросов {0}", department));
        }

        public ISoapSignCertificateRequest CreateSoapSignCertRequest(
            Dictionary mkDictionary,
            DirectionInfo direction,
            DocFlowType docFlowType
        )
        {
            // The choice ignores the department entirely. Only a concrete direction that is an
            // FssDirectionInfo, or a type derived from it, is accepted, whatever the docFlowType.
            if (direction.ConcreteDirection is FssDirectionInfo)
                return ActivatorUtilities.CreateInstance<FssSoapSignCertificateRequest>(_serviceProvider, direction, mkDictionary, docFlowType);                

            throw new NotSupportedException(string.Format("Неподдерживаемый тип данных {0}", direction.ConcreteDirection.GetType()));
        }
    }
}
