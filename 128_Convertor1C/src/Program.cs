/*
 * Command-line entry point: takes an input path, an output directory and an optional file counter,
 * then runs the conversion. It prints a two-line result and returns 0 on success or -1 on any
 * error.
 */
using System;
using System.Text;
using Convertor1C.Enums;
using Convertor1C.Helpers;
using Delimon.Win32.IO;

namespace Convertor1C
{
	public class Program
	{
		/// <summary>
		/// A null message becomes empty; the two-character text \r is dropped and the text \n
		/// becomes a period.
		/// </summary>
		private static string QuotedErrorMessage(string message)
		{
			return (message ?? string.Empty).Replace("\\r", "").Replace("\\n", ".");
		}

		public static int Main(string[] args)
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			Console.OutputEncoding = Encoding.Default;
			// On success, input a.xml prints 1/1"a.xml" and then Succeded:"<output path>". On
			// failure the status is Failed and the error message goes inside the quotes.
			var result = "1/1\"{0}\"\r\n{1}:\"{2}\"";
			var success = true;

			FileLogger.LogInfo($"Конвертер начал работу. Аргументы: {(args.Length > 0 ? string.Join(", ", args) : "-")}");

			try
			{
				string outputFilePath;

				switch (args.Length)
				{
					case 2:
						outputFilePath = Convertor1C.Convert(args[0], args[1]);
						break;
					case 3:
						outputFilePath = Convertor1C.Convert(args[0], args[1], args[2]);
						break;
					default:
						throw new Exception("Не верные аргументы для конвертера 1С: \"Путь до конвертируемого файла\" \"Путь до директории, в которую нужно сохранить результат конвертирования\"\"Счётчик файла Реестр ФСС за день\"");
				}

				result = string.Format(result, Path.GetFileName(args[0]), ConversionResultStatus.Succeded, outputFilePath);
			}
			catch (Exception e)
			{
				success = false;
				result = string.Format(result, 
					QuotedErrorMessage(args.Length > 0 ? Path.GetFileName(args[0]) : null), ConversionResultStatus.Failed, QuotedErrorMessage(e.Message));
				FileLogger.LogError(e);
			}

			Console.WriteLine(result);

			FileLogger.LogInfo($"Конвертер закончил работу с результатом: {result}");

			return success ? 0 : -1;
		}
	}
}
