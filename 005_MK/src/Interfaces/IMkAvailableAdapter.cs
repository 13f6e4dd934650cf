namespace MK.Interfaces
{
	/// <summary>
	/// Проверка доступности МК-Онлайн
	/// </summary>
	public interface IMkAvailableAdapter
	{
		bool IsMkOnlineAvailable();
	}
}
