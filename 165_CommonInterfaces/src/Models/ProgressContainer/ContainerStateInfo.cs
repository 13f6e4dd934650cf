namespace Common.Interfaces.Models.ProgressContainer
{
    /// <summary>
    /// Сведения о состоянии сохранения контейнера.
    /// </summary>
    public class ContainerStateInfo
    {
    }
}
