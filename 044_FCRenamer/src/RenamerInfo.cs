/*
 * Value type holding only string properties for a person's or organization's details: surname,
 * name, patronymic, INN, KPP, organization name, DataPoa, file name and Upfr. It is marked
 * obsolete.
 */
namespace FCRenamer
{
    #region

    using System;

    #endregion

    [Obsolete("Используйте соответствующий метод в пространстве FCRenamer.Abstractions")]
    public struct RenamerInfo
    {
        #region Settings

        #region Public

        public string Surname { get; set; }

        public string Name { get; set; }

        public string Patronymic { get; set; }

        public string INN { get; set; }

        public string KPP { get; set; }

        public string OrganizationName { get; set; }

        public string DataPoa { get; set; }

        public string FileName { get; set; }

        public string Upfr { get; set; }

        #endregion

        #endregion
    }
}
