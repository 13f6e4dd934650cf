using OnlineFc.Contract.Response;

namespace OnlineMkProxy.InternalInterface
{
	/// <summary>
	/// Локальный хранитель инфы о версии на фц
	/// </summary>
	public interface ILocalVersionCache
	{
		/// <summary>
		/// Инфо о фц версии
		/// </summary>
		VersionInfoResponse FcCachedVersion { get; set; }
	}
}
