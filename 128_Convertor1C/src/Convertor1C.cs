/*
 * Converts one input XML file into an output file in a chosen directory. Convert asks
 * WorkWithFileHelper for the output type, version and name, opens the input read-only and picks a
 * handler by FileType. The ReestrFss and Poved handlers take the stream and path directly. The FSS
 * and 1C formats go through the generic FileProcessing, which deserializes, checks, transforms and
 * re-serializes with each format's namespace prefixes. Software and SoftVersion are computed once
 * from the executing assembly's name and version.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Convertor1C.Enums;
using Convertor1C.Handlers;
using Convertor1C.Helpers;
using Convertor1C.Interfaces;
using Convertor1C.Models.Common;
using Convertor1C.Models.Formats;
using Delimon.Win32.IO;
using File = Delimon.Win32.IO.File;
using FileAccess = Delimon.Win32.IO.FileAccess;
using FileMode = Delimon.Win32.IO.FileMode;
using Path = Delimon.Win32.IO.Path;

namespace Convertor1C
{
	internal static class Convertor1C
	{
		public static readonly string Software;
		public static readonly string SoftVersion;

		static Convertor1C()
		{
			var version = Assembly.GetExecutingAssembly().GetName().Version;
			Software = Assembly.GetExecutingAssembly().GetName().Name;
			SoftVersion = $"{version.Major}.{version.Minor}";
		}

		public static string Convert(string inputFilePath, string outputDirPath, string fileCounter = null)
		{
			FileLogger.LogInfo("Начинаем процесс конвертации");

			var outputFileInfo = WorkWithFileHelper.GetOutputFileInfo(inputFilePath, fileCounter);
			var outputFilePath = Path.Combine(outputDirPath, outputFileInfo.NewFilename);

			FileLogger.LogInfo(
				$"Информация о выходном документе: формат - {outputFileInfo.FileType}; " +
				$"версия - {outputFileInfo.FileVersion}; " +
				$"новое имя - {outputFileInfo.NewFilename}");

			// File and FileMode are aliased to the Delimon types, so the input is opened through
			// System.IO by full name. FileShare.Read lets other readers open the file while it is
			// being read.
			using (var stream = System.IO.File.Open(inputFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
			{
				switch (outputFileInfo.FileType)
				{
					case FileType.ReestrFss:
						var reestrFssHandler = new ReestrFssHandler();
						reestrFssHandler.Processing(stream, outputFilePath);
						break;
					case FileType.Poved:
						// The SBIS variant is chosen only by an exact match on the version string.
						if (outputFileInfo.FileVersion == "СБИС")
						{
							var povedHandlerSbis = new PovedSbisHandler();
							povedHandlerSbis.Processing(stream, outputFilePath);
						}
						else
						{
							var povedHandler = new PovedHandler();
							povedHandler.Processing(stream, outputFilePath);
						}
						break;
					case FileType.PrParseReestrFile:
						// Only the major part of the version selects the handler: for example,
						// "2.0" gives "2" and the V2 format. For each major version the source and
						// target types are the same.
						var sourceVersion = outputFileInfo.FileVersion.Split('.')[0];

						switch (sourceVersion)
						{
							case "1":
								FileProcessing<DocFssV1, DocFssV1>(stream, outputFilePath, new FormatFssV1Handler<DocFssV1>());
								break;
							case "2":
								FileProcessing<DocFssV2, DocFssV2>(stream, outputFilePath, new FormatFssV2Handler<DocFssV2>());
								break;
							default:
								throw new Exception("Не удалось найти обработчик для текущей версии входного файла");
						}
						break;
					case FileType.Format1C:
						// A 1C rowset is turned into the version 1 FSS envelope.
						FileProcessing<Rowset1C, DocFssV1>(stream, outputFilePath, new Format1CHandler<DocFssV1>());
						break;
					default:
						throw new Exception("Не удалось найти обработчик формата");
				}
			}

			FileLogger.LogInfo($"Конвертация завершена");

			return outputFilePath;
		}

		private static void FileProcessing<TSourceFormat, TTargetFormat>(
			Stream stream,
			string outputFilePath,
			IFormatHandler<TSourceFormat, TTargetFormat> formatHandler
			)
			where TSourceFormat : class, new()
			where TTargetFormat : class, IFormatNamespaces, new()
		{
			try
			{
				// Rewinds so that deserialization starts at the first byte; a stream that cannot
				// seek is read from its current position.
				if (stream.CanSeek)
				{
					stream.Seek(0, SeekOrigin.Begin);
				}

				var sourceSerializer = new XmlSerializer(typeof(TSourceFormat));
				var sourceData = (TSourceFormat)sourceSerializer.Deserialize(stream);

				// Completeness is checked on the deserialized data before Processing runs.
				formatHandler.CheckDataCompleteness(sourceData);
				var targetData = formatHandler.Processing(sourceData);

				var targetSerializer = new XmlSerializer(typeof(TTargetFormat));
				var settings = new XmlWriterSettings
				{
					Indent = true,
					IndentChars = "\t"
				};

				// FileMode.Create replaces any existing output file, and both streams are disposed
				// before the method returns.
				using (var fileStream = File.Open(outputFilePath, FileMode.Create, FileAccess.ReadWrite))
				using (var writer = XmlWriter.Create(fileStream, settings))
				{
					targetSerializer.Serialize(writer, targetData, targetData.GetFormatNamespaces);
				}
			}
			catch (Exception e)
			{
				// Any failure is rethrown as a plain Exception whose message carries only the
				// original message, in brackets.
				throw new Exception($"Не удалось обработать файл [{e.Message}]");
			}
		}
	}
}
