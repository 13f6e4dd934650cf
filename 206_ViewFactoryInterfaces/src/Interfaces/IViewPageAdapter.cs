using System;
using Common.Interfaces.Enums;

namespace View.Interfaces
{
    /// <summary>
    /// Страница представления в дочернем окне хоста.
    /// </summary>
    public interface IViewPageAdapter
    {
        /// <summary>
        /// Дескриптор дочернего окна страницы
        /// </summary>
        IntPtr Handle { get; }

        /// <summary>
        /// Состояние загрузки страницы
        /// </summary>
        ViewState ViewState { get; }

        /// <summary>
        /// Закрывает страницу и освобождает ее
        /// </summary>
        void Kill();

        /// <summary>
        /// Переходит на домашнюю страницу
        /// </summary>
        void NavigateToHomePage();

        /// <summary>
        /// Меняет размер страницы
        /// </summary>
        void OnResize(int width, int height);

        /// <summary>
        /// Отбирает документооборот по коду подразделения и организации
        /// </summary>
        void SetFilterBoxname(string boxName, string orgName);
    }
}
