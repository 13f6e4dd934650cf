/*
 * Gives Russian captions for reporting periods keyed by TemplatePeriodType, in a plain form ("2
 * квартал") and a "for" form ("за 2 квартал"). Both tables are built once during static
 * initialization; for numbered types the enum's integer value is taken as the count of periods in
 * a year. Monthly captions come from month names. Annual has no table and is handled by separate
 * branches in each caption method. On bad input the caption methods return a message text in place
 * of a caption, while the lookup methods return -1 or null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenbeTor
{
  /// <summary>
  /// Класс предоставляющий интерфейс для работы с периодами
  /// </summary>
  public class PeriodFormatter
  {
    /// <summary>
    /// Must stay declared above the two caption tables: static fields initialise in text order, and
    /// both builders read this list.
    /// </summary>
    private static readonly List<string> MonthNames = new List<string>
    {
      "январь",
      "февраль",
      "март",
      "апрель",
      "май",
      "июнь",
      "июль",
      "август",
      "сентябрь",
      "октябрь",
      "ноябрь",
      "декабрь"
    };

    /// <summary>
    /// Заголовки отчётных периодов (например "2 квартал")
    /// </summary>
    /// <remarks>В заголовках год отсутствует</remarks>
    private static readonly SortedList<TemplatePeriodType, ReadOnlyCollection<string>> PeriodCaptions =
      CreatePeriodCaptions();

    /// <summary>
    /// Заголовки отчётных периодов для показателей (например "за январь")
    /// </summary>
    /// <remarks>В заголовках год отсутствует</remarks>
    private static readonly SortedList<TemplatePeriodType, ReadOnlyCollection<string>> PeriodForCaptions =
      CreatePeriodForCaptions();

    /// <summary>
    /// Возвращает порядковый номер периода
    /// </summary>
    public static int GetPeriodNumber(TemplatePeriodType periodType, string caption)
    {
      // Unknown types, Annual included because it has no table, give -1; a caption not in the
      // table gives IndexOf -1 + 1 = 0. "2 квартал" under Quarterly gives 1 + 1 = 2.
      if (!PeriodCaptions.ContainsKey(periodType))
        return -1;

      return PeriodCaptions[periodType].IndexOf(caption)+1;
    }

    public static ReadOnlyCollection<string> GetPeriodCaptions(TemplatePeriodType periodType)
    {
      // Null for Annual and any type without a table.
      if (!PeriodCaptions.ContainsKey(periodType))
        return null;

      return PeriodCaptions[periodType];
    }

    public static ReadOnlyCollection<string> GetPeriodForCaptions(TemplatePeriodType periodType)
    {
      if (!PeriodForCaptions.ContainsKey(periodType))
        return null;

      return PeriodForCaptions[periodType];
    }

    /// <summary>
    /// Возращает заголовок отчётного периода (например "2 квартал")
    /// </summary>
    /// <remarks>В заголовках год отсутствует</remarks>
    public static string GetPeriodCaption(TemplatePeriodType periodType, int number)
    {
      // Annual has no numbered captions, so the masculine type adjective is returned and number is
      // ignored.
      if (periodType == TemplatePeriodType.Annual)
        return GetPeriodTypeCaptionMale(periodType);

      if (!PeriodCaptions.ContainsKey(periodType))
        return string.Format("Неизвестный код периодичности({0})", periodType);
      // Numbers are 1-based; zero or negative values return an error text.
      if (number <= 0)
        return string.Format("Номер периода ({0}) меньше единицы", number);
      // The enum value serves as the upper bound, matching the table sizes built in
      // CreatePeriodCaptions.
      if (number > (int)periodType)
        return string.Format(
          "Номер периода ({0}) больше количества соответствующих периодов ({1}) в году",
          number, (int)periodType);

      if (!PeriodCaptions.ContainsKey(periodType))
        return null;

      // Converts the 1-based number to a table index.
      return PeriodCaptions[periodType][number- 1];
    }

    /// <summary>
    /// Возвращает заголовок отчётного периода для показателей (например "за 2 квартал")
    /// </summary>
    /// <remarks>В заголовках год отсутствует</remarks>
    public static string GetPeriodForCaption(TemplatePeriodType periodType, int number)
    {
      // Annual returns a fixed caption and ignores number.
      if (periodType == TemplatePeriodType.Annual)
        return "за год";

      // Checks the plain table while the lookup below reads PeriodForCaptions; both builders skip
      // and fill the same keys.
      if (!PeriodCaptions.ContainsKey(periodType))
        return string.Format("Неизвестный код периодичности({0})", periodType);
      if (number <= 0)
        return string.Format("Номер периода ({0}) меньше единицы", number);
      if (number > (int)periodType)
        return string.Format(
          "Номер периода ({0}) больше количества соответствующих периодов ({1}) в году",
          number, (int)periodType);

      if (!PeriodForCaptions.ContainsKey(periodType))
        return null;

      return PeriodForCaptions[periodType][number - 1];
    }

    /// <summary>
    /// Masculine adjective for the period type; any other value gives "неизвестный".
    /// </summary>
    public static string GetPeriodTypeCaptionMale(TemplatePeriodType periodType)
    {
      switch (periodType)
      {
        case TemplatePeriodType.Decadely:
          return "декадный";
        case TemplatePeriodType.Weekly:
          return "недельный";
        case TemplatePeriodType.Annual:
          return "годовой";
        case TemplatePeriodType.Biannual:
          return "полугодовой";
        case TemplatePeriodType.Quarterly:
          return "квартальный";
        case TemplatePeriodType.Monthly:
          return "месячный";
        default:
          return "неизвестный";
      }
    }

    /// <summary>
    /// Feminine form of the same adjectives, with "неизвестная" for any other value.
    /// </summary>
    public static string GetPeriodTypeCaptionFemale(TemplatePeriodType periodType)
    {
      switch (periodType)
      {
        case TemplatePeriodType.Decadely:
          return "декадная";
        case TemplatePeriodType.Weekly:
          return "недельная";
        case TemplatePeriodType.Annual:
          return "годовая";
        case TemplatePeriodType.Biannual:
          return "полугодовая";
        case TemplatePeriodType.Quarterly:
          return "квартальная";
        case TemplatePeriodType.Monthly:
          return "месячная";
        default:
          return "неизвестная";
      }
    }

    /// <summary>
    /// Возвращает заголовок отчётного периода (например "2 квартал 2010 года"))
    /// </summary>
    public static string GetPeriodCaption(TemplatePeriodType periodType, int number, int year)
    {
      if (periodType == TemplatePeriodType.Annual)
        return string.Format("{0} год", year);

      // Any error text from the year-less overload is embedded as is, e.g. "2 квартал 2010 года"
      // or a message followed by the year.
      return string.Format("{0} {1} года", GetPeriodCaption(periodType, number), year);
    }

    /// <summary>
    /// Возвращает заголовок отчётного периода (например "2 квартал 2010 года")
    /// </summary>
    public static string GetPeriodCaption(int period, int year)
    {
      // Decodes a combined code type*100+number: 302 gives number 2 and type (302-2)/100 = 3 cast
      // to TemplatePeriodType.
      var number = period % 100;
      return GetPeriodCaption((TemplatePeriodType)((period - number) / 100), number, year);
    }

    /// <summary>
    /// Возвращает заголовок отчётного периода для показателей (например "за 2 квартал 2010 года"))
    /// </summary>
    public static string GetPeriodForCaption(TemplatePeriodType periodType, int number, int year)
    {
      if (periodType == TemplatePeriodType.Annual)
        return string.Format("за {0} год", year);

      return string.Format("{0} {1} года", GetPeriodForCaption(periodType, number), year);
    }

    /// <summary>
    /// Iterates every enum value: Monthly wraps MonthNames itself, Annual is skipped, known
    /// numbered types get "1 …" to "N …". Any other value throws, which would fail the class's
    /// static initialisation.
    /// </summary>
    private static SortedList<TemplatePeriodType, ReadOnlyCollection<string>> CreatePeriodCaptions()
    {
      const string forDecade = "{0} декада", forWeek = "{0} неделя",
        forBiannual = "{0} полугодие", forQuarter = "{0} квартал";

      var result = new SortedList<TemplatePeriodType, ReadOnlyCollection<string>>();
      foreach (TemplatePeriodType value in
        Enum.GetValues(typeof(TemplatePeriodType)))
      {
        List<string> table;
        switch (value)
        {
          case TemplatePeriodType.Monthly:
            table = MonthNames;
            break;
          case TemplatePeriodType.Annual:
            continue;
          default:
            string pattern;
            switch (value)
            {
              case TemplatePeriodType.Biannual:
                pattern = forBiannual;
                break;
              case TemplatePeriodType.Quarterly:
                pattern = forQuarter;
                break;
              case TemplatePeriodType.Decadely:
                pattern = forDecade;
                break;
              case TemplatePeriodType.Weekly:
                pattern = forWeek;
                break;
              default:
                throw new Exception(string.Format("Неизвестный тип отчётного периода {0}", value));
            }

            // Capacity equals the period count, since one caption is added per number from 1 to N.
            table = new List<string>((int)value);
            for (var i = 1; i <= (int)value; i++)
              table.Add(string.Format(pattern, i));
            break;
        }

        result.Add(value, table.AsReadOnly());
      }

      return result;
    }

    private static SortedList<TemplatePeriodType, ReadOnlyCollection<string>> CreatePeriodForCaptions()
    {
      const string forDecade = "за {0} декаду", forWeek = "за {0} неделю",
        forBiannual = "за {0} полугодие", forQuarter = "за {0} квартал", forMonth = "за {0}";

      var result = new SortedList<TemplatePeriodType, ReadOnlyCollection<string>>();
      foreach (TemplatePeriodType value in
        Enum.GetValues(typeof(TemplatePeriodType)))
      {
        List<string> table;
        switch (value)
        {
          case TemplatePeriodType.Monthly:
            // Month captions are built anew here with the "за" prefix, e.g. "за январь".
            table = new List<string>(MonthNames.Count);
            foreach (var item in MonthNames)
              table.Add(string.Format(forMonth, item));
            break;
          case TemplatePeriodType.Annual:
            continue;
          default:
            string pattern;
            switch (value)
            {
              case TemplatePeriodType.Biannual:
                pattern = forBiannual;
                break;
              case TemplatePeriodType.Quarterly:
                pattern = forQuarter;
                break;
              case TemplatePeriodType.Decadely:
                pattern = forDecade;
                break;
              case TemplatePeriodType.Weekly:
                pattern = forWeek;
                break;
              default:
                throw new Exception(string.Format("Неизвестный тип отчётного периода {0}", value));
            }

            // Same 1..N numbering as the plain table, so index number-1 matches in both.
            table = new List<string>((int)value);
            for (var i = 1; i <= (int)value; i++)
              table.Add(string.Format(pattern, i));
            break;
        }

        result.Add(value, table.AsReadOnly());
      }

      return result;
    }
  }
}
