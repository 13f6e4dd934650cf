namespace CommonModule.Interfaces.MK.Support
{
    /// <summary>
    /// Параметры авторизации в МК-Онлайн
    /// </summary>
    public interface IAuthParams
    {
        string Login { get; }

        string Password { get; }
    }
}
