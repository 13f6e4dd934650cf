/*
 * Decides whether a document of a given type is billed and, if it is, charges one unit to the
 * first usable counter in priority order. Bill checks IsBillable, then sorts the counters by type
 * value and then by end date. It records which counter types could serve the document regardless
 * of limits, and charges through CanUse and ChangeConsumed. When a Debit or Credit counter pays
 * for certain document types, a Bonus_NF counter of the same tariff type has its limit raised by
 * two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalmevo.WELTERIX.CRM.Billing.BE;
using Jalmevo.WELTERIX.Container.Entities;

namespace Jalmevo.WELTERIX.CRM.Billing
{
	public static class BillingLogic
	{
		/// <summary>
		/// Any value in neither group throws NotSupportedException, for example 18 or 41.
		/// </summary>
		public static bool IsBillable(DefinitionTypeName documentType)
		{
			switch (documentType)
			{
				// Неподдерживаемые типы документов.
				case (DefinitionTypeName)11:
				case (DefinitionTypeName)12:
				case (DefinitionTypeName)13:
				case (DefinitionTypeName)15:
				case (DefinitionTypeName)17:
				case (DefinitionTypeName)20:
				case (DefinitionTypeName)22:
				case (DefinitionTypeName)25:
				case (DefinitionTypeName)29:
				case (DefinitionTypeName)30:
				case (DefinitionTypeName)31:
				case (DefinitionTypeName)34:
				case (DefinitionTypeName)38:
				case (DefinitionTypeName)39:
				case (DefinitionTypeName)40:
					return false;
				// Типы документов, попадающие под биллинг.
				case (DefinitionTypeName)0:
				case (DefinitionTypeName)1:
				case (DefinitionTypeName)2:
				case (DefinitionTypeName)3:
				case (DefinitionTypeName)4:
				case (DefinitionTypeName)5:
				case (DefinitionTypeName)6:
				case (DefinitionTypeName)7:
				case (DefinitionTypeName)8:
				case (DefinitionTypeName)9:
				case (DefinitionTypeName)10:
				case (DefinitionTypeName)14:
				case (DefinitionTypeName)16:
				case (DefinitionTypeName)19:
				case (DefinitionTypeName)21:
				case (DefinitionTypeName)23:
				case (DefinitionTypeName)24:
				case (DefinitionTypeName)26:
				case (DefinitionTypeName)27:
				case (DefinitionTypeName)28:
				case (DefinitionTypeName)32:
				case (DefinitionTypeName)33:
				case (DefinitionTypeName)35:
				case (DefinitionTypeName)36:
				case (DefinitionTypeName)37:
				case (DefinitionTypeName)45:
				case (DefinitionTypeName)46:
				case (DefinitionTypeName)58:
				case (DefinitionTypeName)59:
				case (DefinitionTypeName)60:
				case (DefinitionTypeName)61:
				case (DefinitionTypeName)62:
				case (DefinitionTypeName)63:
				case (DefinitionTypeName)64:
				case (DefinitionTypeName)65:
				case (DefinitionTypeName)66:
				case (DefinitionTypeName)67:
					return true;
			}
			throw new NotSupportedException("Unknown document type: " + documentType);
		}

		/// <summary>
		/// With checkLimit false only the type rules apply, which Bill uses to report candidate
		/// types.
		/// </summary>
		private static bool CanUse(IBillingCounter counter, DefinitionTypeName documentType, bool checkLimit = true)
		{
			// A counter is used up once Consumed reaches Limit; Limit 10 with Consumed 10 gives
			// false.
			if (checkLimit && counter.Consumed >= counter.Limit)
			{
				return false;
			}

			switch (counter.CounterType)
			{
				case TariffCounterType.OutboxFree:
				case TariffCounterType.Unlim:
				case TariffCounterType.Debit:
				case TariffCounterType.Credit:
					return true;
				case TariffCounterType.Mark:
				case TariffCounterType.Api:
				case TariffCounterType.Module1c:
				case TariffCounterType.Route:
					return false;
				// Bonus counters cannot pay for these types, which are also the types that earn
				// bonuses when paid from Debit or Credit.
				case TariffCounterType.Bonus_NF:
					switch (documentType)
					{
						case (DefinitionTypeName)0:
						case (DefinitionTypeName)1:
						case (DefinitionTypeName)23:
						case (DefinitionTypeName)32:
							return false;
						default:
							return true;
					}
			}
			// Unknown and values outside the enum land here, so such a counter makes Bill throw
			// while it collects counterTypes.
			throw new NotSupportedException("Unknown BillingCounter type: " + counter.CounterType);
		}

		/// <summary>
		/// Only Debit and Credit payments generate bonuses.
		/// </summary>
		private static void CalculateBonuses(DefinitionTypeName documentType, IBillingCounter usedCounter, IEnumerable<IBillingCounter> tariffCounters)
		{
			switch (usedCounter.CounterType)
			{
				case TariffCounterType.Debit:
				case TariffCounterType.Credit:
					CalculateBonusForDebitCreditCounter(documentType, tariffCounters);
					break;
			}
		}

		private static void CalculateBonusForDebitCreditCounter(DefinitionTypeName documentType, IEnumerable<IBillingCounter> sortedTariffCounters)
		{
			switch (documentType)
			{
				case (DefinitionTypeName)0:
				case (DefinitionTypeName)1:
				case (DefinitionTypeName)23:
				case (DefinitionTypeName)24:
				case (DefinitionTypeName)32:
					// The limit rises by 2 on the first bonus counter in priority order, the
					// earliest EndDate, that accepts the change; if none accepts, nothing changes.
					sortedTariffCounters
						.Where(t => t.CounterType == TariffCounterType.Bonus_NF)
						.FirstOrDefault(t => t.ChangeLimit(2));
					break;
			}
		}

		public static bool Bill(DefinitionTypeName documentType, IEnumerable<IBillingCounter> counters)
		{
			IList<TariffCounterType> counterTypes;
			return Bill(documentType, counters, out counterTypes);
		}

		/// <summary>
		/// For non-billable types this returns true with an empty counterTypes and charges nothing.
		/// It returns false when no counter could be charged.
		/// </summary>
		public static bool Bill(DefinitionTypeName documentType, IEnumerable<IBillingCounter> counters, out IList<TariffCounterType> counterTypes)
		{
			counterTypes = new List<TariffCounterType>();
			if (!IsBillable(documentType))
			{
				return true;
			}

			counters = counters.OrderBy(t => t, BillingCounterPriorityComparer.Instance);

			// Exhausted counters are still listed, so counterTypes shows what could pay, with one
			// entry per counter.
			foreach (var c in counters.Where(c => CanUse(c, documentType, false)))
			{
				counterTypes.Add(c.CounterType);
			}

			var counter = Consume(documentType, counters);
			if (counter == null)
			{
				return false;
			}

			// The bonus search covers only counters that share the paying counter's TariffType.
			CalculateBonuses(documentType, counter, GetTariffCounters(counter, counters));

			return true;
		}

		private static IEnumerable<IBillingCounter> GetTariffCounters(IBillingCounter counter, IEnumerable<IBillingCounter> counters)
		{
			return counters.Where(t => t.TariffType == counter.TariffType);
		}

		/// <summary>
		/// ChangeConsumed(1) is tried on each eligible counter until one returns true, and that
		/// counter is returned; null means every counter refused or none qualified.
		/// </summary>
		private static IBillingCounter Consume(DefinitionTypeName documentType, IEnumerable<IBillingCounter> sortedCounters)
		{
			return sortedCounters
				.Where(counter => CanUse(counter, documentType))
				.FirstOrDefault(counter => counter.ChangeConsumed(1));
		}

		private class BillingCounterPriorityComparer : IComparer<IBillingCounter>
		{
			public static BillingCounterPriorityComparer Instance { get; private set; }

			static BillingCounterPriorityComparer()
			{
				Instance = new BillingCounterPriorityComparer();
			}

			private BillingCounterPriorityComparer()
			{
			}

			/// <summary>
			/// OutboxFree (1) sorts before Debit (4), so free allowances are spent first. Between
			/// two Debit counters, the one with the earlier EndDate is spent first.
			/// </summary>
			public int Compare(IBillingCounter x, IBillingCounter y)
			{
				var comparison = x.CounterType.CompareTo(y.CounterType);
				if (comparison == 0)
				{
					comparison = x.EndDate.CompareTo(y.EndDate);
				}

				return comparison;
			}
		}
	}
}
