namespace ZalneTro.Abstractions.Enums
{
    /// <summary>
    ///     Откуда контейнер: создан или загружен
    /// </summary>
    public enum ContainerSource
    {
        New,
        Existing
    }
}
