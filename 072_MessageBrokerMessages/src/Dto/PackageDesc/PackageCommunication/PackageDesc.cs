/*
 * Three identical identifier/type pairs, for a package's recipient, sender and sender type. Each
 * implements its own role interface and ISubjectDesc, so callers can handle it through either.
 */
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.PackageCommunication;

namespace MessageBroker.Messages.Dto.PackageDesc.PackageCommunication
{
    public class PackageRecepient : IPackageRecepient, ISubjectDesc
    {
        public string Identifier { get; set; }
        public string Type { get; set; }
    }

    public class PackageSender : IPackageSender, ISubjectDesc
    {
        public string Identifier { get; set; }
        public string Type { get; set; }
    }

    public class PackageSenderType : IPackageSenderType, ISubjectDesc
    {
        public string Identifier { get; set; }
        public string Type { get; set; }
    }
}
