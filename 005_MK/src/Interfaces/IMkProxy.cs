using System.Threading;
using CommonModule.Interfaces.MK;

namespace MK.Interfaces
{
	/// <summary>
	/// Проверка документов через прокси к МК-Онлайн
	/// </summary>
	public interface IMkProxy
	{
		IValidateResult Validate(IValidateRequest request, CancellationToken token);
	}
}
