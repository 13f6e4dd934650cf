using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Handles;
using System;
using System.Runtime.InteropServices;

namespace IxdeTro.Helper.Static
{
    internal static class MarshalHelper
    {
        /// <summary>
        /// Метод для (ручной) маршаллинга управляемых объектов, не несущих в себе указатели (несложных структур, например, как CRYPT_HASH_SIGNATURE),
        /// который не зависит от размерности системы => единый код для x86, x64, ARMx64 (ARMx32 - нет Software CSP).
        /// </summary>
        /// <typeparam name="T">Тип исходного управляемого объекта.</typeparam>
        /// <param name="inputObject">Исходный управляемый объект.</param>
        /// <returns>Помеченный для маршаллинга (ручного) неуправляемый указатель с данными.</returns>
        public static SafeLocalAllocHandle GetIntPtr<T>(T inputObject) where T : struct
        {
            // The returned handle owns the allocated block, and the caller must dispose it.
            int cbSizeOfObject = Marshal.SizeOf(typeof(T));

            var handle = new SafeLocalAllocHandle(cbSizeOfObject);
            // fDeleteOld is false because the freshly allocated block holds no earlier structure
            // whose references would need freeing.
            Marshal.StructureToPtr(inputObject, handle.DangerousGetHandle(), false);

            return handle;
        }

        /// <summary>
        /// Чтение строки, создается SafeString != Win32SafeString:(.
        /// </summary>
        /// <returns>Значение из указателя.</returns>
        public static unsafe string ReadWideString(this IntPtr ptrWStr)
        {            
            // On Windows the conversion reads 2-byte units. The path below reads 4-byte UTF-32
            // units until a zero unit.
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return Marshal.PtrToStringUni(ptrWStr);
            }

            //На Linux - PtrToStringUni - мусор, компиляция с -fshort-wchar вроде как не причем (проверяется IsWcharSize2); пришлось сделать этот велосипед с AppendCharToString
            //https://unix.stackexchange.com/questions/378504/marshalling-null-terminated-wide-strings-to-char-from-c-sharp-in-mono-on-linux
            var tmpOut = new System.Text.StringBuilder();

            var currentPos = (byte*)ptrWStr.ToPointer(); //непосредственно начало строки
            // ptrWStr must not be IntPtr.Zero on this path, and the string must end in a 4-byte
            // zero unit. Otherwise the loop reads past the buffer.
            var strFromUTFArr = System.Text.Encoding.UTF32.GetString(currentPos, 4);

            while(strFromUTFArr != "\0") //строка завершается \0
            {
                tmpOut.Append(strFromUTFArr);

                currentPos += 4; //перемещение к следующему слову, т.к. один символ в UTF32 занимает 4 байта
                strFromUTFArr = System.Text.Encoding.UTF32.GetString(currentPos, 4);
            }

            return tmpOut.ToString();
        }
    }
}
