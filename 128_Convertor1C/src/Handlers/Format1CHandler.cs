/*
 * Validates a Rowset1C document and converts it either into a Rowset1C with ns1-prefixed field
 * nodes or into a DocFssV1 envelope, choosing the branch from the generic target type.
 * CheckDataCompleteness gathers every missing header attribute and every missing per-row required
 * field into one message, then throws once. Processing writes the converter's own Software and
 * SoftVersion onto the input and then dispatches to a conversion. Both conversions change the
 * input rows' XML field nodes in place. Because Processing overwrites Software and SoftVersion,
 * the checks on those two values only reflect the input's own values when validation runs first.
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
    class Format1CHandler<TTargetFormat> : IFormatHandler<Rowset1C, TTargetFormat> where TTargetFormat : class, new()
    {
        /// <summary>
        /// Lists the required field names for each row, each paired with a Russian label. The whole
        /// table is passed to CheckDataHelper.CheckForRequiredFields for every row.
        /// </summary>
        private static readonly Dictionary<string, string> requaredFields = new Dictionary<string, string>
        {
            {"SNILS", "СНИЛС"},
            {"EMPLOYER", "работодатель"},
            {"EMPL_FLAG", "признак места работы"},
            {"EMPL_REG_NO", "РНС ФСС"},
            {"EMPL_PARENT_NO", "Код подчиненности"},
            {"APPROVE1", "ФИО руководителя"},
            {"APPROVE2", "ФИО гл. бухгалтера"},
            {"BASE_AVG_SAL", "заработок за 2 года"},
            {"BASE_AVG_DAILY_SAL", "сред. дневной заработок"},
            {"INSUR_YY", "страховой стаж (лет)"},
            {"INSUR_MM", "страховой стаж (мес.)"},
            {"DT1_LN", "начало периода пособия"},
            {"DT2_LN", "конец периода пособия"},
            {"EMPL_PAYMENT", "сумма пособия от работодателя"},
            {"FSS_PAYMENT", "сумма пособия ФСС"},
            {"PAYMENT", "итого начислено"},
            {"LN_HASH", "хеш данные ЭЛН"},
            {"LN_CODE", "номер больничного"}
        };

        public void CheckDataCompleteness(Rowset1C data)
        {
            // A null Rows gives null through ?., and null != true, so a missing list and an empty
            // list both stop here before any other check runs.
            if (data.Rows?.Any() != true)
            {
                throw new Exception("В документе не хватает сведений. Отредактируйте документ в 1С и загрузите его снова");
            }

            StringBuilder errors = new StringBuilder();

            if (string.IsNullOrEmpty(data.Version))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Version);
            }

            if (string.IsNullOrEmpty(data.Software))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Software);
            }

            if (string.IsNullOrEmpty(data.SoftVersion))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.SoftVersion);
            }

            if (string.IsNullOrEmpty(data.Author))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Author);
            }

            if (string.IsNullOrEmpty(data.Phone))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Phone);
            }

            if (string.IsNullOrEmpty(data.Email))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Email);
            }

            // The ". " separates the header-attribute errors from the row errors that follow. It
            // is added only when at least one header error was recorded.
            if (!string.IsNullOrEmpty(errors.ToString()))
            {
                errors.Append(". ");
            }

            foreach (Row1C row in data.Rows)
            {
                // LN_CODE is passed with each row. The predicate returns true for a field that is
                // absent or has empty text, so a field that is present but blank counts as
                // missing.
                errors.Append(CheckDataHelper.CheckForRequiredFields(
                    "LN_CODE",
                    row.Fields,
                    requaredFields,
                    field => (field == null || string.IsNullOrEmpty(field.InnerText))));
            }

            // Nothing is thrown until every row has been checked, so one exception carries all the
            // problems found.
            if (!string.IsNullOrEmpty(errors.ToString()))
            {
                throw new Exception($"В документе не хватает сведений. {errors}Отредактируйте документ в 1С и загрузите его снова");
            }
        }

        public TTargetFormat Processing(Rowset1C data)
        {
            TTargetFormat result;

            Type typeTargetFormat = typeof(TTargetFormat);

            // The input's header values are overwritten before conversion, so the output names
            // this converter whatever the input said.
            data.Software = Convertor1C.Software;
            data.SoftVersion = Convertor1C.SoftVersion;

            // Dispatch compares exact types, so a TTargetFormat derived from either class falls
            // through to the throw below.
            if (typeTargetFormat == typeof(Rowset1C))
            {
                result = Converting(data) as TTargetFormat;
            }
            else if (typeTargetFormat == typeof(DocFssV1))
            {
                result = ConvertRowset1CToDocFss(data) as TTargetFormat;
            }
            else
            {
                throw new Exception("Не удалось выполнить приведение исходного формата к целевому");
            }

            return result;
        }

        /// <summary>
        /// Добавление префикса ns1 ко всем полям в строке
        /// </summary>
        /// <param name="data"></param>
        private Rowset1C Converting(Rowset1C data)
        {
            foreach (var row in data.Rows)
            {
                foreach (XmlNode field in row.Fields)
                {
                    // Setting Prefix makes the element serialize as ns1:localName; its namespace
                    // URI does not change.
                    field.Prefix = "ns1";
                }
            }

            return data;
        }

        private DocFssV1 ConvertRowset1CToDocFss(Rowset1C data)
        {
            DocFssV1 result = new DocFssV1();

            DocFssV1Request request = result.Body.ReestrFile.Request;

            // The registration number for the whole request is taken from the first row only.
            request.RegNum = data.Rows.First()?.Fields?.GetFieldValue("EMPL_REG_NO");

            result.Body.ReestrFile.Request.PXmlFile.RowSet.Version = data.Version;
            result.Body.ReestrFile.Request.PXmlFile.RowSet.Software = data.Software;
            result.Body.ReestrFile.Request.PXmlFile.RowSet.SoftVersion = data.SoftVersion;
            result.Body.ReestrFile.Request.PXmlFile.RowSet.Author = data.Author;
            result.Body.ReestrFile.Request.PXmlFile.RowSet.Phone = data.Phone;
            result.Body.ReestrFile.Request.PXmlFile.RowSet.Email = data.Email;

            foreach (var row in data.Rows)
            {
                var docRow = new DocFssV1RowFss
                {
                    Version = $"ELN_{row.Fields?.GetFieldValue("LN_CODE")}",
                    Fields = row.Fields
                };

                foreach (XmlNode field in docRow.Fields)
                {
                    field.Prefix = "ns1";
                }

                result.Body.ReestrFile.Request.PXmlFile.RowSet.Rows.Add(docRow);
            }

            return result;
        }
    }
}
