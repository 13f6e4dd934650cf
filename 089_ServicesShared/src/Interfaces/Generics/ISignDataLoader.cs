using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Interfaces.Models.Common;
using MK.Interface.Models.Impl.VisualizationParams;

namespace Services.Shared.Interfaces.Generics
{
    /// <summary>
    /// Данные подписантов для печатной формы
    /// </summary>
    public interface ISignDataLoader
    {
        Task<List<SignInfoParam>> GetSignInfoParamsAsync(List<SignInfo> signInfo);

        Task<string> GetSignDataJsonAsync(List<SignInfo> signInfo);
    }
}
