namespace Common.Interfaces.Models.ProgressContainer
{
    /// <summary>
    /// Статус сохранения контейнера.
    /// </summary>
    public enum ContainerStatus
    {
    }
}
