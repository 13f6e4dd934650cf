namespace Common.Interfaces.Support
{
    /// <summary>
    /// A password as it may stand in a log: its first and last characters with stars between.
    /// </summary>
    public static class PasswordObfuscation
    {
        public static string ObfuscatePassword(this string password)
        {
            if (string.IsNullOrEmpty(password) || password.Length < 3)
            {
                return new string('*', password?.Length ?? 0);
            }

            return password[0] + new string('*', password.Length - 2) + password[^1];
        }
    }
}
