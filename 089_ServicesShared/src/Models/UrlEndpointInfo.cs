namespace Services.Shared.Models
{
    /// <summary>
    /// Разобранная ссылка на контент: конечная точка, id в контейнере и id сообщения
    /// </summary>
    public record UrlEndpointInfo(string Endpoint, string ContainerId = null, string MessageId = null);
}
