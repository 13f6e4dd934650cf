/*
 * Names the input file kinds the converter tells apart.
 */
namespace Convertor1C.Enums
{
	internal enum FileType
	{
		PrParseReestrFile,
		Format1C,
		ReestrFss,
		Poved
	}
}
