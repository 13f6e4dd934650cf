/*
 * Numbers error kinds with explicit values, so no member uses codes 3 to 9 and reordering members
 * keeps each code.
 */
namespace OnlineFc.Contract.Enums
{
	public enum OnlineFcApiErrorDesc
	{
		InternalServerError = 1,
		BadAuthRequest = 2,
		BadInputData = 10,
		FailedToSaveData = 11,
		VersionNotFound = 12,
		BadLoginOrPassword = 13,
		BadBlockStatus = 14,
		BadValidToken = 15,
		BadAcessOrRefreshToken = 16,
		DataNotEnabled = 17,
	}
}
