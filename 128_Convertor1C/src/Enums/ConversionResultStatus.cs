/*
 * Names the two outcomes a conversion can end with.
 */
namespace Convertor1C.Enums
{
	internal enum ConversionResultStatus
	{
		Succeded,
		Failed
	}
}
