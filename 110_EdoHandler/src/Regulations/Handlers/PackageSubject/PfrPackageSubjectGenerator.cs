/*
 * Fills the first-package subjects for the Pfr department from a SocFundDirectionInfo. The sender
 * id is the direction's Rns with no prefix, and the receiver id comes from
 * SocFundDirections.SocFundNumber. Besides the three subjects, the method also sets a
 * CryptoProvider entry on the package.
 */
using System;
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.PackageDescription;

namespace EdoHandler.Regulations.Handlers.PackageSubject
{
    internal class PfrPackageSubjectGenerator : IPackageSubjectGenerator
    {
        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;
        
        
        public void FillSubjectsForFirstTransPackage(IPackage package, DirectionInfo directionInfo)
        {
            var info = CastObject(directionInfo);
            
            package.Sender = new Subject {Type = "абонент", Id = info.Rns};
            package.Receiver = new Subject {Type = "ПФР", Id = info.SocFundDirections.SocFundNumber};
            package.SystemSender = new Subject {Type = "оператор", Id = "jalmevo"};
            package.CryptoProvider = new CryptoProviderInfo { CryptoProviderName = "Крипто-Про" };
        }
        
        
        private SocFundDirectionInfo CastObject(DirectionInfo info)
        {
            // A non-matching or null ConcreteDirection throws NotSupportedException before any
            // package property is assigned.
            if (!(info.ConcreteDirection is SocFundDirectionInfo fssDirection)) 
            {
                throw new NotSupportedException(string.Format("Неподдерживаемый тип данных для {0}, ожидался {1}",
                    typeof(PfrPackageSubjectGenerator), nameof(SocFundDirectionInfo)));
            }
            return fssDirection;
        }
    }
}
