/*
 * Fills the sender, receiver and system-sender subjects of a transaction's first package for the
 * Fss department. FillSubjectsForFirstTransPackage first narrows the generic direction info to
 * FssDirectionInfo through CastObject, then overwrites all three subjects on the given package.
 * The sender id is the direction's Rns with a "tax." prefix, while the receiver and system sender
 * use fixed values.
 */
using System;
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.PackageDescription;

namespace EdoHandler.Regulations.Handlers.PackageSubject
{
    internal class FssPackageSubjectGenerator : IPackageSubjectGenerator
    {
        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Fss;
        
        
        /// <summary>
        /// Установка параметров отправителя и получателя
        /// </summary>
        /// <param name="package">Пакет</param>
        /// <param name="directionInfo">Информация о направлении</param>
        public void FillSubjectsForFirstTransPackage(IPackage package, DirectionInfo directionInfo)
        {
            var fssDirect = CastObject(directionInfo);
            package.Sender = new Subject {Id = "tax." + fssDirect.Rns, Type = "абонент"};
            package.Receiver = new Subject {Id = "tax" , Type = "оператор"};
            package.SystemSender = new Subject {Type = "оператор", Id = "tax"};
        }
        
        
        
        
        
        
        private FssDirectionInfo CastObject(DirectionInfo directionInfo)
        {
            // A ConcreteDirection of any other type, or a null one, fails the pattern match and
            // throws NotSupportedException before the caller has touched the package.
            if (!(directionInfo.ConcreteDirection is FssDirectionInfo fssDirect)) 
            {
                throw new NotSupportedException(string.Format("Неподдерживаемый тип данных для {0}, ожидался {1}",
                    typeof(FssPackageSubjectGenerator), nameof(FssDirectionInfo)));
            }
            return fssDirect;
        }
    }
}
