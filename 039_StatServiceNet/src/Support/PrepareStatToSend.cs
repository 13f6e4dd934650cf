/*
 * Converts serialized stat XML into a request body of the form Request=<data>&Version=1. Each byte
 * is inverted, the result is Base64-encoded, and the Base64 symbols +, / and = are
 * percent-escaped. The public method validates its input and rethrows argument and preparation
 * errors unchanged, while wrapping any other error.
 */
using System;
using System.IO;
using Common.Interfaces;
using Microsoft.Extensions.Logging;
using StatService.Net.Interfaces.Exceptions;
using StatService.Net.Interfaces.Support;
using System.Text;

namespace StatService.Net.Support
{
    public class PrepareStatToSend : IPrepareStatToSend
    {
        private readonly ILogger<PrepareStatToSend> _logger;

        public PrepareStatToSend(ILogger<PrepareStatToSend> logger)
        {
            _logger = logger;
        }

        public Stream PrepareStatInfoToSend(Stream collectedStatInfo)
        {
            try
            {
                // Null and zero-length input both raise ArgumentException, which passes through
                // the catch blocks below untouched.
                if (collectedStatInfo == null)
                {
                    throw new ArgumentException("Передано пустое описание данных для конвертации");
                }

                if (collectedStatInfo.Length == 0)
                {
                    throw new ArgumentException("Передано пустое описание данных для конвертации");
                }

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
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при конвертации данных!");
                throw new FailedToPrepareMessageException("Неожиданная ошибка при конвертации данных",e);
            }
        }

        private Stream PrepareStatInfoToSendInternal(Stream collectedStatInfo)
        {
            using (var streamWithDataEncoded = EncodeXml(collectedStatInfo))
            {
                using (var streamWithDataEncodedInBase64 = Base64UrlEncode(streamWithDataEncoded))
                {
                    var returningMemoryStream = new MemoryStream();
                    var byteInfo = Encoding.ASCII.GetBytes("Request=");
                    returningMemoryStream.Write(byteInfo, 0, byteInfo.Length);
                    // The rewind is needed because Base64UrlEncode leaves its stream positioned at
                    // the end after writing.
                    streamWithDataEncodedInBase64.Position = 0;
                    streamWithDataEncodedInBase64.CopyTo(returningMemoryStream);
                    byteInfo = Encoding.ASCII.GetBytes("&Version=1");
                    returningMemoryStream.Write(byteInfo, 0, byteInfo.Length);
                    // The returned stream is left positioned at its end; StatCommonOperator
                    // rewinds it before sending.
                    return returningMemoryStream;
                }
            }
        }

        private Stream Base64UrlEncode(MemoryStream stream)
        {
            var returningMemoryStream = new MemoryStream();
            // Position is reset here, though ToArray copies the whole buffer regardless of it.
            stream.Position = 0;
            var convertToBaseInfo = Convert.ToBase64String(stream.ToArray());
            var constReplacingSymbols = new[] { "+", "/", "=" };
            foreach (var symb in constReplacingSymbols)
            {
                var charSymb = (char)symb[0];
                // The character code is printed in hex, so + becomes %2B, / becomes %2F and =
                // becomes %3D. Because % is not a Base64 symbol, earlier replacements are never
                // escaped again.
                var changeInfo = $"%{(byte)charSymb:X}";
                convertToBaseInfo = convertToBaseInfo.Replace(symb, changeInfo);
            }

            var bytesInfo = Encoding.ASCII.GetBytes(convertToBaseInfo);
            returningMemoryStream.Write(bytesInfo, 0, bytesInfo.Length);
            return returningMemoryStream;
        }

        private MemoryStream EncodeXml(Stream stream)
        {
            var memoryStream = new MemoryStream();
            stream.Position = 0;
            for (var readInfo = stream.ReadByte(); readInfo > 0; readInfo = stream.ReadByte())
            {
                // XOR with 255 inverts every bit; for example, < (0x3C) becomes 0xC3.
                var newByte = (byte)(readInfo ^ 255);
                memoryStream.WriteByte(newByte);
            }

            return memoryStream;
        }
    }
}
