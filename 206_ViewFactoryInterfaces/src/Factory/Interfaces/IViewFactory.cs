using Common.View.Models;
using View.Interfaces;

namespace View.Factory.Interfaces
{
    /// <summary>
    /// Создает страницу представления внутри окна хоста.
    /// </summary>
    public interface IViewFactory
    {
        IViewPageAdapter CreateWebViewPageAdapter(PageProperty pageProperty, ViewModelType viewModelType);
    }
}
