using Config.Interfaces;
using Config.Interfaces.Parts;

namespace WebModuleSystem.Interfaces
{
    /// <summary>
    /// AddService returns this builder, so registrations can be chained before a Build overload
    /// produces the provider.
    /// </summary>
    public interface IAppBuilder
    {
        IAppProvider Build(IWebAppConfig webAppConfig);
        /// <summary>
        /// Takes product info and folder settings instead of a whole web app config.
        /// </summary>
        IAppProvider Build(IProductInfo productInfo, IFolderSettings folderSettings);
        /// <summary>
        /// Добавляет сервис или перегружает имеющийся
        /// </summary>
        /// <typeparam name="TInterface">Тип интерфейса, либо непосредственно реализующего класса</typeparam>
        /// <typeparam name="TImpl">Тип реализующего класса</typeparam>
        /// <returns>Текущий построитель</returns>
        IAppBuilder AddService<TInterface, TImpl>() where TInterface : class where TImpl : class, TInterface;
    }
}
