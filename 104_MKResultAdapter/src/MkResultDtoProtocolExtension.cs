/*
 * Reads checking protocol text from an OnlineMkResultDto, either the overall protocol or the one
 * stored for a named checker. Both public methods first run CheckThatNormal, which throws
 * ArgumentException for a null DTO or a null CheckResult.
 */
using System;
using System.Linq;
using OnlineMK.Models.Out;

namespace MK.ResultAdapter
{
    public static class MkResultDtoProtocolExtension
    {
        /// <summary>
        /// Получения общего протокола обработки
        /// </summary>
        /// <param name="resultDto"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static string GetCommonProtocol(this OnlineMkResultDto resultDto)
        {
            CheckThatNormal(resultDto);

            // The protocol string is returned as stored, so it may be null or empty.
            return resultDto.CheckResult.Protocol;
        }

        /// <summary>
        /// Получения протокола по выбранному чекеру
        /// </summary>
        /// <param name="resultDto"></param>
        /// <param name="checkerName"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static string GetProtocolByCheckerName(this OnlineMkResultDto resultDto, string checkerName)
        {
            CheckThatNormal(resultDto);

            // Uses the first entry whose Checker equals checkerName with case-sensitive
            // comparison. A name with no entry raises ArgumentException instead of returning null.
            var checkerPair = resultDto.CheckResult.CheckersProtocols
                                       .FirstOrDefault(q => q.Checker == checkerName);

            if (checkerPair == null)
                throw new ArgumentException($"Переданный объект результата не имеет протокола по чекеру [{checkerName}]");

            return checkerPair.Protocol;
        }


        private static void CheckThatNormal(this OnlineMkResultDto resultDto)
        {
            if (resultDto == null) throw new ArgumentException("Передано пустое описание результат работы МК ");

            if (resultDto.CheckResult == null)
                throw new ArgumentException("Не возможно вытащить протокол проверки так как его нет!");
        }
    }
}
