/*
 * Builds the text header of an outgoing message for one department as "Key: Value" lines and
 * returns it with its message id. Generate first checks the input and casts AdditionalData to the
 * department's model T. It then fills one dictionary in a fixed order: parent id, doc flow id,
 * common fields, department fields. Subclasses may replace the doc flow and common steps and must
 * supply the department step. One of these steps must add MessageId, or the final step throws.
 * Dictionary.Add throws on a repeated key, so no two steps may add the same header name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using EdoHandler.Regulations.Constants;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.HeaderGenerator;
using EdoHandler.Regulations.Models.HeaderGenerator;
using Helper.Static;
using ZalneTro;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.HeaderGenerator
{
    public abstract class BaseMessageHeaderGenerator<T> : IMessageHeaderGeneratorDep
    {
        public abstract DepartmentType SupportDepartmentType { get; }
        /// <summary>
        /// This field is private, so a subclass that builds the subject itself must keep its own
        /// reference to the factory.
        /// </summary>
        private readonly ISubjectGeneratorFactories _subjectGeneratorFactories;

        protected BaseMessageHeaderGenerator(ISubjectGeneratorFactories subjectGeneratorFactories)
        {
            _subjectGeneratorFactories = subjectGeneratorFactories;
        }

        public HeaderGeneratedResult
            Generate(NewHeaderDescription newHeaderDescription)
        {
            if (newHeaderDescription == null)
            {
                throw new Exception("Не указана дополнительный параметры при создании хедера для ведомства [" +
                                    SupportDepartmentType.Name + "]");
            }

            // The cast runs before any entry is added, so a wrong or missing AdditionalData fails
            // before a partial header exists.
            var supportInfo = ValidateThatTypeIs(newHeaderDescription.AdditionalData);
            var resDictionary = new Dictionary<string, string>();
            AppendNeedestParams(resDictionary, newHeaderDescription);
            AppendDocFlowId(resDictionary, newHeaderDescription);
            AppendCommonParams(resDictionary, newHeaderDescription);
            AppendSupportParams(resDictionary, supportInfo);
            return GenerateResult(resDictionary);
        }

        private void AppendNeedestParams(
            Dictionary<string, string> resDictionary, NewHeaderDescription newHeaderDescription)
        {
            // XParentMid is added only when ParentMid is non-empty; otherwise the header has no
            // such line at all.
            if (!string.IsNullOrEmpty(newHeaderDescription.ParentMid))
                resDictionary.Add(HeaderItemNames.XParentMid,
                    CheckParamsForNull(newHeaderDescription.ParentMid, nameof(newHeaderDescription.ParentMid)));
        }

        protected virtual void AppendCommonParams(
            Dictionary<string, string> resDictionary, NewHeaderDescription newHeaderDescription)
        {
            resDictionary.Add(HeaderItemNames.Date,
                GenerateDateTimeForHeader(newHeaderDescription.DateOfHeader));
            resDictionary.Add(HeaderItemNames.To,
                CheckParamsForNull(newHeaderDescription.To, nameof(newHeaderDescription.To)));
            resDictionary.Add(HeaderItemNames.From,
                CheckParamsForNull(newHeaderDescription.From, nameof(newHeaderDescription.From)));
            resDictionary.Add(HeaderItemNames.Subject,
                _subjectGeneratorFactories.GenerateSubject(newHeaderDescription.TransactionType,
                    newHeaderDescription.DocumentType));
            // A null Attachment gives a null name, which is rejected. The error then names the
            // parameter just "Name", because nameof keeps only the last identifier.
            resDictionary.Add(HeaderItemNames.FileName,
                CheckParamsForNull(newHeaderDescription.Attachment?.Name, nameof(newHeaderDescription.Attachment.Name)));
            // DocFlowId goes in unchecked here. AppendDocFlowId runs first, and in the base and in
            // the Pfr and Stat overrides it rejects an empty DocFlowId.
            resDictionary.Add(HeaderItemNames.XDocFlowIdInternal, newHeaderDescription.DocFlowId);
        }

        protected virtual void AppendDocFlowId(Dictionary<string, string> resDictionary,
            NewHeaderDescription newHeaderDescription)
        {
            resDictionary.Add(HeaderItemNames.XDocFlowId,
                CheckParamsForNull(newHeaderDescription.DocFlowId, nameof(newHeaderDescription.DocFlowId)));
        }

        protected abstract void AppendSupportParams(Dictionary<string, string> resDictionary, T supportObject);

        /// <summary>
        /// Converts the text to windows-1251 bytes and wraps their Base64 in an RFC 2047 encoded
        /// word, so a Cyrillic subject fits an ASCII mail header.
        /// </summary>
        protected string PrepareSubjectToEmailType(string subjectNormalEncoding)
        {
            var sourceBytes = Encoding.UTF8.GetBytes(subjectNormalEncoding);
            var targetBytes = Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding("windows-1251"), sourceBytes);
            return "=?Windows-1251?B?" + Convert.ToBase64String(targetBytes) + "?=";
        }

        protected string CheckParamsForNull(string existData, string paramsName)
        {
            // Only null and empty strings fail; a string of spaces passes unchanged.
            return !string.IsNullOrEmpty(existData)
                ? existData
                : throw new Exception(
                    $"Параметр [{paramsName}] для ведомства [{SupportDepartmentType.Name}] передан пустым!");
        }

        protected string GenerateDateTimeForHeader(DateTime? existDateTime)
        {
            // With no date given, the current local time is used. The en-US culture fixes English
            // day and month names. The offset loses its colon, so +03:00 becomes +0300, as a mail
            // Date header expects.
            existDateTime ??= DateTime.Now;
            return existDateTime.Value.ToString("ddd, dd MMM yyyy HH:mm:ss ", CultureInfo.GetCultureInfo("en-US")) +
                   existDateTime.Value.ToString("zzz").Replace(":", "");
        }

        private HeaderGeneratedResult GenerateResult(Dictionary<string, string> headerParts)
        {
            var sb = new StringBuilder();
            foreach (var headerPart in headerParts)
                sb.Append(headerPart.Key + ": " + headerPart.Value + Environment.NewLine);

            // When no MessageId entry was added, FirstOrDefault yields the default pair; that pair
            // counts as missing and is raised as an error.
            var findMessageId = headerParts.FirstOrDefault(q => q.Key == HeaderItemNames.MessageId);
            if (findMessageId.IsDefault())
                throw new Exception($"Ожидался идентификатор сообщения с ключом [{HeaderItemNames.MessageId}], но он " +
                                    $"не был найден у ведомства [{SupportDepartmentType.Name}]");

            return new HeaderGeneratedResult
            {
                MessageHeader = sb.ToString(),
                MessageId = findMessageId.Value
            };
        }

        private T ValidateThatTypeIs(object objectToCheck)
        {
            // Null is checked separately so that its message differs from the one for a failed
            // cast.
            if (objectToCheck == null)
                throw new Exception(
                    $"Не указаны доп параметры для генерации хедера для департамента [{SupportDepartmentType.Name}]!");

            return objectToCheck is T supportParams
                ? supportParams
                : throw new Exception(
                    $"Не удалось преобразовать объект к типу [{typeof(T).Name}] при создании хедера для " +
                    $"департамента [{SupportDepartmentType.Name}]!");
        }
    }
}
