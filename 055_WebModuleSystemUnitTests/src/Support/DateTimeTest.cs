/*
 * Checks that a fixed local time formats as an en-US header date with a colon-free offset; the
 * expected text carries +0300, so it matches only where the local offset for that moment is +0300.
 */
using System;
using System.Globalization;
using NUnit.Framework;

namespace WebModuleSystem.UnitTests.Support
{
    public class DateTimeTest
    {
        [Test]
        public void ParseDateTmeForMessageHeader()
        {
            var dateTest = new DateTime(2021, 10, 28, 15, 27, 53, DateTimeKind.Local);
            var dtActual = dateTest.ToString("ddd, dd MMM yyyy HH:mm:ss ", CultureInfo.GetCultureInfo("en-US")) +
                           dateTest.ToString("zzz").Replace(":", "");
            var actualStr = "Thu, 28 Oct 2021 15:27:53 +0300";
            Assert.AreEqual(dtActual, actualStr);
        }
    }
}
