/*
 * Kinds of billing counter; their numeric values also set the order in which BillingLogic spends
 * counters.
 */
using System;

namespace Jalmevo.WELTERIX.CRM.Billing.BE
{
	public enum TariffCounterType
	{
		[Obsolete]
		Unknown = 0,

		OutboxFree = 1,
		Unlim = 2,
		Bonus_NF = 3,
		Debit = 4,
		Credit = 5,
		Mark = 6,
		Api = 7,
		Module1c = 8,
		Route = 9
	}
}
