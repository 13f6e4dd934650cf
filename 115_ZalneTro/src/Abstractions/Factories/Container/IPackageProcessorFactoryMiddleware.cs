using ZalneTro.Abstractions.Container;

namespace ZalneTro.Abstractions.Factories.Container
{
	/// <summary>
	/// A null result means this middleware did not create the requested processor type.
	/// </summary>
	public interface IPackageProcessorFactoryMiddleware
	{
		/// <summary>
		/// Специальный метод создания на случай необходимости позднего создания типов
		/// Не вызывается явно, возможно будет автоматически вызван в фабрике
		/// </summary>
		TProcessor? TryCreate<TProcessor>(params object[] parameters) where TProcessor : class, IPackageProcessor;
	}
}
