/*
 * Exposes the constant key "need_confirm" through a read-only static property.
 */
namespace Common
{
    public static class ExtraKeys
    {
        private static readonly string needConfirm = "need_confirm";

        public static string NeedConfirm { get { return needConfirm; } }
    }
}
