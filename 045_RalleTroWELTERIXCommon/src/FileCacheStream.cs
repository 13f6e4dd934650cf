using System;
using System.IO;

namespace RalleTro.WELTERIX.Common
{
    /// <summary>
    /// Поток, который сначала пишет в файл на диске, потом обеспечивает чтение по нему
    /// Чтобы не создавать кучу файлов, минимальная длина файла указывется в конструкторе
    /// </summary>
    public class FileCacheStream : Stream
    {
        /// <summary>
        /// A MemoryStream when the input was short, otherwise a read-only FileStream on Path.
        /// </summary>
        private readonly Stream outputStream;

        /// <summary> Путь к файлу </summary>
        /// <remarks> null если  копилась только память </remarks>
        public string Path { get; private set; }

        /// <summary> Минимальная длина потока при которой начинается запись в файл </summary>
        public int MinFileLength { get; private set; }

        private const string LoadPostfix = "_loading";
        /// <summary>
        /// 1 MiB + 1 = 1048577 bytes, so inputs up to 1048576 bytes stay in memory.
        /// </summary>
        private const int MinFileLengthDef = 1024*1024 + 1;
        private const int CopyBufferSize = 4096;

        /// <param name="path">путь для файла</param>
        /// <param name="minFileLength">минимальная длина для записи в файл</param>
        public FileCacheStream(Stream input, string path, int minFileLength = MinFileLengthDef)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path null or empty");
            }

            // 0 and 1 are accepted and skip the in-memory probe, so even an empty input then goes
            // to a file.
            if (minFileLength < 0)
            {
                throw new ArgumentException("minFileLength must > 0");
            }

            Path = path;
            MinFileLength = minFileLength;

            // The data is written to Path + "_loading" and moved to Path only when complete;
            // File.Move fails if Path already exists.
            var tmpPath = Path + LoadPostfix;

            try
            {
                byte[] data = null;
                int dataLength = 0;

                // читаем первые minFileLength байт
                // чтобы потом решить выводить ли их в файл
                if (minFileLength > 1)
                {
                    data = new byte[minFileLength];
                    // Reads until minFileLength bytes are collected or the input ends.
                    int readCount;
                    while (dataLength < minFileLength
                           && (readCount = input.Read(data, dataLength, minFileLength - dataLength)) > 0)
                    {
                        dataLength += readCount;
                    }

                    // если поток меньше установленной длины, значит не надо и файл создавать.
                    // все эти символы копим в памяти
                    if (dataLength < minFileLength)
                    {
                        if (dataLength == 0)
                        {
                            // если длина 0, то инициализируем просто пустой поток
                            outputStream = new MemoryStream();
                        }
                        else
                        {
                            // если меньше minFileLength, то создаем поток из этих символов
                            var exactData = new byte[dataLength];
                            // Copied to an exact-size array because a MemoryStream over the full
                            // buffer would report minFileLength as its length.
                            System.Array.Copy(data, exactData, dataLength);
                            outputStream = new MemoryStream(exactData);
                        }
                        // A null Path marks memory mode, and Dispose then deletes nothing.
                        Path = null; // выводим признак, что файл пуст
                        return;
                    }
                }

                // если длина не меньше minFileLength,
                // то начинаем его писать и читать оставшуюся часть потока
                FileStream outFile = null;
                try
                {
                    // загружаем во временный файл,
                    // чтоб файл открытый на скачку или открытый в браузере, не мешал
                    // потом переименуем файл после записи в временный файл
                    outFile = File.Create(tmpPath);

                    // записываем начальную часть вычитанную в памяти
                    if (data != null && dataLength > 0)
                    {
                        outFile.Write(data, 0, dataLength);
                    }

                    // читаем остальное и пишем в файл
                    var copyBuffer = new byte[CopyBufferSize];
                    int readLength;
                    while ((readLength = input.Read(copyBuffer, 0, CopyBufferSize)) > 0)
                    {
                        outFile.Write(copyBuffer, 0, readLength);
                    }
                }
                finally
                {
                    // The file must be closed before it is moved below.
                    if (outFile != null)
                        outFile.Dispose();
                }
            }
            finally
            {
                // The input is disposed on every path, including the early return for memory mode.
                input.Dispose();
            }

            // переименовываем файл обратно, чтоб закрепить результат
            File.Move(tmpPath, Path);

            outputStream = File.OpenRead(path);
        }

        #region базовые методы

        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// Both backing streams support seeking.
        /// </summary>
        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void Flush()
        {
            outputStream.Flush();
        }

        public override long Length
        {
            get { return outputStream.Length; }
        }

        public override long Position
        {
            get
            {
                return outputStream.Position;
            }
            set
            {
                outputStream.Position = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return outputStream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return outputStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException("Поток позволяет только читать");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("Поток позволяет только читать");
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            outputStream.Dispose();
            if (Path != null)
            {
                // Deletes the file on dispose, so it lives only as long as this object.
                File.Delete(Path);
            }
        }
    }
}
