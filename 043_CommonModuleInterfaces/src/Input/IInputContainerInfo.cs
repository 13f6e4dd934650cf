using System;
using Common.Interfaces.Enums;
using Common.Interfaces.Support;

namespace CommonModule.Interfaces.Input
{
    /// <summary>
    /// Every member is settable. An unset DateSended is DateTime.MinValue, and an unset
    /// DepartamentName is the DepartmentType value 0.
    /// </summary>
    public interface IInputContainerInfo
    {
        /// <summary>
        /// Department to work in
        /// </summary>
        DepartmentType DepartamentName { get; set; }

        /// <summary>
        /// Info about source container
        /// </summary>
        IContentInfo ContainerSavedInfo { get; set; }

        /// <summary>
        /// Contaier name
        /// </summary>
        string NameOfContainer { get; set; }

        /// <summary>
        /// Id of msg
        /// </summary>
        string MsgId { get; set; }


        /// <summary>
        /// Date when msg arrived to msegment
        /// </summary>
        DateTime DateSended { get; set; }
    }
}
