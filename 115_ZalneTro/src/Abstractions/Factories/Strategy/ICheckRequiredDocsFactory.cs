/*
 * Returns the strategy for checking required documents that matches the given check type.
 */
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Strategy.CheckRequiredDocs;

namespace ZalneTro.Abstractions.Factories.Strategy
{
	public interface ICheckRequiredDocsFactory
	{
		ICheckRequiredDocs Create(CheckRequiredDocsType checkType);
	}
}
