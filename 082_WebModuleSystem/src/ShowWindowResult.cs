/*
 * Carries the outcome handed to a window's continuation: success flag and message.
 */
using WebModuleSystem.Interfaces.Window;

namespace WebModuleSystem
{
    class ShowWindowResult : IShowWindowResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
