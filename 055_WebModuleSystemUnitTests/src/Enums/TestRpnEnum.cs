/*
 * Checks that RpnGroups.GetAllItems returns exactly two items, with Report's visible name first
 * and Request's second.
 */
using NUnit.Framework;

namespace WebModuleSystem.UnitTests.Enums
{
    public class TestRpnEnum
    {
        [Test]
        public void TestRpnGroupSuccess()
        {
            var allItems = RpnGroups.GetAllItems();

            Assert.AreEqual(allItems.Count, 2);
            Assert.IsTrue(allItems[0].UserVisibleName == "Отчёт");
            Assert.IsTrue(allItems[1].UserVisibleName == "Запрос");
        }
    }
}
