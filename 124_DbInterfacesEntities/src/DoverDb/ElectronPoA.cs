/*
 * Entity for an electronic power of attorney. It holds the stored XML and signature bytes, the
 * principal and representative INN, KPP and name, the validity period, the processing status and
 * department, and a one-to-one link to its FnsOnDovStorage record.
 */
using Common.Interfaces.Enums;
using System;

namespace Db.Interfaces.Entities.DoverDb
{
    public class ElectronPoA
    {
        public Guid Id { get; set; }

        public string IdInProxyTable { get; set; }

        /// <summary>
        /// IdOs, PackageChainId, GroupId and LastOsUpdate are nullable, so a record can exist
        /// before any of them is known.
        /// </summary>
        public Guid? IdOs { get; set; }

        public DateTime? LastOsUpdate { get; set; }

        public Guid? PackageChainId { get; set; }

        public Guid? GroupId { get; set; }

        public string DocFlowId { get; set; }

        public PoAStatus Status { get; set; }

        public DateTime DateOfAdd { get; set; }

        public byte[] FileXml { get; set; }

        public byte[] SignFile { get; set; }

        public string PrincipalInn { get; set; }

        public string PrincipalKpp { get; set; }

        public string PrincipalName { get; set; }

        //представитель
        public string RepresentativeInn { get; set; }

        public string RepresentativeKpp { get; set; }

        public string RepresentativeName { get; set; }

        public string Number { get; set; }

        /// <summary>
        /// BeginDate and ExpireDate are not nullable, so when unset they hold DateTime.MinValue.
        /// </summary>
        public DateTime BeginDate { get; set; }

        public DateTime ExpireDate { get; set; }

        public DepartmentsType Department { get; set; }

        public string FileName { get; set; }

        public string BoxName { get; set; }

        public string ErrorText { get; set; }
        
        /// <summary>
        /// Navigation to the pre-processing storage row, whose IdElectron and ElectronPoA point
        /// back at this entity.
        /// </summary>
        public FnsOnDovStorage OnDovStorage { get; set; }
    }
}
