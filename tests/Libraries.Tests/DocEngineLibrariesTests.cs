/*
 * Calls the encoding recogniser and the billing logic directly. SetUp registers the code-pages
 * provider before each test, because Encoding.GetEncoding gives code pages 1251 and 866 on .NET
 * Core only after that registration. Billing works on a private counter class that holds a limit
 * and a consumption and refuses any consumption above the limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalmevo.WELTERIX.Container.Entities;
using Jalmevo.WELTERIX.CRM.Billing;
using Jalmevo.WELTERIX.CRM.Billing.BE;
using NUnit.Framework;
using RalleTro.WELTERIX.Common;

namespace Libraries.Tests
{
    /// <summary>
    /// The form engine's plug-ins and utilities, called as the engine calls them.
    /// </summary>
    public class DocEngineLibrariesTests
    {
        [SetUp]
        public void SetUp() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [Test]
        public void EncodingOfATextIsRecognized()
        {
            var recognition = new EncodingRecognitionBL();
            const string text = "Вася, ИНН №7701234567";

            // The same Cyrillic text in three byte forms. UTF-8 must come back as the UTF8
            // instance itself, and the other two must match by code page.
            Assert.AreEqual(Encoding.UTF8, recognition.RecognizeEncoding(Encoding.UTF8.GetBytes(text)));
            Assert.AreEqual(1251, recognition.RecognizeEncoding(Encoding.GetEncoding(1251).GetBytes(text)).CodePage);
            Assert.AreEqual(866, recognition.RecognizeEncoding(Encoding.GetEncoding(866).GetBytes(text)).CodePage);
        }

        [Test]
        public void BillingChargesTheFirstUsableCounterByPriorityAndGivesTheBonus()
        {
            // Already full, so this counter cannot take the charge.
            var free = new Counter(TariffCounterType.OutboxFree, limit: 1, consumed: 1);
            var credit = new Counter(TariffCounterType.Credit, limit: 10);
            // The two debit counters differ only in end date, and only the one ending sooner is
            // expected to be charged.
            var debitLater = new Counter(TariffCounterType.Debit, limit: 10, endDate: new DateTime(2025, 12, 31));
            var debitSooner = new Counter(TariffCounterType.Debit, limit: 10, endDate: new DateTime(2025, 6, 30));
            // The bonus counter's limit starts at zero and is expected to reach 2 after a debit
            // charge.
            var bonus = new Counter(TariffCounterType.Bonus_NF, limit: 0);

            // The counters are passed out of priority order, so any ordering seen in the result is
            // done inside Bill.
            var billed = BillingLogic.Bill((DefinitionTypeName)0, new[] { credit, debitLater, bonus, free, debitSooner }, out var usable);

            Assert.IsTrue(billed);
            Assert.AreEqual(1, debitSooner.Consumed);
            Assert.AreEqual(0, debitLater.Consumed + credit.Consumed);
            Assert.AreEqual(2, bonus.Limit, "bonus for a document paid by debit");
            // usable lists counter types in priority order: free, then the two debits, then
            // credit. The bonus counter is not listed.
            CollectionAssert.AreEqual(new[] { TariffCounterType.OutboxFree, TariffCounterType.Debit, TariffCounterType.Debit, TariffCounterType.Credit }, usable);
        }

        [Test]
        public void BillingRefusesWhenEveryCounterIsFullAndPassesFreeDocuments()
        {
            var full = new Counter(TariffCounterType.Debit, limit: 1, consumed: 1);

            // With the only counter full, one definition type is refused, another passes without a
            // charge, and a third is not supported at all.
            Assert.IsFalse(BillingLogic.Bill((DefinitionTypeName)2, new[] { full }));
            Assert.IsTrue(BillingLogic.Bill((DefinitionTypeName)11, new[] { full }));
            Assert.Throws<NotSupportedException>(() => BillingLogic.Bill((DefinitionTypeName)18, new[] { full }));
        }

        /// <summary>
        /// ChangeConsumed refuses any increase that would exceed Limit and leaves Consumed
        /// unchanged. ChangeLimit always accepts.
        /// </summary>
        private class Counter : IBillingCounter
        {
            public Counter(TariffCounterType type, int limit, int consumed = 0, DateTime endDate = default)
            {
                CounterType = type;
                Limit = limit;
                Consumed = consumed;
                EndDate = endDate;
            }

            public DateTime StartDate => DateTime.MinValue;
            public DateTime EndDate { get; }
            public TariffCounterType CounterType { get; }
            public string TariffType => "base";
            public int Limit { get; private set; }
            public int Consumed { get; private set; }

            public bool ChangeConsumed(int consumedDelta)
            {
                // Example: with limit 1 and consumed 1, a delta of 1 gives 2 > 1, so the method
                // returns false and nothing changes.
                if (Consumed + consumedDelta > Limit) return false;
                Consumed += consumedDelta;
                return true;
            }

            public bool ChangeLimit(int limitDelta)
            {
                Limit += limitDelta;
                return true;
            }
        }
    }
}
