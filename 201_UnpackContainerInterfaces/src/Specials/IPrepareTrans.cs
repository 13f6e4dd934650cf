using System;
using UnpackContainer.Interfaces.Base;

namespace UnpackContainer.Interfaces.Specials
{
    /// <summary>
    /// Подготовка документов транзакции одного типа.
    /// </summary>
    public interface IPrepareTrans<T> : IPrepare where T : Enum
    {
        T TypeOfTrans { get; }
    }
}
