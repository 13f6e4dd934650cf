/*
 * Base message contract with request id and type name; T must be a reference type.
 */
using System;

namespace CommonModule.Interfaces.MessagesInterfaces.Base
{
    public interface IMessageBase<T>
      where T : class
    {
        Guid RequestId { get; }
        string TypeName { get; }
    }
}
