/*
 * Validates a DocFssV2 document and emits it again as DocFssV2 with v01-prefixed field nodes. The
 * checks follow the V1 handler but use camel-case field names. They also accept an empty field as
 * present when it carries an attribute whose local name is nil. Author, Phone and Email only need
 * to be non-null here, so empty strings pass. Processing stamps the converter's Software and
 * SoftVersion, then Converting sets each row's Id from lnCode and strips the nil attribute from
 * fields that actually carry text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Convertor1C.Helpers;
using Convertor1C.Interfaces;
using Convertor1C.Models.Formats;

namespace Convertor1C.Handlers
{
    /// <summary>
    /// Обработчик для формата ФСС V02
    /// </summary>
    class FormatFssV2Handler<TTargetFormat> : IFormatHandler<DocFssV2, TTargetFormat> where TTargetFormat : class, new()
    {
        /// <summary>
        /// Lists the required per-row fields in this format, keyed by element name with a Russian
        /// label. lnCode also supplies each row's Id.
        /// </summary>
        private static readonly Dictionary<string, string> requaredFields = new Dictionary<string, string>
        {
            {"lnCode", "номер ЭЛН"},
            {"snils", "СНИЛС"},
            {"employer", "наименование страхователя"},
            {"emplFlag", "признак места работы"},
            {"emplParentNo", "код подчиненности"},
            {"approve1", "ФИО руководителя"},
            {"insurYy", "страховой стаж (лет)"},
            {"insurMm", "страховой стаж (мес)"},
            {"notInsurYy", "не страховой период (лет)"},
            {"notInsurMm", "не страховой период (мес)"},
            {"form1Dt", "дата акта формы Н-1"},
            {"returnDateEmpl", "дата начала работы застрахованного лица"},
            {"dt1Ln", "начало периода, за который начисляется пособие (включая три дня за счет работодателя)"},
            {"dt2Ln", "окончание  периода, за который начисляется пособие (включая три дня за счет работодателя)"}
        };

        public void CheckDataCompleteness(DocFssV2 data)
        {
            // A null Rows list and an empty one both throw before any other check runs.
            if (data.Body.ReestrFile.Request.PXmlFile.RowSet.Rows?.Any() != true)
            {
                throw new Exception("В документе не хватает сведений. Отредактируйте документ в 1С и загрузите его снова");
            }

            StringBuilder errors = new StringBuilder();

            if (string.IsNullOrEmpty(data.Body.ReestrFile.Request.PXmlFile.RowSet.Version))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Version);
            }

            if (string.IsNullOrEmpty(data.Body.ReestrFile.Request.PXmlFile.RowSet.Software))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Software);
            }

            if (string.IsNullOrEmpty(data.Body.ReestrFile.Request.PXmlFile.RowSet.SoftVersion))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.SoftVersion);
            }

            // Unlike Version, Software and SoftVersion, these three are checked only for null, so
            // an empty attribute value is accepted.
            if (data.Body.ReestrFile.Request.PXmlFile.RowSet.Author == null)
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Author);
            }

            if (data.Body.ReestrFile.Request.PXmlFile.RowSet.Phone == null)
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Phone);
            }

            if (data.Body.ReestrFile.Request.PXmlFile.RowSet.Email == null)
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Email);
            }

            // Separates the header errors from the row errors that follow.
            if (!string.IsNullOrEmpty(errors.ToString()))
            {
                errors.Append(". ");
            }

            foreach (DocFssV2RowFss row in data.Body.ReestrFile.Request.PXmlFile.RowSet.Rows)
            {
                errors.Append(CheckDataHelper.CheckForRequiredFields(
                    "lnCode",
                    row.Fields,
                    requaredFields,
                    field =>
                    {
                        // The predicate returns true when a field is missing, and an absent
                        // element counts as missing.
                        if (field == null) { return true; }

                        // An empty element counts as present only when one of its attributes has
                        // the local name nil. The attribute's value is never read, so any nil
                        // attribute is enough.
                        if (string.IsNullOrEmpty(field.InnerText))
                        {
                            if (field.Attributes.Count > 0)
                            {
                                // Проверка на наличие атрибута Nil
                                for (var i = 0; i < field.Attributes.Count; i++)
                                {
                                    if (field.Attributes.Item(i).LocalName == "nil")
                                    {
                                        return false;
                                    }
                                }
                            }
                            return true;
                        }
                        
                        // Any non-empty text passes, whatever the element's attributes are.
                        return false;

                    }));
            }

            // Every row is checked before one combined exception is thrown.
            if (!string.IsNullOrEmpty(errors.ToString()))
            {
                throw new Exception($"В документе не хватает сведений. {errors}Отредактируйте документ в 1С и загрузите его снова");
            }
        }

        public TTargetFormat Processing(DocFssV2 data)
        {
            Type typeTargetFormat = typeof(TTargetFormat);

            // Header values are replaced unconditionally before conversion, so any value the input
            // carried is overwritten.
            data.Body.ReestrFile.Request.PXmlFile.RowSet.Software = Convertor1C.Software;
            data.Body.ReestrFile.Request.PXmlFile.RowSet.SoftVersion = Convertor1C.SoftVersion;

            TTargetFormat result;

            if (typeTargetFormat == typeof(DocFssV2))
            {
                result = Converting(data) as TTargetFormat;
            }
            else
            {
                throw new Exception("Не удалось выполнить приведение исходного формата к целевому");
            }

            return result;
        }

        /// <summary>
        /// Добавление префикса v01 ко всем полям в строке
        /// </summary>
        /// <param name="data"></param>
        private DocFssV2 Converting(DocFssV2 data)
        {
            foreach (var row in data.Body.ReestrFile.Request.PXmlFile.RowSet.Rows)
            {
                // Id is built as ELN_ plus lnCode; for example, lnCode 900 gives ELN_900.
                row.Id = $"ELN_{row.Fields?.GetFieldValue("lnCode")}";

                foreach (XmlNode field in row.Fields)
                {
                    // Prefix makes the element serialize as v01:localName; its namespace URI is
                    // untouched.
                    field.Prefix = "v01";
                
                    // The nil attribute is dropped only from fields that carry text. An empty
                    // field keeps it, which matches what the completeness check accepts.
                    if (field.Attributes.Count > 0 && !string.IsNullOrEmpty(field.InnerText))
                    {
                        // Удаление атрибута Nil 
                        for (var i = 0; i < field.Attributes.Count; i++)
                        {
                            if (field.Attributes.Item(i).LocalName == "nil")
                            {
                                field.Attributes.RemoveAt(i);
                                // The loop stops after the first removal. RemoveAt shifts the
                                // later attributes down, so continuing with the same i would skip
                                // one.
                                break;
                            }
                        }
                    }
                }
            }

            return data;
        }
    }
}
