/*
 * Pairs a document-flow visible state with a text description in an immutable holder, since both
 * values are set only by the constructor and exposed through get-only properties.
 */
using Common.Interfaces.Enums;

namespace EdoHandler.Services.Models
{
    /// <summary>
    /// Описание видимого статуса
    /// </summary>
    public class VisibleStateDescription
    {
        #region Свойства
        /// <summary>
        /// Видимый статус
        /// </summary>
        public DocFlowVisibleState VisibleState { get; }

        /// <summary>
        /// Описание статуса
        /// </summary>
        public string Description { get; }
        #endregion

        #region Методы
        /// <summary>
        /// Stores both arguments as given with no checks, so a null or empty description is kept
        /// unchanged.
        /// </summary>
        public VisibleStateDescription(DocFlowVisibleState visibleState, string description)
        {
            VisibleState = visibleState;
            Description = description;
        }
        #endregion
    }
}
