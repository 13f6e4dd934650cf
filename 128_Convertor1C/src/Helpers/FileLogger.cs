/*
 * Appends timestamped lines, separated by tabs and pipes, to log/Converter1C.log under the
 * application base directory. Each line records the level, the calling member's name and the
 * message.
 */
using System;
using System.Runtime.CompilerServices;
using Delimon.Win32.IO;

namespace Convertor1C.Helpers
{
	public static class FileLogger
	{
		private enum LogLevel
		{
			Info,
			Error
		}

		private static readonly string LogFormat = "{0:yyyy-MM-dd hh:mm:ss}\t|\t{1}\t|\t{2}\t|\t{3}\n";
		private static readonly string LogDirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
		private static readonly string LogFilePath = Path.Combine(LogDirPath, "Converter1C.log");

		public static void LogInfo(string message, [CallerMemberName] string memberName = null)
		{
			Log(LogLevel.Info, memberName, message);
		}

		public static void LogError(Exception exception, [CallerMemberName] string memberName = null)
		{
			Log(LogLevel.Error, memberName, exception.ToString());
		}

		private static void Log(LogLevel logLevel, string memberName, string message)
		{
			// Creating the directory on every call means the first log line needs no setup; the
			// call does nothing when the folder already exists.
			Directory.CreateDirectory(LogDirPath);
			File.AppendAllText(LogFilePath, string.Format(LogFormat, DateTime.Now, logLevel, memberName, message));
		}
	}
}
