using System;

namespace ZalneTro.Abstractions.Helpers.PackageDescription
{
    public static class PackageDescriptionHelper
    {
        /// <summary>
        /// Генерация UUID идентификатора
        /// </summary>
        /// <returns>Сгенерированный идентификатор</returns>
        public static string GenerateUuid()
        {
            // Format "N" gives 32 hex digits with no hyphens, e.g.
            // 3f2504e04f8911d39a0c0305e82c3301.
            return Guid.NewGuid().ToString("N");
        }
        /// <summary>
        /// Генерация названия файла контейнера
        /// </summary>
        /// <returns>Название файла контейнера</returns>
        public static string GenerateContainerFileName()
        {
            // Adding ".bin" gives a 36-character name.
            return GenerateUuid() + ".bin";
        }
    }
}
