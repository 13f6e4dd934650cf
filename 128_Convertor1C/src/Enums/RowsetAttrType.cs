/*
 * Names the ROWSET attributes whose absence ReestrFssHandler reports as errors.
 */
namespace Convertor1C.Enums
{
	internal enum RowsetAttrType
	{
		Version,
		Software,
		SoftVersion,
		Author,
		Phone,
		Email
	}
}
