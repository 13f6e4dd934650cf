/*
 * Holds the parameters for listing powers of attorney: paging by Count and Offset, a type filter,
 * and free search text. IsSearchTextDepartment tests that text against four department
 * abbreviations.
 */
using Common.Interfaces.Enums;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Models.Support;

namespace PoA.Mapper.Models.Impl.Support
{
    public class ListOfPoARequestParams : IListOfPoARequestParams
    {
        public int Count { get; set; }

        public int Offset { get; set; }

        public PoAType TypeOfPoA { get; set; }

        public string SearchText { get; set; }

        public (bool, DepartmentsType) IsSearchTextDepartment()
        {
            if (string.IsNullOrEmpty(SearchText))
            {
                return (false, default);
            }

            // Lower-casing makes the match ignore case, so "ФНС" and "Фнс" both hit the first
            // case. Text with surrounding spaces still falls to the default case.
            string text = SearchText.ToLower();
            switch (text)
            {
                case "фнс":
                    return (true, DepartmentsType.Fns);
                case "пфр":
                    return (true, DepartmentsType.Pfr);
                case "рпн":
                    return (true, DepartmentsType.Fsrar);
                case "фсс":
                    return (true, DepartmentsType.Fss);
                default:
                    return (false, default);
            }
        }
    }
}
