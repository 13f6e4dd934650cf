namespace Convertor1C.Interfaces
{
	/// <summary>
	/// Checks a deserialized source document and turns it into the target format.
	/// </summary>
	internal interface IFormatHandler<TSourceFormat, TTargetFormat>
	{
		void CheckDataCompleteness(TSourceFormat data);

		TTargetFormat Processing(TSourceFormat data);
	}
}
