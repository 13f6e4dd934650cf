using Common.Interfaces.Enums;
using CommonModule.Interfaces.Base;
using CommonModule.Interfaces.Input;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using System.Collections.Generic;

namespace CommonModule.Interfaces.MsgInterfaces.TransBuildInfo
{
    /// <summary>
    /// Input for building a transaction. StrategyName and InputTransInfo are read-only. Doc flow
    /// id, department, doc flow type, transaction type and the document list are settable, so a
    /// later step can change them before the build.
    /// </summary>
    public interface ITransBuildInfo
    {
        /// <summary>
        /// Strategy name calc in CalcStrategy
        /// </summary>
        string StrategyName { get;  }

        /// <summary>
        /// Document flow id in msg
        /// </summary>
        string DocFlowId { get; set; }

        /// <summary>
        /// Info are used like supporting data
        /// </summary>
        DepartmentType DepartmentName { get; set; }

        /// <summary>
        /// Doc flow type
        /// </summary>
        int DocflowType { get; set; }

        /// <summary>
        /// Type of trans for factory
        /// </summary>
        int TransTypeForCreate { get; set; }

        /// <summary>
        /// Info about docs id
        /// </summary>
        IEnumerable<IDocsTypeForCreate> DocsTypeForCreate { get; set; }

        /// <summary>
        /// Input data about trans
        /// </summary>
        IInputTransInfo InputTransInfo { get; }

        /// <summary>
        /// Info for dep
        /// </summary>
        Dictionary<string, List<string>> InputSupportInfo { get; }
       
    }
}
