using Browser.Shared.Json;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Router.Interfaces.Results
{
    /// <summary>
    /// Обработчик для перенаправления в основную часть расширения
    /// </summary>
    public interface IHandlerRedirectResult: IHandlerResult, IActionResult
    {
        /// <summary>
        /// Typed as object, so System.Text.Json serializes it by its runtime type.
        /// </summary>
        object RedirectData { get; }
    }
}
