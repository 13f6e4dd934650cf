using System;
using System.IO;
using StatService.Interfaces.StatItemsPart;

namespace StatService.Interfaces.Support
{
    /// <summary>
    /// Хэлпер сериализации стат. информации.
    /// </summary>
    public interface IStatSerializationHelper
    {
        /// <summary>
        /// Сериализовать собранную стат. информацию.
        /// </summary>
        /// <param name="statCommonObject">Объект содержащий собранную стат. информацию!</param>
        /// <param name="typeOfObject">Тип сериализуемого объекта.</param>
        /// <returns>Созданный поток.</returns>
        Stream SerializeStatInfo(IStatCommonObject statCommonObject, Type typeOfObject);
    }
}
