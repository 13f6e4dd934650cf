/*
 * JSON model of a window's size and optional state; a missing state deserializes as null because
 * WindowState is nullable.
 */
using System.Text.Json.Serialization;

namespace Router.Shared.Models
{
    public class WindowData
    {
        [JsonPropertyName("windowSize")] public WindowSize WindowSize { get; set; }
        [JsonPropertyName("windowState")] public WindowState? WindowState { get; set; }
    }

    public enum WindowState
    {
        Normal, Minimized, Maximized,
    }

    /// <summary>
    /// Positional record, so two sizes with equal width and height compare equal.
    /// </summary>
    public record WindowSize(double Width, double Height);
}
