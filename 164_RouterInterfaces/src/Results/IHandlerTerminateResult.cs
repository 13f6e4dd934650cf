namespace Router.Interfaces.Results
{
    /// <summary>
    /// Результат, завершающий работу окна
    /// </summary>
    public interface IHandlerTerminateResult : IHandlerResult
    {
    }
}
