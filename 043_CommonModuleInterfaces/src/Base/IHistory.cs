/*
 * Contract for an operation history, appended one module name per call.
 */
using System.Collections.Generic;

namespace CommonModule.Interfaces.Base
{
    public interface IHistory
    {
        IEnumerable<string> OperationHistory { get; }
        void AddNewOperation(string moduleName);
    }
}
