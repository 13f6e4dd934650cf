using System;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Router.Interfaces.Results;

namespace Common.View
{
    /// <summary>
    /// What a window or page asks of the view model it shows.
    /// </summary>
    public interface IViewModelBehavior
    {
        ICommonSettings CommonSettings { get; }

        string WindowCaption { get; }

        string StartAddress { get; set; }

        Task<IHandlerResult> RedirectResult { get; set; }

        Action CloseWindowAction { get; set; }

        bool ThrowExceptionOnInitFail { get; }

        ViewState ViewState { get; set; }
    }
}
