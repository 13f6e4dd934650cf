/*
 * Holds the pending-row batch size, 300 unless changed.
 */
using EdoConverter.Interfaces;

namespace EdoConverter.Services
{
    public class ConverterSettings : IConverterSettings
    {
        public int ConvertDataCount { get; set; } = 300;
    }
}
