namespace IxdeTro.Interface.Data.InternalAbstract
{
    /// <summary>
    /// Токен: слот считывателя и тип токена.
    /// </summary>
    public interface ITokenInfo
    {
        uint SlotId { get; }

        uint TokenType { get; }
    }
}
