/*
 * Describes a dated, typed usage counter whose limit and consumption change by deltas that the
 * counter may refuse.
 */
using System;

namespace Jalmevo.WELTERIX.CRM.Billing.BE
{
	public interface IBillingCounter
	{
		DateTime StartDate { get; }
		DateTime EndDate { get; }

		TariffCounterType CounterType { get; }

		string TariffType { get; }

		int Limit { get; }
		int Consumed { get; }
		bool ChangeConsumed(int consumedDelta);
		bool ChangeLimit(int limitDelta);
	}
}
