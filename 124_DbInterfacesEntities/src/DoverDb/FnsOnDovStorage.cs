using System;

namespace Db.Interfaces.Entities.DoverDb
{
    /// <summary>
    /// Хранилище ЭМЧД перед обработкой
    /// </summary>
    public class FnsOnDovStorage
    {
        public Guid Id { get; set; }

        /// <summary>
        /// A Guid like ElectronPoA.Id, pairing this row with the ElectronPoA navigation below.
        /// </summary>
        public Guid IdElectron { get; set; }

        /// <summary>
        /// Название файла
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Содержимое файла
        /// </summary>
        public byte[] FileXml { get; set; }

        /// <summary>
        /// Навигация 
        /// </summary>
        public ElectronPoA ElectronPoA { get; set; }
    }
}
