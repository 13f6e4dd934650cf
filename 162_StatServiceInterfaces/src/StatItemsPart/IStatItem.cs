using System.Xml.Serialization;

namespace StatService.Interfaces.StatItemsPart
{
    /// <summary>
    /// Элемент статистики.
    /// </summary>
	public interface IStatItem : IStatItemPartContainer
    {
        /// <summary>
        /// Имя элемента.
        /// </summary>
        /// <remarks>
        /// Уникально в контексте элемента родителя.
        /// </remarks>
        string Name { get; set; }

        /// <summary>
        /// Значение элемента.
        /// </summary>
        string Value { get; set; }
    }
}
