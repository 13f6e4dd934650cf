/*
 * Validates a DocFssV1 document and emits it again as DocFssV1, editing it in place.
 * CheckDataCompleteness reads the rowset under Body.ReestrFile.Request.PXmlFile and gathers all
 * missing header attributes and per-row required fields into one exception. Processing replaces
 * Software and SoftVersion with the converter's values, then tags each row and prefixes its field
 * nodes. Any other target type is rejected with an exception.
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
    /// Обработчик для формата ФСС V01
    /// </summary>
    class FormatFssV1Handler<TTargetFormat> : IFormatHandler<DocFssV1, TTargetFormat> where TTargetFormat : class, new()
    {
        /// <summary>
        /// Holds the same names and labels as the Rowset1C handler's table. LN_CODE is also the
        /// value later used to build each row's Version.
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

        public void CheckDataCompleteness(DocFssV1 data)
        {
            // A null Rows list and an empty one both throw here, because null?.Any() is null and
            // null != true.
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

            if (string.IsNullOrEmpty(data.Body.ReestrFile.Request.PXmlFile.RowSet.Author))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Author);
            }

            if (string.IsNullOrEmpty(data.Body.ReestrFile.Request.PXmlFile.RowSet.Phone))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Phone);
            }

            if (string.IsNullOrEmpty(data.Body.ReestrFile.Request.PXmlFile.RowSet.Email))
            {
                CheckDataHelper.AppendRowSetAttrError(errors, Enums.RowsetAttrType.Email);
            }

            if (!string.IsNullOrEmpty(errors.ToString()))
            {
                // Separates the header errors from the row errors and is added only when a header
                // error was recorded.
                errors.Append(". ");
            }

            foreach (DocFssV1RowFss row in data.Body.ReestrFile.Request.PXmlFile.RowSet.Rows)
            {
                // A field that is null or has empty text is reported as missing. Each row's result
                // is appended, so one message lists the gaps in every row.
                errors.Append(CheckDataHelper.CheckForRequiredFields(
                    "LN_CODE",
                    row.Fields,
                    requaredFields,
                    field => (field == null || string.IsNullOrEmpty(field.InnerText))));
            }

            if (!string.IsNullOrEmpty(errors.ToString()))
            {
                throw new Exception($"В документе не хватает сведений. {errors}Отредактируйте документ в 1С и загрузите его снова");
            }
        }

        public TTargetFormat Processing(DocFssV1 data)
        {
            Type typeTargetFormat = typeof(TTargetFormat);

            // These values are overwritten unconditionally, so the emitted header names this
            // converter even if the input carried other values.
            data.Body.ReestrFile.Request.PXmlFile.RowSet.Software = Convertor1C.Software;
            data.Body.ReestrFile.Request.PXmlFile.RowSet.SoftVersion = Convertor1C.SoftVersion;

            TTargetFormat result;

            // Only an exact DocFssV1 target is handled; every other TTargetFormat throws.
            if (typeTargetFormat == typeof(DocFssV1))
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
        /// Добавление префикса ns1 ко всем полям в строке
        /// </summary>
        /// <param name="data"></param>
        private DocFssV1 Converting(DocFssV1 data)
        {
            foreach (var row in data.Body.ReestrFile.Request.PXmlFile.RowSet.Rows)
            {
                // Version is rebuilt from LN_CODE; for example, LN_CODE 123 gives ELN_123. If
                // Fields is null, the interpolated null yields just ELN_.
                row.Version = $"ELN_{row.Fields?.GetFieldValue("LN_CODE")}";

                foreach (XmlNode field in row.Fields)
                {
                    // Prefix changes only the serialized name, to ns1:localName; the namespace URI
                    // stays as loaded.
                    field.Prefix = "ns1";
                }
            }

            return data;
        }
    }
}
