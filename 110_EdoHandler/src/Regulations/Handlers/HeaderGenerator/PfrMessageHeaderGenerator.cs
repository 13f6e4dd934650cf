/*
 * Builds the header for the Pfr department. It replaces the base common step entirely, so Pfr
 * headers carry the doc flow id under XPfrDocFlowId instead of XDocFlowIdInternal. From its own
 * data it adds the message type, a generated message id, the registration number, the plugin name
 * and a fixed social fund flag.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Constants;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.HeaderGenerator;
using EdoHandler.Regulations.Models.HeaderGenerator.Department;
using Helper.Static;
using ZalneTro;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.HeaderGenerator
{
    internal class PfrMessageHeaderGenerator : BaseMessageHeaderGenerator<PfrSupportMessageHeaderData>
    {
        /// <summary>
        /// The base class keeps its subject factory private, so this copy is what lets the
        /// rewritten common step build the subject.
        /// </summary>
        private readonly ISubjectGeneratorFactories _subjectGeneratorFactories;

        public PfrMessageHeaderGenerator(ISubjectGeneratorFactories subjectGeneratorFactories) : base(
            subjectGeneratorFactories)
        {
            _subjectGeneratorFactories = subjectGeneratorFactories;
        }

        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;

        protected override void AppendDocFlowId(Dictionary<string, string> resDictionary,
            NewHeaderDescription newHeaderDescription)
        {
            // This uses the same key and check as the base step: DocFlowId must be non-empty, or
            // generation stops.
            resDictionary.Add(HeaderItemNames.XDocFlowId,
                CheckParamsForNull(newHeaderDescription.DocFlowId, nameof(newHeaderDescription.DocFlowId)));
        }

        protected override void AppendCommonParams(Dictionary<string, string> resDictionary,
            NewHeaderDescription newHeaderDescription)
        {
            // The base method is not called, so every common entry must be added here. Adding one
            // that another step also adds would make Dictionary.Add throw.
            resDictionary.Add(HeaderItemNames.Date,
                GenerateDateTimeForHeader(newHeaderDescription.DateOfHeader));
            resDictionary.Add(HeaderItemNames.To,
                CheckParamsForNull(newHeaderDescription.To, nameof(newHeaderDescription.To)));
            resDictionary.Add(HeaderItemNames.From,
                CheckParamsForNull(newHeaderDescription.From, nameof(newHeaderDescription.From)));
            resDictionary.Add(HeaderItemNames.Subject,
                _subjectGeneratorFactories.GenerateSubject(newHeaderDescription.TransactionType,
                    newHeaderDescription.DocumentType));
            resDictionary.Add(HeaderItemNames.FileName,
                CheckParamsForNull(newHeaderDescription.Attachment?.Name, nameof(newHeaderDescription.Attachment.Name)));
            // DocFlowId therefore appears twice in the header, under XDocFlowId and XPfrDocFlowId,
            // with the same value.
            resDictionary.Add(HeaderItemNames.XPfrDocFlowId,
                CheckParamsForNull(newHeaderDescription.DocFlowId, nameof(newHeaderDescription.DocFlowId)));
        }

        protected override void AppendSupportParams(Dictionary<string, string> resDictionary,
            PfrSupportMessageHeaderData supportObject)
        {
            resDictionary.Add(HeaderItemNames.XMsgType,
                CheckParamsForNull(supportObject.MsgType, nameof(supportObject.MsgType)));
            // Stripping the hyphens gives the same 32 hex digits as format N, for example <32 hex
            // digits@efs>, and a new id is made on every call.
            resDictionary.Add(HeaderItemNames.MessageId, "<" + Guid.NewGuid().ToString().Replace("-", "") + "@efs>");
            resDictionary.Add(HeaderItemNames.XRegNum,
                CheckParamsForNull(supportObject.RegNum, nameof(supportObject.RegNum)));
            resDictionary.Add(HeaderItemNames.XPluginName,
                CheckParamsForNull(supportObject.PluginName, nameof(supportObject.PluginName)));
            // The flag is always the literal 1; nothing in the support data changes it.
            resDictionary.Add(HeaderItemNames.XTempFlagSocFund, "1");
        }
    }
}
