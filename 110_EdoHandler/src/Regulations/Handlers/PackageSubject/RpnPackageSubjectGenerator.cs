/*
 * Fills the first-package subjects for the Rpn department from an RpnDirection. It sets only
 * Receiver and Sender, so SystemSender and the other package fields keep whatever values they
 * already had. The sender id is the direction's Id with a "tax." prefix.
 */
using System;
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.PackageDescription;

namespace EdoHandler.Regulations.Handlers.PackageSubject
{
    internal class RpnPackageSubjectGenerator : IPackageSubjectGenerator
    {
        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;
        
        
        /// <summary>
        /// Установка параметров отправителя и получателя
        /// </summary>
        /// <param name="package">Пакет</param>
        /// <param name="directionInfo">Информация о направлении</param>
        public void FillSubjectsForFirstTransPackage(IPackage package, DirectionInfo directionInfo)
        {
            var rpnDirect = CastObject(directionInfo);
            package.Receiver = new Subject {Type = SupportDepartmentType.Name.ToUpperInvariant(), 
                Id = SupportDepartmentType.OldEnglishName.ToLowerInvariant()};
            package.Sender = new Subject {Type = "абонент", Id = "tax." + rpnDirect.Id};
        }
        
        
        
        
        
        private RpnDirection CastObject(DirectionInfo directionInfo)
        {
            // Any concrete direction that is not an RpnDirection, or a null one, throws
            // NotSupportedException.
            if (!(directionInfo.ConcreteDirection is RpnDirection rpnDirect)) 
            {
                throw new NotSupportedException(string.Format("Неподдерживаемый тип данных для {0}, ожидался {1}",
                    typeof(RpnPackageSubjectGenerator), nameof(RpnDirection)));
            }
            return rpnDirect;
        }
    }
}
