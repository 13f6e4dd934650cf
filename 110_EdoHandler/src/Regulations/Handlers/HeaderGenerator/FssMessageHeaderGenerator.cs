/*
 * Builds the header for the Fss department. It keeps the base doc flow and common entries and adds
 * a generated message id, the plugin name and the transaction code.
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
    public class FssMessageHeaderGenerator : BaseMessageHeaderGenerator<FssSupportMessageHeaderData>
    {
        public FssMessageHeaderGenerator(ISubjectGeneratorFactories subjectGeneratorFactories) : base(
            subjectGeneratorFactories)
        {
        }

        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Fss;

        protected override void AppendCommonParams(Dictionary<string, string> resDictionary,
            NewHeaderDescription newHeaderDescription)
        {
            base.AppendCommonParams(resDictionary, newHeaderDescription);
            // Format N gives 32 hex digits with no hyphens, so the id reads <32 hex digits@fss>. A
            // fresh id is made for every header, even for the same document.
            resDictionary.Add(HeaderItemNames.MessageId, $"<{Guid.NewGuid():N}@fss>");
        }

        protected override void AppendSupportParams(Dictionary<string, string> resDictionary,
            FssSupportMessageHeaderData supportObject)
        {
            // Both department fields are required; an empty value stops header generation with an
            // exception that names the field and the department.
            resDictionary.Add(HeaderItemNames.XPluginName,
                CheckParamsForNull(supportObject.PluginName, nameof(supportObject.PluginName)));
            resDictionary.Add(HeaderItemNames.XTranCode,
                CheckParamsForNull(supportObject.TransactionCode.ToString(),
                    nameof(supportObject.TransactionCode)));
        }
    }
}
