/*
 * The target name, FileType and version that Convert uses to choose a handler.
 */
using Convertor1C.Enums;

namespace Convertor1C.Models.Common
{
	internal class OutputFileInfo
	{
		public string NewFilename { get; set; }
		public FileType FileType { get; set; }
		public string FileVersion { get; set; }
	}
}
