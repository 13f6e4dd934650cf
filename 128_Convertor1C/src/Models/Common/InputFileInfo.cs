/*
 * Pairs an input file identifier with its FileType.
 */
using Convertor1C.Enums;

namespace Convertor1C.Models.Common
{
	internal class InputFileInfo
	{
		public string FileId { get; set; }
		public FileType FileType { get; set; }
	}
}
