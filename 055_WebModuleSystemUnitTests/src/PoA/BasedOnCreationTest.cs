/*
 * Two tests run against services from the shared test container. The first copies an existing
 * electronic power of attorney through the based-on creator and checks that the stored copy has
 * the same XML file. The second only runs the EDO status updater and passes if it finishes without
 * throwing.
 */
using System;
using System.Threading.Tasks;
using Db.Interfaces.PoADb.Repo;
using NUnit.Framework;
using PoA.Interface.Operations;
using PoA.Interface.Operations.EdoStatusDetector;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.PoA
{
    /// <summary>
    ///     Тестирует создание доверенности как создание на основе
    /// </summary>
    public class BasedOnCreationTest: BaseInitSystem
    {
        /// <summary>
        ///     Создаем на основе существующей
        /// </summary>
        [Test]
        public async Task CreateFromExistOnDovel()
        {
            var basedOnCreator = AppProvider.GetService<IBasedOnCreator>();
            var dbProvider = AppProvider.GetService<IElectronPoARepo>();
            var allPoa = await dbProvider.GetAllAsync();
            // The first stored record is the source, so at least one record must exist; an empty
            // list throws before any assertion is reached.
            var finded = allPoa[0];
            
            var id = await basedOnCreator.CreateNewElectronPoa(finded.Id);
            var create = await dbProvider.SelectFirsOrDefault(id);
            Assert.NotNull(create);
            Assert.AreEqual(create.FileXml, finded.FileXml);
        }


        /// <summary>
        ///     Обновляем статусы ЭДО доверенностей в базе
        /// </summary>
        [Test]
        public async Task CreateFromExistOnDov()
        {
            var tc = AppProvider.GetService<IPoAEdoStatusDbUpdater>();
            await tc.UpdatePoAEdoStatus();
        }
    }
}
