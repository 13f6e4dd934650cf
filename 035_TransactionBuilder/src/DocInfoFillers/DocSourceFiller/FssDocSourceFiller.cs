using Common.Interfaces.Enums;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc.PackageCommunication;
using MessageBroker.Messages.Dto.PackageDesc.PackageCommunication;
using System;
using System.Linq;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.DocInfoFillers.DocSourceFiller
{
    /// <summary>
    /// Предоставляет методы для создания информации об отправителе
    /// </summary>
    public class FssDocSourceFiller : IDocSourceFiller
    {
        /// <summary>
        /// Тип департамента для построителя
        /// </summary>
        public DepartmentType DepartmentType => DepartmentType.Fss;
        

        /// <summary>
        /// Создать типовую информацию о получателе пакета документов
        /// </summary>
        /// <param name="transBuildInfo"></param>
        /// <returns></returns>
        public IPackageRecepient CreatePackageRecepient(ITransBuildInfo transBuildInfo)
        {
            // The recipient and sender type are constants; transBuildInfo is not read.
            var packageRecepient = new PackageRecepient
            {
                Type = "оператор",
                Identifier = "tax"
            };

            return packageRecepient;
        }

        /// <summary>
        /// Создать типовую информацию о отправителе пакета документов
        /// </summary>
        /// <param name="transBuildInfo"></param>
        /// <returns></returns>
        public IPackageSender CreatePackageSender(ITransBuildInfo transBuildInfo)
        {
            // Identifier is "tax." plus the first rnsRegNum value; for example, ["123", "456"]
            // gives "tax.123". Later values are ignored.
            var packageSender = new PackageSender()
            {
                Type = "абонент",
                Identifier = $"tax.{GetRns(transBuildInfo)}"
            };
            return packageSender;
        }

        /// <summary>
        /// Создать типовую информацию о типе отправителя пакета документов
        /// </summary>
        /// <param name="transBuildInfo"></param>
        /// <returns></returns>
        public IPackageSenderType CreatePackageSenderType(ITransBuildInfo transBuildInfo)
        {
            var packageSenderType = new PackageSenderType
            {
                Type = "оператор",
                Identifier = "tax"
            };
            return packageSenderType;
        }

        private string GetRns(ITransBuildInfo transBuildInfo)
        {
            // Throws when InputSupportInfo is null or rnsRegNum is absent or empty, so a new Fss
            // package cannot be built without it.
            if (transBuildInfo.InputSupportInfo == null)
            {
                throw new Exception("Ожидалось наличие ключей для заполнения информации в пакете документов!");
            }
            var keyRns = "rnsRegNum";
            // The Any check turns an empty list into the exception below instead of a null
            // identifier.
            if (transBuildInfo.InputSupportInfo.TryGetValue(keyRns, out var result) && result.Any())
            {
                return result.FirstOrDefault();
            }

            throw new Exception($"По ключу {keyRns} ожидались данные которых нет ");
        }
    }
}
