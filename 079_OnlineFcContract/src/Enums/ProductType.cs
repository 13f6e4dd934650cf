/*
 * Lists product kinds; its single member takes the default value zero.
 */
namespace OnlineFc.Contract.Enums
{
	public enum ProductType
	{
		OnlineMkInRef
	}
}
