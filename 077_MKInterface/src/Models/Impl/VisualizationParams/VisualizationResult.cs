/*
 * Holds the result path, visualizer name and error text of a visualization.
 */
using System.Text.Json.Serialization;

namespace MK.Interface.Models.Impl.VisualizationParams
{
    public class VisualizationResult
    {
        [JsonPropertyName("resultPath")] public string ResultPath { get; set; }

        [JsonPropertyName("visualizerName")] public string VisualizerName { get; set; }

        /// <summary>
        /// ErrorText is bound to the JSON key errorName, not errorText.
        /// </summary>
        [JsonPropertyName("errorName")] public string ErrorText { get; set; }
    }
}
