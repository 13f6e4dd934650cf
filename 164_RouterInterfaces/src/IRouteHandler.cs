namespace Router.Interfaces
{
    /// <summary>
    /// Обработчик маршрутов: контроллер, методы которого с атрибутом маршрута вызывает роутер
    /// </summary>
    public interface IRouteHandler
    {
    }
}
