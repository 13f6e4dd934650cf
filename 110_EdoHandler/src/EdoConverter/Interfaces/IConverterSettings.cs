namespace EdoConverter.Interfaces
{
    /// <summary>
    /// Settings of the converter.
    /// </summary>
    public interface IConverterSettings
    {
        int ConvertDataCount { get; }
    }
}
