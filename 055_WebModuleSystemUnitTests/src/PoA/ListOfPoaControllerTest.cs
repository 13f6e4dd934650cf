/*
 * Asks the storage adapter for warning-type powers of attorney and checks the reported total
 * against the rows actually returned.
 */
using System.Threading.Tasks;
using NUnit.Framework;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.StorageAdapter;
using PoA.Mapper.Models.Impl.Support;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.PoA
{
    /// <summary>
    ///     Тестирует получение списка доверенности поддержка запроса
    /// </summary>
    public class ListOfPoaControllerTest: BaseInitSystem
    {
        /// <summary>
        ///     Запрашиваем список доверенностей электронных с предупреждением
        /// </summary>
        [Test]
        public async Task SelectPositiveItemsFromDataBase()
        {
            var svc = AppProvider.GetService<IPoAStorageAdapter>();
            // Count 10000 with offset 0 requests one large page, so total can equal data.Count
            // only while the warning set stays within that size.
            var result = await svc.LoadByParams(new ListOfPoARequestParams
            {
                Count = 10000,
                TypeOfPoA = PoAType.Warning,
                Offset = 0
            });

            Assert.IsNotNull(result);
            Assert.AreNotEqual(result.total,0);
            Assert.AreEqual(result.total, result.data.Count);
            Assert.AreEqual(result.data.Count, result.total);
        }
    }
}
