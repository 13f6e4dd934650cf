/*
 * Two directions, outgoing and incoming, stored in a byte as 0 and 1.
 */
namespace Jalmevo.WELTERIX.CRM.Billing.BE
{
	public enum TariffCounterDirection : byte
	{
		Outgoing,
		Ingoing
	}
}
