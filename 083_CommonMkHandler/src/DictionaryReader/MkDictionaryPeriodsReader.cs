/*
 * Maps period codes to names for four departments. The base constructor sets Values and the folder
 * first, and then this constructor loads one file per department through it. Cyrovel and Fns read
 * the same file, but each gets its own dictionary. GetName looks up a code and returns it
 * unchanged when no name is found.
 */
using Common.Interfaces.MkDictionary;
using Common.MkHandler.DictionaryReader.Base;
using Config.Interfaces;
using ZalneTro.Abstractions.Abstract;

namespace Common.MkHandler.DictionaryReader
{
    internal class MkDictionaryPeriodsReader : MkDictionaryReaderBase, IMkDictionaryPeriodNames, IMkDictionaryReader
    {
        #region Fields

        private readonly string _rpnPeriodsFileName = "SKP_RPN.txt";
        private readonly string _fnsPeriodsFileName = "sknp.txt";
        private readonly string _fssPeriodsFileName = "skp_fss.txt";

        #endregion

        #region Constructors

        /// <summary>
        /// Each department appears once here, because adding the same one twice would make the base
        /// Values.Add throw.
        /// </summary>
        public MkDictionaryPeriodsReader(IWebAppConfig webAppConfig) : base(webAppConfig)
        {
            // коды периодов для отчетностей РПН
            AddToDictionary(ZalneTro.Departments.DepartmentType.Rpn, _rpnPeriodsFileName);

            // коды периодов для отчетностей Росстата
            AddToDictionary(ZalneTro.Departments.DepartmentType.Cyrovel, _fnsPeriodsFileName);

            // коды периодов для отчетностей ФНС
            AddToDictionary(ZalneTro.Departments.DepartmentType.Fns, _fnsPeriodsFileName);

            // коды периодов для отчетностей ФСС
            AddToDictionary(ZalneTro.Departments.DepartmentType.Fss, _fssPeriodsFileName);
        }

        #endregion

        #region Methods

        public string GetName(DepartmentType departmentType, string id)
        {
            // A null or empty id, an unknown department and an unknown code all return id as
            // given, so a null id comes back as null.
            if (!string.IsNullOrEmpty(id) && Values.ContainsKey(departmentType) && Values[departmentType].ContainsKey(id))
            {
                return Values[departmentType][id].Name;
            }

            return id;
        }

        #endregion
    }
}
