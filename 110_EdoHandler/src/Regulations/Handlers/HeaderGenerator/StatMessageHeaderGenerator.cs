/*
 * Builds the header for the Cyrovel department and wraps ids in angle brackets with an @STAT
 * suffix. The message id and the extra file fields depend on the transaction code. Code 1 reuses
 * the supplied message id and adds file name, form name and message type. Any other code gets a
 * new random id and none of those fields.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Constants;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.HeaderGenerator;
using EdoHandler.Regulations.Models.HeaderGenerator.Department;
using ZalneTro;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.HeaderGenerator
{
    internal class StatMessageHeaderGenerator : BaseMessageHeaderGenerator<StatSupportMessageHeaderData>
    {
        public StatMessageHeaderGenerator(ISubjectGeneratorFactories subjectGeneratorFactories) : base(
            subjectGeneratorFactories)
        {
        }

        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;

        protected override void AppendDocFlowId(Dictionary<string, string> resDictionary,
            NewHeaderDescription newHeaderDescription)
        {
            // A DocFlowId of abc becomes <abc@STAT>, while the base common step still adds the raw
            // value under XDocFlowIdInternal.
            resDictionary.Add(HeaderItemNames.XDocFlowId,
                "<" + CheckParamsForNull(newHeaderDescription.DocFlowId, nameof(newHeaderDescription.DocFlowId)) +
                "@STAT>");
        }

        protected override void AppendSupportParams(Dictionary<string, string> resDictionary,
            StatSupportMessageHeaderData supportObject)
        {
            resDictionary.Add(HeaderItemNames.XPluginName,
                CheckParamsForNull(supportObject.PluginName, nameof(supportObject.PluginName)));
            resDictionary.Add(HeaderItemNames.XStatMessageID,
                "<" + CheckParamsForNull(supportObject.MessageId, nameof(supportObject.MessageId)) + "@STAT>");
            if (supportObject.TransactionCode != 1)
            {
                // For any code other than 1 the id is new, so MessageId and XStatMessageID differ.
                resDictionary.Add(HeaderItemNames.MessageId, "<" + Guid.NewGuid().ToString().Replace("-", "") + "@STAT>");
            }
            else
            {
                // For code 1, MessageId repeats XStatMessageID exactly, both built from the same
                // supplied MessageId.
                resDictionary.Add(HeaderItemNames.MessageId,
                    "<" + CheckParamsForNull(supportObject.MessageId, nameof(supportObject.MessageId)) + "@STAT>");
                resDictionary.Add(HeaderItemNames.XFileName,
                    CheckParamsForNull(supportObject.FileName, nameof(supportObject.FileName)));
                // Unformal reports get no XFileType. Trim runs before the empty check, so a form
                // name of only spaces is rejected as empty.
                if (!supportObject.IsStatUnformal)
                    resDictionary.Add(HeaderItemNames.XFileType,
                        CheckParamsForNull(supportObject.FormName.Trim(' '), nameof(supportObject.FormName)));

                resDictionary.Add(HeaderItemNames.XMsgType,
                    CheckParamsForNull(supportObject.MsgType, nameof(supportObject.MsgType)));
            }
        }
    }
}
