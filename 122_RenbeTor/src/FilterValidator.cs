/*
 * Validates a dictionary-backed report cell against the value of another cell: a term is accepted
 * only when its named extra attribute equals that related cell's value. The constructor parses the
 * template cell's validation clause, finds the related cell in the report and fetches the
 * dictionary. Validate then checks every term whose id matches the entered value.
 */
using System;
using System.Text.RegularExpressions;

namespace RenbeTor
{
    public class FilterValidator : IValueValidator
    {
        private const string ErrorMessage = "Для значения \"{0}\" столбца {1} недопустимо значение \"{2}\" столбца {3}";
        /// <summary>
        /// Accepts clauses like "region=#2,5,3": the attribute name before '=', then '#', a numeric
        /// section code, a numeric row code, and the rest of the text as the column code.
        /// </summary>
        private static readonly Regex FilterPattern =
            new Regex(@"^(?<attr>[^=]+)=#(?<section>[0-9]+),(?<row>[0-9]+),(?<column>.*)", RegexOptions.IgnoreCase);
        private readonly SectionCol _relatedCell;
        private readonly SectionCol _reportCell;
        private readonly TemplateDictionary _dictionary;
        private readonly string _extraAttrName;

        public FilterValidator(SectionCol reportCell)
        {
            _reportCell = reportCell;
            int section, row;
            string col;
            ParseFilterAttributes(reportCell.TemplateCell.ValidationClause, out _extraAttrName, out section, out row, out col);

            // A missing section or row leaves r null, which ends in the exception below.
            Section s = reportCell.OwnerReport.Sections.GetByCode(section);
            SectionRow[] r = null;
            if (s != null)
                r = s.Rows.GetByCode(row);

            if (r != null)
            {
                // A row code can match several rows; the last qualifying column found wins.
                foreach (SectionRow sectionRow in r)
                {
                    SectionCol c = sectionRow.Cols.GetByCode(col);
                    // A candidate in the same section with the same row code as the checked cell
                    // is used only when it is that very row, so a repeated row reads from its own
                    // instance and not from a sibling.
                    if (c != null && 
                        (sectionRow.OwnerSection != reportCell.OwnerSection ||
                         sectionRow.Code != reportCell.OwnerRow.Code || 
                         sectionRow == reportCell.OwnerRow))
                        _relatedCell = c;
                }
            }
            if (_relatedCell == null)
                throw new Exception("Не найдена ячейка для фильтрации");

            _dictionary = reportCell.TemplateCell.OwnerTemplate.Dictionaries.GetById(reportCell.TemplateCell.DictionaryId);
        }

        public string Validate(string value)
        {
            // Several terms may share an id; the value passes if any of them passes the attribute
            // check, and an id with no terms fails.
            foreach (TemplateDictionaryTerm term in _dictionary.Terms.GetAllById(new TermId(value)))
            {
                if (ValidateTerm(term))
                    return null;
            }
            // Message arguments are the related cell value, the related cell code, the entered
            // value and the checked cell code.
            return string.Format(ErrorMessage, _relatedCell.Value, _relatedCell.Code, value, _reportCell.Code);
        }

        public bool ValidateTerm(TemplateDictionaryTerm term)
        {
            // The related cell's Value is read on every call, so later edits to that cell change
            // the outcome; a null attribute id counts as a failure.
            TermId termId = term.ExtraAttributes[_extraAttrName];
            if (termId != null)
                return termId.Equals(_relatedCell.Value);

            return false;
        }

        private static void ParseFilterAttributes(string filterString, out string extraAttributeName, out int sectionCode, out int rowCode, out string colCode)
        {
            if(string.IsNullOrEmpty(filterString))
                throw new Exception("Фильтр словаря не может быть пустым");

            Match match = FilterPattern.Match(filterString);
            if(!match.Success)
                throw new Exception("Неправильный формат фильтра словаря: " + filterString);

            // Each part is checked in turn, so the exception names the first part that is missing
            // or not a number; digits too long for an int also fail TryParse here.
            extraAttributeName = match.Groups[@"attr"].Value.Trim();
            if(string.IsNullOrEmpty(extraAttributeName))
                throw new Exception("Неправильный формат фильтра словаря, не указан атрибут фильтрации: " + filterString);

            if (!int.TryParse(match.Groups[@"section"].Value, out sectionCode))
                throw new Exception("Неправильный формат фильтра словаря, неверный или неуказанный номер раздела: " + filterString);

            if (!int.TryParse(match.Groups[@"row"].Value, out rowCode))
                throw new Exception("Неправильный формат фильтра словаря, неверный или неуказанный номер строки: " + filterString);

            colCode = match.Groups[@"column"].Value.Trim();
            if (string.IsNullOrEmpty(colCode))
                throw new Exception("Неправильный формат фильтра словаря, неверный или неуказанный номер столбца: " + filterString);

        }
    }
}
