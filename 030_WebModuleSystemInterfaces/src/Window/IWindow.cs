using System;
using Common.View.Models;
using ZalneTro.Abstractions.Abstract;

namespace WebModuleSystem.Interfaces.Window
{
    /// <summary>
    /// Opens module windows owned by the host window passed as parentWindowHandle, and modelType
    /// picks a WPF or browser view. Methods that take continueAction hand back the outcome as an
    /// IShowWindowResult in that callback, invoked after the window closes.
    /// </summary>
    public interface IWindow
    {
        /// <summary>
        /// The only method here that takes no division code.
        /// </summary>
        void Show(IntPtr parentWindowHandle, ViewModelType modelType);
        /// <summary>
        /// Like Show but for the division in boxname; with no callback, the caller gets no result
        /// object.
        /// </summary>
        void ShowWithBoxname(string boxname, IntPtr parentWindowHandle, ViewModelType modelType);
        /// <summary>
        /// Окно ввода документа
        /// </summary>
        /// <param name="boxname">Код подразделения с которым будет работа</param>
        /// <param name="documentType">Тип документа, который необходимо первично заполнить</param>
        /// <param name="parentWindowHandle">Дескриптор родительского окна</param>
        /// <param name="modelType">Вид окна WPF или Browser</param>
        /// <param name="continueAction">Действие, которое необходимо выполнить после закрытия окна</param>
        void ShowWithDocument(
            string boxname,
            DocumentType documentType,
            IntPtr parentWindowHandle,
            ViewModelType modelType,
            Action<IShowWindowResult> continueAction);

        /// <summary>
        /// Окно работы с подразделением
        /// </summary>
        /// <param name="boxname">Код подразделения с которым будет работа</param>
        /// <param name="departmentType">Тип подразделения, с которым необходимо первично заполнить</param>
        /// <param name="parentWindowHandle">Дескриптор родительского окна</param>
        /// <param name="modelType">Вид окна WPF или Browser</param>
        /// <param name="continueAction">Действие, которое необходимо выполнить после закрытия окна</param>
        void ShowWithDepartment(
            string boxname,
            DepartmentType departmentType,
            IntPtr parentWindowHandle,
            ViewModelType modelType,
            Action<IShowWindowResult> continueAction);
        /// <summary>
        /// Просмотр файла на веб странице
        /// </summary>
        /// <param name="boxname">Код подразделения с которым будет работать модуль системы</param>
        /// <param name="filePath">Полный путь до файла</param>
        /// <param name="resultFileFolder">
        /// Путь до папки для сохранения файла в случае, если пользователь выберет
        /// что то менять в этом файле
        /// </param>
        /// <param name="parentWindowHandle">Дескриптор родительского окна</param>
        /// <param name="modelType">Вид окна WPF или Browser</param>
        /// <param name="continueAction">Действие, которое необходимо выполнить после закрытия окна</param>
        void ShowFile(
            string boxname,
            string filePath,
            string resultFileFolder,
            IntPtr parentWindowHandle,
            ViewModelType modelType,
            Action<IShowWindowResult> continueAction);
    }
}
