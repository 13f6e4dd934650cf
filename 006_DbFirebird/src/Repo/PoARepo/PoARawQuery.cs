/*
 * Supplies Firebird SQL text templates for the PROXY_* and ELECTRON_POA tables, with {0}-style
 * placeholders that callers fill in before running them. Date placeholders sit inside cast('...'
 * As DATE), so they must be formatted to match PoADateFormat. Fragments such as SearchByParams and
 * OrderByFinDate start mid-statement and only make sense appended to one of the PROXY_PROXY
 * selects.
 */
using Db.Interfaces.PoADb;

namespace Db.Firebird.Repo.PoARepo
{
    /// <summary>
    /// Every member returns a fixed literal, so the class holds no state and one shared instance is
    /// enough.
    /// </summary>
    public class PoARawQuery : IPoARawQuery
    {
       
        /// <summary>
        /// [0] - DateTime.Now.AddDays
        /// [1] - DateTime.Now
        /// </summary>
        public string SelectAllPoAIdThatExpireDateLater =>
            "select \"ID\" from \"PROXY_PROXY\"" +
            "where cast(\"DATE_FIN\" as DATE)<=cast('{0}' As DATE) and cast(\"DATE_FIN\" as DATE)>cast('{1}' As DATE) " +
            " and  cast(\"DATES\" as DATE)<=cast('{1}' As DATE)";

      
        /// <summary>
        /// [0] - DateTime.Now
        /// </summary>
        public string SelectExpiredPoAId =>
            "select \"ID\" from \"PROXY_PROXY\" where (cast(\"DATE_FIN\" as DATE)<cast('{0}' As DATE) or" +
            "  cast(\"DATES\" as DATE)>cast('{0}' As DATE))";

        /// <summary>
        /// [0] - DateTime.Now.AddDays
        /// [1] - DateTime.Now
        /// </summary>
        public string SelectNormalPoAId =>
            "select \"ID\" from \"PROXY_PROXY\" where cast(\"DATE_FIN\" as DATE)>=cast('{0}' As DATE)" +
            " and cast(\"DATES\" as DATE)<=cast('{1}' As DATE)";


        /// <summary>
        /// Starts with "order by", so it must come last, after any where conditions; rows come back
        /// with the earliest DATE_FIN first.
        /// </summary>
        public string OrderByFinDate => "order by \"DATE_FIN\" asc";
        
        /// <summary>
        /// Two-digit day and month and a four-digit year, separated by dots; the filled-in values
        /// must follow this layout for the DATE casts in the templates.
        /// </summary>
        public string PoADateFormat => "dd.MM.yyyy";

        /// <summary>
        /// Begins with "and", so it must follow an existing where clause. Every {0} is the same
        /// search text, matched as a substring. Each column, dates included, is turned into a
        /// string with ||'' before lower(). Only the column side is lowered, so the text must
        /// already be lowercase to match letters.
        /// </summary>
        public string SearchByParams => @"and ((lower(""INNPROXY"" ||'') like '%{0}%') or (lower(""KPPPROXY"" ||'') like '%{0}%') or " +
                                        @" (lower(""INN"" ||'') like '%{0}%') or (lower(""KPP"" ||'') like '%{0}%')
or (lower(""NUMBER"" ||'') like '%{0}%') or (lower(""NAME"" ||'') like '%{0}%') or (lower(""DATES"" ||'') like '%{0}%') or (lower(""DATE_FIN"" ||'') like '%{0}%'))";

        /// <summary>
        /// {0} is the whole LIKE pattern with no % around it, so the caller supplies any wildcards.
        /// The name is matched as last, first and third names joined by single spaces and lowered.
        /// A NULL name part makes that concatenation NULL, so such rows can match only by INN.
        /// </summary>
        public string SearchIndividualPerson =>
        @"SELECT *
FROM ""PROXY_NATPERS"" AS ""p""
WHERE  ""p"".""INN"" LIKE '{0}' OR Lower(""p"".""LASTNAME""|| ' ' || ""p"".""FIRSTNAME"" || ' ' ||""p"".""THIRDNAME"") like '{0}'";

        /// <summary>
        /// Here too {0} is the complete pattern. INN, KPP and NAME are forced to strings with ||''
        /// and lowered, so letters in the pattern must be lowercase to match.
        /// </summary>
        public string SearchLegalPerson =>
        @"select * from ""PROXY_LEGPERS"" as p
where (lower(p.""INN""||'') like '{0}') or (lower(p.""KPP""||'') like '{0}') or (lower(p.""NAME""||'') like '{0}')";

        /// <summary>
        /// {0} - search text
        /// {1} - верхняя граница статуса ("e"."STATUS" &lt; {1})
        /// </summary>
        public string ElectronPoAThatWarningWithSearchText =>
        @"SELECT ""e"".""ID""
      FROM ""ELECTRON_POA"" as ""e""
      WHERE (

      (LOWER(""e"".""NUMBER"") LIKE '%{0}%')
      OR (LOWER(""e"".""PRINCIPAL_INN"") LIKE '%{0}%')
      OR (LOWER(""e"".""PRINCIPAL_KPP"") LIKE '%{0}%')
      OR (LOWER(""e"".""PRINCIPAL_NAME"") LIKE '%{0}%')
      OR (LOWER(""e"".""REPRESENTATIVE_INN"") LIKE '%{0}%')
      OR (LOWER(""e"".""REPRESENTATIVE_NAME"") LIKE '%{0}%')
      OR (LOWER(""e"".""REPRESENTATIVE_KPP"") LIKE '%{0}%')
      or (CAST(""e"".""BEGIN_DATE"" AS VARCHAR(23)) LIKE '%{0}%')
      or (CAST(""e"".""EXPIRE_DATE"" AS VARCHAR(23)) LIKE '%{0}%')) AND (""e"".""STATUS"" < {1})
      Order By ""e"".""DATE_OF_ADD"" desc";

        /// <summary>
        /// {0} - search text
        /// {1} - нижняя граница статуса ("e"."STATUS" >= {1})
        /// {2} - верхняя граница статуса ("e"."STATUS" &lt; {2})
        /// </summary>
        public string ElectronPoAThatErrorWithSearchText =>
            @"SELECT ""e"".""ID""
      FROM ""ELECTRON_POA"" as ""e""
      WHERE (

      (LOWER(""e"".""NUMBER"") LIKE '%{0}%')
      OR (LOWER(""e"".""PRINCIPAL_INN"") LIKE '%{0}%')
      OR (LOWER(""e"".""PRINCIPAL_KPP"") LIKE '%{0}%')
      OR (LOWER(""e"".""PRINCIPAL_NAME"") LIKE '%{0}%')
      OR (LOWER(""e"".""REPRESENTATIVE_INN"") LIKE '%{0}%')
      OR (LOWER(""e"".""REPRESENTATIVE_NAME"") LIKE '%{0}%')
      OR (LOWER(""e"".""REPRESENTATIVE_KPP"") LIKE '%{0}%')
      or (CAST(""e"".""BEGIN_DATE"" AS VARCHAR(23)) LIKE '%{0}%')
      or (CAST(""e"".""EXPIRE_DATE"" AS VARCHAR(23)) LIKE '%{0}%'))AND (""e"".""STATUS"" >=  {1} and ""e"".""STATUS"" <  {2} )
      Order By ""e"".""DATE_OF_ADD"" desc";
    }

}
