namespace Common.Interfaces
{
    /// <summary>
    /// Интерфейс построителя основного приложения. 
    /// </summary>
    public interface IAppBuilder
    {
        /// <summary>
        /// Returns the application object whose Run method starts the main work.
        /// </summary>
        IManagedApp Build();
    }
}
