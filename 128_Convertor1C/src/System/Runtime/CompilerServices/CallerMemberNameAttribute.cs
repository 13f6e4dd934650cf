/*
 * Supplies CallerMemberNameAttribute so that FileLogger's memberName parameters receive the
 * caller's name.
 */
namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	public class CallerMemberNameAttribute : Attribute
	{
	}
}
