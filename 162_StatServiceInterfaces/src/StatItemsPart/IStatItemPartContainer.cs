using System.Collections.Generic;
using System.Xml.Serialization;

namespace StatService.Interfaces.StatItemsPart
{
    /// <summary>
    /// Контейнер статистического элемента.
    /// </summary>
	public interface IStatItemPartContainer : IXmlSerializable
    {
        /// <summary>
        /// Вложеные статистические элементы.
        /// </summary>
        List<IStatItem> Items { get; }

        /// <summary>
        /// Добавить вложенный статистический элемент.
        /// </summary>
        /// <param name="name">Имя элемента.</param>
        /// <param name="value">Значение элемента.</param>
        /// <returns>Добавленый статистический элемент.</returns>
        IStatItem Add(string name, string value = "");
    }
}
