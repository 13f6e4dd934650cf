/*
 * Tests read powers of attorney from the configured database through the repository and the
 * storage adapter. They depend on existing data: a fixed record id, non-empty normal and
 * near-expiry sets, and counts for three types. Id lists from one repository call are passed to a
 * second call that loads full models. Adapter counts are also run through the mapper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Config.Interfaces;
using Db.Interfaces.PoADb.Repo;
using NUnit.Framework;
using PoA.Interface.Models.ListOf;
using PoA.Interface.StorageAdapter;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.PoA
{
    /// <summary>
    /// Грузим доверенности из базы данных
    /// </summary>
    public class LoadItemsFromDataBase : BaseInitSystem
    {
        /// <summary>
        /// Настройки есть?
        /// </summary>
        [Test(Description = "Проверяем что в системе зарегестированы настройки для внутрененного доступа к ним при желании!", Author = "developer@company.example")]
        public void CheckThatSettingsRegistered () 
        {
            // Passes as long as resolving the config service does not throw; the returned instance
            // is never examined.
            AppProvider.GetService<IWebAppConfig>();
        }


        [Test]
        public async Task SelectPositiveItemsFromDataBase()
        {
            var powerOfAttorneyRepo = AppProvider.GetService<IPowerOfAttorneyRepo>();
            var powerOfAttorneyId = "3DF54341-74B3-F84E-01BC-484F97DBB3CC";
            // Depends on a record with exactly this id being present; otherwise the result is null
            // and the assertion fails.
            var powerOfAttorney = await powerOfAttorneyRepo.SelectById(id: powerOfAttorneyId);
            
            Assert.IsNotNull(powerOfAttorney);
        }
        

        /// <summary>
        /// Выбираем по разным аттрибутам в бд
        /// </summary>
        [Test]
        public async Task SelectCountFromTestDb()
        {
            // Both queries take the same reference moment, parsed with the current culture, so
            // normal and near-expiry sets are split against one point in time.
            var requestTime = DateTime.Parse("30.11.2022");
            var powerOfAttorneyRepo = AppProvider.GetService<IPowerOfAttorneyRepo>();
            var normal =  await powerOfAttorneyRepo.SelectIdNormal(requestTime);
            var nearExpired =  await powerOfAttorneyRepo.SelectIdOfExpireTimeLater(requestTime);
            // The expired selection takes no time argument and its result is discarded, so this
            // call only has to complete without an exception.
            await powerOfAttorneyRepo.SelectIdOfExpired();
            Assert.AreNotEqual(normal.Count, 0);
            Assert.AreNotEqual(nearExpired.Count, 0);
        }
        
        [Test]
        public async Task SelectItemsFromBdByIdMoreThanOne()
        {
            var requestTime = DateTime.Parse("30.11.2022");
            var powerOfAttorneyRepo = AppProvider.GetService<IPowerOfAttorneyRepo>();
            var nearExpiredTask =  await powerOfAttorneyRepo.SelectIdOfExpireTimeLater(requestTime);
            Assert.AreNotEqual(nearExpiredTask.Count, 0);

            var poaModels =  await powerOfAttorneyRepo.SelectByListOfId(nearExpiredTask);
            Assert.AreEqual(poaModels.Count, nearExpiredTask.Count);
            // Both id lists are sorted before comparison, so the order in which SelectByListOfId
            // returns models does not matter, but the ids must match.
            Assert.AreEqual(poaModels.Select(q => q.Id).OrderBy(q => q).ToList(),nearExpiredTask.OrderBy(q => q).ToList());
        }
        

        /// <summary>
        /// Грузим от бд количество
        /// </summary>
        [Test]
        public async Task LoadAllCount()
        {

            var svc = AppProvider.GetService<IPoAStorageAdapter>();
            ListOfPoaCount count = await svc.CountOfPoA(null);

            // With a null argument the adapter must report exactly three type entries in ByType
            // and a non-zero count under Allow.
            Assert.AreEqual(count.ByType.Count, 3);
            Assert.AreNotEqual(count.ByType[global::PoA.Common.BaseTypes.Enums.PoAType.Allow],0);
        }
        
        /// <summary>
        /// Грузим от бд количество
        /// </summary>
        [Test]
        public async Task LoadAllCountWithMap()
        {
            var mapper = AppProvider.GetService<IMapper>();
            var svc = AppProvider.GetService<IPoAStorageAdapter>();
            var count = await svc.CountOfPoA(null);
            // Maps the result onto its own type, so the asserts check that AllCount and ByType
            // survive the mapping unchanged.
            ListOfPoaCount countMapper = mapper.Map<ListOfPoaCount>(count);

            Assert.AreEqual(count.AllCount, countMapper.AllCount);
            Assert.AreEqual(count.ByType, countMapper.ByType);
        }
    }
}
