using System;
using System.IO;

namespace RalleTro.WELTERIX.Common
{
    /// <summary>
    /// Поток, который сначала пишет в файл на диске, предоставляет запись в поток
    /// После записи файл убивается при Dispose (при закрытии потока)
    /// </summary>
    public class FileCacheStreamExternalWritable : FileStream
    {
        private const int MinFileLengthDef = 1048577;

        /// <param name="input">на что проверяем</param>
        /// <param name="path">путь для файла, если достигнется MinFileLength</param>
        /// <param name="minFileLength">минимальная длина для записи в файл</param>
        public static Stream Create(Stream input, string path, int minFileLength = MinFileLengthDef)
        {
            // The returned stream is positioned at the end of the copied data, so seek to 0 before
            // reading. The input is not disposed here.
            Stream outputStream;

            // Zero or a negative value means no memory stage, so the data always goes to a file.
            if (minFileLength <= 0)
            {
                // no limit - file stream
                outputStream = CreateEmpty(path);

                input.CopyTo(outputStream);
                return outputStream;
            }

            // prepare buffer for rw-test
            var data = new byte[minFileLength];
            var dataLength = input.Read(data, 0, data.Length);

            // Fewer than minFileLength bytes from one Read means memory; exactly minFileLength or
            // more means a file.
            if (dataLength < data.Length)
            {
                // small input - memory stream
                outputStream = new MemoryStream();
            }
            else
            {
                // large input - file stream
                outputStream = CreateEmpty(path);
            }
            
            // read and write test data
            outputStream.Write(data, 0, dataLength);
            input.CopyTo(outputStream);

            return outputStream;
        }

        public static Stream Create(long inputLength, string path, int minFileLength = MinFileLengthDef)
        {
            // Only lengths strictly above minFileLength get a file.
            if (inputLength > minFileLength)
            {
                return CreateEmpty(path);
            }
            // no actual need to write something to check read/write condition
            return new MemoryStream();
        }

        private static FileCacheStreamExternalWritable CreateEmpty(string path)
        {
            // CreateNew throws if a file already exists at path.
            return new FileCacheStreamExternalWritable(path, FileMode.CreateNew, FileAccess.ReadWrite);
        }

        private FileCacheStreamExternalWritable(string path, FileMode mode, FileAccess access)
            : base(path, mode, access)
        {
            Path = path;
        }

        #region свойства

        public string Path { get; private set; }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Closed first so the handle is released before the file is deleted.
            base.Dispose(disposing);
            if (File.Exists(Path))
            {
                File.Delete(Path);
            }
        }
    }
}
