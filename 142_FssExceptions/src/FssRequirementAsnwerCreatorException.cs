/*
 * Defines an exception, derived directly from System.Exception rather than
 * WebModuleSystemException, that records which requirement operation failed alongside the message.
 */
using System;

namespace Fss.Exceptions
{
    public class FssRequirementAsnwerCreatorException : Exception
    {
        /// <summary>
        /// Only code in this assembly can reassign this after construction.
        /// </summary>
        public TypeOperationRequirement TypeOperationRequirement { get; internal set; }

        public FssRequirementAsnwerCreatorException(
            string message,
            TypeOperationRequirement typeOperationRequirement)
            : base(message)
        {
            TypeOperationRequirement = typeOperationRequirement;
        }
    }

    public enum TypeOperationRequirement
    {
        CreateLink = 0,
        Import = 1
    }
}
