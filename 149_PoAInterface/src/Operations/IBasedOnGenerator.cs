using System.IO;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Models;

namespace PoA.Interface.Operations
{
    /// <summary>
    /// Converts an existing power of attorney from one format version to another. The Stream
    /// overload returns only the new content; the byte-array overloads also return an IPoADocInfo,
    /// with the content as a stream or as bytes. The first CreateFileName starts from the existing
    /// name, and its sender INN, KPP and iFnsNumber are optional, defaulting to null; the second
    /// requires all three.
    /// </summary>
    public interface IBasedOnGenerator
    {
        /// <summary>
        /// Создает на основе существующей в определенном формате доверенность к нужному типу
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="to"></param>
        /// <param name="existContent"></param>
        /// <returns></returns>
        Stream CreateNew(FormatVersion fromType, FormatVersion to, Stream existContent);

        /// <summary>
        /// Создает на основе существующей в определенном формате доверенность к нужному типу, в байт массиве
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="to"></param>
        /// <param name="existContent"></param>
        /// <returns></returns>
        (IPoADocInfo docInfo, Stream Stream) CreateNew(FormatVersion fromType, FormatVersion to, byte[] existContent);

        /// <summary>
        /// Создает на основе существующей в определенном формате доверенность к нужному типу, в байт массиве
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="to"></param>
        /// <param name="existContent"></param>
        /// <returns></returns>
        (IPoADocInfo poADocInfo, byte[] content) CreateNewByteArray(FormatVersion fromType, FormatVersion to, byte[] existContent);

        /// <summary>
        /// Получить имя файла по существующему имени, получателю ИНН КПП и ифнс
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="to"></param>
        /// <param name="existFileName"></param>
        /// <param name="senderInn"></param>
        /// <param name="senderKpp"></param>
        /// <param name="iFnsNumber"></param>
        /// <returns></returns>
        string CreateFileName(FormatVersion fromType, FormatVersion to, string existFileName, string senderInn = null,
            string senderKpp = null, string iFnsNumber = null);

        /// <summary>
        /// Получить имя файла по ИНН КПП и ИФНС
        /// </summary>
        /// <param name="to"></param>
        /// <param name="senderInn"></param>
        /// <param name="senderKpp"></param>
        /// <param name="iFnsNumber"></param>
        /// <returns></returns>
        string CreateFileName(FormatVersion to, string senderInn, string senderKpp, string iFnsNumber);
    }
}
