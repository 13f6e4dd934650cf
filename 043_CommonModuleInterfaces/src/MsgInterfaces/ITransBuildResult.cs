using Common.Interfaces.Enums;
using Common.Interfaces.Support;
using CommonModule.Interfaces.Base;
using System.Collections.Generic;

namespace CommonModule.Interfaces.MsgInterfaces
{
    /// <summary>
    /// Extends ITransResult, so Message and ErrorCode travel with the built container.
    /// </summary>
    public interface ITransBuildResult :  ITransResult
    {

        /// <summary>
        /// Name of result container
        /// </summary>
        string NameOfContainer { get; set; }

        /// <summary>
        /// Container savedInfo
        /// </summary>
        IContentInfo ResPackage { get; set; }
        DepartmentType Department { get; set; }

        /// <summary>
        /// Supportung data like source and result package
        /// </summary>
        Dictionary<string, List<string>> MkDictionary { get; set; }

        /// <summary>
        /// DocFlowType and TranType below are raw int codes here, not ITypeOf as in IPackageDesc.
        /// Convert them when moving values between the two.
        /// </summary>
        string DocFlowId { get; set; }
        int DocFlowType { get; set; }
        int TranType { get; set; }
        string MsgId { get; set; }
    }
}
