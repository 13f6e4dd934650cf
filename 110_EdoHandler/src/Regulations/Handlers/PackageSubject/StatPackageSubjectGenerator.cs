using System;
using System.Linq;
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Departments;
using ZalneTro.PackageDescription;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.PackageSubject
{
    /// <summary>
    /// Fills the subjects of a first-transaction Cyrovel package from the direction's OKPO code and
    /// its first TOGS entry.
    /// </summary>
    internal class StatPackageSubjectGenerator : IPackageSubjectGenerator
    {
        public DepartmentType SupportDepartmentType => DepartmentType.Cyrovel;

        /// <summary>
        /// Sender Id is the operator id, a dot and the OKPO code. For example, Okpo "12345678"
        /// gives "jalmevo.12345678". An empty TogsInfos makes First() throw
        /// InvalidOperationException.
        /// </summary>
        public void FillSubjectsForFirstTransPackage(IPackage package, DirectionInfo directionInfo)
        {
            var castDirection = CastObject(directionInfo);
            package.Sender = new Subject
            {
                Type = "респондент",
                Id = $"jalmevo.{castDirection.Okpo}",
            };
            package.Receiver = new Subject
            {
                Type = "органФСГС",
                Id = castDirection.TogsInfos.First().Togs,
            };
            package.SystemSender = new Subject
            {
                Type = "оператор",
                Id = "jalmevo",
            };
        }

        private StatDirection CastObject(DirectionInfo info)
        {
            // The pattern check also fails for a null ConcreteDirection, so that case throws
            // NotSupportedException as well.
            if (!(info.ConcreteDirection is StatDirection result))
            {
                throw new NotSupportedException($"Неподдерживаемый тип данных для {typeof(StatPackageSubjectGenerator)}, ожидался {nameof(StatDirection)}");
            }

            return result;
        }
    }
}
