using System;
using CommonModule.Interfaces.CalcInfo;
using CommonModule.Interfaces.MsgInterfaces;

namespace UnpackContainer.Interfaces.Base
{
    /// <summary>
    /// Распаковщик одного типа документооборота; packageDesc - разобранное описание пакета.
    /// </summary>
    public interface ITypeOfEdoUnpacker<T> where T : Enum
    {
        T TypeOfUnpacker { get; }

        void UnpackContainer(ITransInfo transInfo, string pathToUnzipFolderWithDoc, IFormatDetector<T> formatDetector, object packageDesc);
    }
}
