/*
 * Turns a serialized statistics stream into a form-encoded request body. The input is validated,
 * then each byte is XOR-ed with 255. The result is Base64-encoded with '+', '/' and '='
 * percent-escaped, and the text is framed as Request=<data>&Version=1 in a new MemoryStream that
 * the caller owns and must dispose. Argument and preparation exceptions pass through unchanged;
 * any other failure is logged and wrapped.
 */
using System;
using System.IO;
using System.Text;
using StatService.Interfaces.Exceptions;
using StatService.Interfaces.Support;
using Logger.Interfaces;

namespace StatService.Support
{
    public class PrepareStatToSend : IPrepareStatToSend
    {
        private readonly ILogger<PrepareStatToSend> _logger;

        public PrepareStatToSend(ILogger<PrepareStatToSend> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Подготавливаем полученный набор статистики
        /// </summary>
        /// <param name="collectedStatInfo"></param>
        /// <returns></returns>
        public Stream PrepareStatInfoToSend(Stream collectedStatInfo)
        {
            try
            {
                if (collectedStatInfo == null)
                    throw new ArgumentException("Передано пустое описание данных для конвертации");
                // Length requires a seekable stream. The serialized XML from
                // StatSerializationHelper is a MemoryStream.
                if (collectedStatInfo.Length == 0)
                    throw new ArgumentException("Передано пустое описание данных для конвертации");

                return PrepareStatInfoToSendInternal(collectedStatInfo);
            }
            catch (FailedToPrepareMessageException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Ошибка при конвертации данных!");
                // Wrapping gives callers one exception type for unexpected failures and keeps the
                // cause as the inner exception.
                throw new FailedToPrepareMessageException("Неожиданная ошибка при конвертации данных", exception);
            }
        }

        /// <summary>
        /// Внутренний метод конвертации строки в требуемый формат отправки сообщения
        /// </summary>
        /// <param name="collectedStatInfo">Набор статистки</param>
        /// <returns>Возвращает подготовленную статистику</returns>
        private Stream PrepareStatInfoToSendInternal(Stream collectedStatInfo)
        {
            using (var encodedStatResult = EncodeXml(collectedStatInfo))
            {
                // The using blocks dispose the intermediate streams once their bytes have been
                // copied into the returned stream.
                using (var packResult = Base64UrlEncode(encodedStatResult))
                {
                    var memoryStreamWithPackedStatInfo = new MemoryStream();
                    var bytes = Encoding.ASCII.GetBytes("Request=");
                    memoryStreamWithPackedStatInfo.Write(bytes, 0, bytes.Length);

                    // Base64UrlEncode leaves its stream positioned at the end. It is rewound here,
                    // otherwise CopyTo would copy nothing.
                    packResult.Position = 0;
                    packResult.CopyTo(memoryStreamWithPackedStatInfo);

                    bytes = Encoding.ASCII.GetBytes("&Version=1");
                    memoryStreamWithPackedStatInfo.Write(bytes, 0, bytes.Length);

                    // The returned stream is left positioned after "&Version=1", so callers must
                    // seek to the start before reading.
                    return memoryStreamWithPackedStatInfo;
                }
            }
        }

        /// <summary>
        /// Кодируем это все в base64 и меняем служебные символы
        /// </summary>
        /// <param name="stream">Поток котоырй нужно кодировать</param>
        /// <returns></returns>
        private Stream Base64UrlEncode(MemoryStream stream)
        {
            var resultStream = new MemoryStream();

            stream.Position = 0;
            // ToArray copies the whole buffer regardless of Position. Example: bytes FB FF encode
            // to "+/8=", which becomes "%2B%2F8%3D" after the replacements below.
            var strResult = Convert.ToBase64String(stream.ToArray());

            foreach (var toReplace in new[] { "+", "/", "=" })
            {
                var hex = (byte)toReplace[0];
                // Each escape is the hex code of the character's ASCII value: '+' gives 2B, '/'
                // gives 2F and '=' gives 3D.
                var encodedLetter = $"%{hex:X}";
                strResult = strResult.Replace(toReplace, encodedLetter);
            }

            var resultBytes = Encoding.ASCII.GetBytes(strResult);
            resultStream.Write(resultBytes, 0, resultBytes.Length);
            return resultStream;
        }

        /// <summary>
        /// Шифруем Xml
        /// </summary>
        /// <param name="stream">Поток какой нужно кодировать</param>
        /// <returns></returns>
        private MemoryStream EncodeXml(Stream stream)
        {
            var memoryStreamToReturn = new MemoryStream();

            stream.Position = 0;

            var nextByte = stream.ReadByte();
            while (nextByte > 0)
            {
                // XOR with 255 flips all eight bits, so '<' (3C) becomes C3. Applying it again
                // restores the original byte.
                var fixByte = Convert.ToByte(nextByte ^ 255);
                memoryStreamToReturn.WriteByte(fixByte);
                nextByte = stream.ReadByte();
            }

            return memoryStreamToReturn;
        }
    }
}
