namespace Common.View.Models
{
    /// <summary>
    /// Где показывается модель представления: в своем окне или на странице внутри окна хоста.
    /// </summary>
    public enum ViewModelCategory
    {
        Window,
        Page
    }
}
