/*
 * Holds a shared string key as a static, get-only property initialized once.
 */
namespace Common {
    public static class ExtraKeys {
        public static string NeedConfirm { get; } = "need_confirm";
    }
}
