using System.ComponentModel;

namespace RalleTro.WELTERIX.CRM.BE.Staff
{
    /// <summary>
    /// Области полномочий лица, подписывающего счет-фактуру 
    /// </summary>
    public enum SignerAuthorizationAreas
    {
        /// <summary>
        /// Лицо, ответственное за подписание счетов-фактур
        /// </summary>
        [Description("Лицо, ответственное за подписание счетов-фактур")]
        ResponsibleForSigning = 0,

        /// <summary>
        /// Лицо, совершившее сделку, операцию
        /// </summary>
        [Description("Лицо, совершившее сделку, операцию")]
        MadeOperation = 1,

        /// <summary>
        /// Лицо, совершившее сделку, операцию и ответственное за ее оформление
        /// </summary>
        [Description("Лицо, совершившее сделку, операцию и ответственное за ее оформление")]
        MadeOperationAndResponsibleForExecution = 2,

        /// <summary>
        /// Лицо, ответственное за оформление свершившегося события
        /// </summary>
        [Description("Лицо, ответственное за оформление свершившегося события")]
        ResponsibleForRegisteringEvent = 3,

        /// <summary>
        /// Лицо, совершившее сделку, операцию и ответственное за подписание счетов-фактур
        /// </summary>
        [Description("Лицо, совершившее сделку, операцию и ответственное за подписание счетов-фактур")]
        MadeOperationAndResponsibleForSigning = 4,

        /// <summary>
        /// Лицо, совершившее сделку, операцию и ответственное за ее оформление и за подписание счетов-фактур
        /// </summary>
        [Description("Лицо, совершившее сделку, операцию и ответственное за ее оформление и за подписание счетов-фактур")]
        MadeOperationAndResponsibleForExecutionAndSigning = 5,

        /// <summary>
        /// Лицо, ответственное за оформление свершившегося события и за подписание счетов-фактур
        /// </summary>
        [Description("Лицо, ответственное за оформление свершившегося события и за подписание счетов-фактур")]
        ResponsibleForRegisteringEventAndSigning = 6
    }
    /// <summary>
    /// Статус лица, подписавшего счет-фактуру  
    /// </summary>
    public enum SignerStatuses
    {
        /// <summary>
        /// Работник организации продавца товаров (работ, услуг, имущественных прав)
        /// </summary>
        [Description("Работник организации продавца товаров (работ, услуг, имущественных прав)")]
        EmployeeOrgSeller = 1,

        /// <summary>
        /// Работник организации - составителя информации продавца ( исполнителя)
        /// </summary>
        [Description("Работник организации - составителя информации продавца ( исполнителя)")]
        EmployeeOrgEexecutor = 2,

        /// <summary>
        /// Работник иной уполномоченной организации
        /// </summary>
        [Description("Работник иной уполномоченной организации")]
        EmployeeAnotherOrg = 3,

        /// <summary>
        /// Уполномоченное физическое лицо (в том числе индивидуальный предприниматель)
        /// </summary>
        [Description("Уполномоченное физическое лицо (в том числе индивидуальный предприниматель)")]
        Individual = 4
    }
}
