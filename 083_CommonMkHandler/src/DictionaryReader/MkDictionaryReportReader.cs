/*
 * Maps statistical report codes to names through the base class and loads one file at
 * construction. GetName returns the name for a known code and the code itself for anything else.
 */
using Common.Interfaces.MkDictionary;
using Common.MkHandler.DictionaryReader.Base;
using Config.Interfaces;
using ZalneTro.Abstractions.Abstract;

namespace Common.MkHandler.DictionaryReader
{
    internal class MkDictionaryReportReader : MkDictionaryReaderBase, IMkDictionaryReportNames, IMkDictionaryReader
    {
        #region Fields

        private readonly string _statReportFileName = "okud.txt";

        #endregion

        #region Constructors

        /// <summary>
        /// Only Cyrovel is loaded, so GetName returns the code as given for every other department.
        /// </summary>
        public MkDictionaryReportReader(IWebAppConfig webAppConfig) : base(webAppConfig)
        {
            // коды статистических отчетов Росстата
            AddToDictionary(ZalneTro.Departments.DepartmentType.Cyrovel, _statReportFileName);
        }

        public string GetName(DepartmentType departmentType, string id)
        {
            // The IsNullOrEmpty check comes first, so a null id never reaches ContainsKey, which
            // would throw on null. A null or empty id comes back unchanged.
            if (!string.IsNullOrEmpty(id) && Values.ContainsKey(departmentType) && Values[departmentType].ContainsKey(id))
            {
                return Values[departmentType][id].Name;
            }

            return id;
        }

        #endregion
    }
}
