using System;

namespace Services.Shared.Models
{
    /// <summary>
    /// Ссылка на черновик, импортированный в онлайн спринтер
    /// </summary>
    public class OnlineSprinterLink
    {
        public Guid PackageChainId { get; set; }

        public string Url { get; set; }
    }
}
