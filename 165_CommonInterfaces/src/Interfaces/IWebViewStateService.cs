using Common.Interfaces.Enums;

namespace Common.Interfaces.Interfaces
{
    /// <summary>
    /// Принимает состояние инициализации web-представления и ошибки его процесса.
    /// </summary>
    public interface IWebViewStateService
    {
        bool IsStateSet { get; }

        void SetState(ViewState state);

        void AppendError(string ex);

        void AppendProcessFiledError(string error);
    }
}
