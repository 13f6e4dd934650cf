using System;
using CommonModule.Interfaces.PackageDesc.DocDesc;

namespace UnpackContainer.Interfaces.Specials
{
    /// <summary>
    /// Подготовка документа одного типа.
    /// </summary>
    public interface IPrepareDoc<T> where T : Enum
    {
        void PrepareDocInfo(IDoc docInfo);

        T TypeOfDoc { get; }
    }
}
