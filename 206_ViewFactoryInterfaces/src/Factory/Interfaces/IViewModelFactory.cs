using Common.View.Models;
using Common.View.ViewModels;

namespace View.Factory.Interfaces
{
    /// <summary>
    /// Создает модель представления по ее виду и категории; без категории - для окна.
    /// </summary>
    public interface IViewModelFactory
    {
        CommonViewModel CreateViewModel(ViewModelType type, ViewModelCategory category = ViewModelCategory.Window);
    }
}
