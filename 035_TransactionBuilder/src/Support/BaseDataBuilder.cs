using System;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using Common.Interfaces.Enums;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;

namespace TransactionBuilder.Support
{
    /// <summary>
    /// Класс для построения стдартных значений для использования в создании транзакциях 
    /// </summary>
    public static class BaseDataBuilder
    {
        /// <summary>
        /// Создаёт информацию о документе
        /// </summary>
        /// <param name="typeOfCryptoOperation">Тип крипто-операции над транзакцией</param>
        /// <returns>Созданную информацию о документе</returns>
        public static IDoc CreateDocCommonInfo(TypeOfInternalCryptoOperation typeOfCryptoOperation)
        {
            // The two GUIDs are independent, so DocIndetifier is not derived from InternalDocId.
            // The "N" format gives 32 lowercase hex digits without hyphens.
            return new Doc
            {
                InternalDocId = Guid.NewGuid(),
                InternalCryptoType = typeOfCryptoOperation,
                DocIndetifier = Guid.NewGuid().ToString("N")
            };
        }

        /// <summary>
        /// Вызывается для создания общей информации по транзациии
        /// </summary>
        /// <param name="buildInfo"></param>
        /// <param name="msgId"></param>
        /// <returns>Созданную информацию о транзакции</returns>
        public static ITransInfo BuildBaseTransInfo(ITransBuildInfo buildInfo, string msgId = "")
        {
            // A null or empty msgId means one is generated. A supplied id is used unchanged.
            if (String.IsNullOrEmpty(msgId))
            {
                msgId = BuildMsgIdForDep(buildInfo.DepartmentName);
            }
            // HistoryOfOperation always starts empty for a new transaction record.
            return new TransInfo
            {
                InputTransInfo = buildInfo.InputTransInfo,
                StrategyName = buildInfo.StrategyName,
                HistoryOfOperation = new History(),
                InputContainerInfo = new MessageBroker.Messages.InputContainerInfo
                {
                    DepartamentName = buildInfo.DepartmentName,
                    MsgId = msgId
                }
            };
        }

        /// <summary>
        /// Создаёт id для транзакции для заданного департамента
        /// </summary>
        /// <param name="departmentType"></param>
        /// <returns></returns>
        private static string BuildMsgIdForDep(DepartmentType departmentType)
        {
            switch (departmentType)
            {
                case DepartmentType.Fss:
                    // Example: <0123456789ABCDEF0123456789ABCDEF@FSS>, which is 32 uppercase hex
                    // digits in angle brackets with an @FSS suffix.
                    return $"<{Guid.NewGuid().ToString("N").ToUpper()}@FSS>";
                default:
                    // Only Fss has an id scheme; any other department throws here.
                    throw new ArgumentOutOfRangeException(nameof(departmentType), departmentType, null);
            }
        }

        /// <summary>
        /// Вернуть версию формата по типу департамента
        /// </summary>
        /// <param name="departmentType"></param>
        /// <returns></returns>
        public static string GetFormatVerionByDep(DepartmentType departmentType)
        {
            switch (departmentType)
            {
                // This is the format version string written into new packages. Adding a department
                // needs a case here and in BuildMsgIdForDep.
                case DepartmentType.Fss:
                    return "ФСС:1.0";
                default:
                    throw new ArgumentOutOfRangeException(nameof(departmentType), departmentType, null);
            }
        }
    }
}
