using System;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.PoADb.Repo;
using NUnit.Framework;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.PoA
{
    /// <summary>
    ///     Загружаем количество для разных по видам доверенностей
    /// </summary>
    public class LoadPoACount : BaseInitSystem
    {
        /// <summary>
        ///     Запрашиваем список доверенностей электронных нормальный
        /// </summary>
        [Test]
        public async Task SelectPositiveItemsFromDataBase()
        {
            // The search text contains escaped quotes. At least one warning item in the database
            // must match it.
            var result =
                await AppProvider.GetService<IElectronPoARepo>()
                    .SelectIdOfWarningWithSearchText("ОАО \"Лес\"");

            Assert.IsNotNull(result);
            Assert.AreNotEqual(result.Count, 0);
        }
    }
}
