/*
 * Builds the header for the Rpn department. It keeps the base doc flow and common entries and adds
 * the plugin name, a generated message id, the tax code and the format version.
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
    public class RpnMessageHeaderGenerator : BaseMessageHeaderGenerator<RpnSupportMessageHeaderData>
    {
        public RpnMessageHeaderGenerator(ISubjectGeneratorFactories subjectGeneratorFactories) : base(
            subjectGeneratorFactories)
        {
        }

        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;

        protected override void AppendSupportParams(Dictionary<string, string> resDictionary,
            RpnSupportMessageHeaderData supportObject)
        {
            resDictionary.Add(HeaderItemNames.XPluginName,
                CheckParamsForNull(supportObject.PluginName, nameof(supportObject.PluginName)));
            resDictionary.Add(HeaderItemNames.MessageId,
                $"<{Guid.NewGuid():N}@{CheckParamsForNull(supportObject.UserId, nameof(supportObject.UserId)).Substring(0, 3)}.rpn>");
            // The transaction code goes under the tax code key in its string form.
            resDictionary.Add(HeaderItemNames.XTaxCode,
                CheckParamsForNull(supportObject.TransactionCode.ToString(),
                    nameof(supportObject.TransactionCode)));
            resDictionary.Add(HeaderItemNames.XTaxVersion,
                CheckParamsForNull(supportObject.FormatVersion, nameof(supportObject.FormatVersion)));
        }
    }
}
