/*
 * Holds a fixed in-memory list of identity document kinds, each a numeric code paired with a
 * Russian name, and hands it out through Load. The list is built once per instance when the field
 * is initialized, and the constructor only stores the injected logger and config.
 */
using System.Collections.Generic;
using Config.Interfaces;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using Services.Shared.Models;

namespace Services.Shared
{
    public class Spdul : ISpdul
    {
        private readonly ILogger<Spdul> _logger;
        private readonly IWebAppConfig _config;
        /// <summary>
        /// Codes rise but have gaps (for example 16 is followed by 18, 28 by 60, and 63 by 81), so
        /// a document's position in the list is not its code; look entries up by the number given
        /// to each model. Entry 18 and entry 19 have the same name apart from a date qualifier, so
        /// names alone may not pick out one entry.
        /// </summary>
        private List<SpdulModel> _spdul = new List<SpdulModel>()
        {
            new SpdulModel(1, "Паспорт гражданина СССР"),
            new SpdulModel(2, "Загранпаспорт гражданина СССР"),
            new SpdulModel(3, "Свидетельство о рождении"),
            new SpdulModel(4, "Удостоверение личности офицера"),
            new SpdulModel(5, "Справка об освобождении из места лишения свободы"),
            new SpdulModel(6, "Паспорт Минморфлота"),
            new SpdulModel(7, "Военный билет"),
            new SpdulModel(8, "Временное удостоверение, выданное взамен военного билета"),
            new SpdulModel(9, "Дипломатический паспорт"),
            new SpdulModel(10, "Паспорт иностранного гражданина"),
            new SpdulModel(11, "Свидетельство о рассмотрении ходатайства о признании лица беженцем на территории Российской Федерации по существу"),
            new SpdulModel(12, "Вид на жительство в Российской Федерации"),
            new SpdulModel(13, "Удостоверение беженца"),
            new SpdulModel(14, "Временное удостоверение личности гражданина Российской Федерации"),
            new SpdulModel(15, "Разрешение на временное проживание в Российской Федерации"),
            new SpdulModel(16, "Временное удостоверение личности лица без гражданства в РФ"),
            new SpdulModel(18, "Свидетельство о предоставлении временного убежища на территории Российской Федерации (до 01.01.2013)"),
            new SpdulModel(19, "Свидетельство о предоставлении временного убежища на территории Российской Федерации"),
            new SpdulModel(21, "Паспорт гражданина Российской Федерации"),
            new SpdulModel(22, "Загранпаспорт гражданина Российской Федерации"),
            new SpdulModel(23, "Свидетельство о рождении, выданное уполномоченным органом иностранного государства"),
            new SpdulModel(24, "Удостоверение личности военнослужащего Российской Федерации"),
            new SpdulModel(26, "Паспорт моряка"),
            new SpdulModel(27, "Военный билет офицера запаса"),
            new SpdulModel(28, "Служебный паспорт гражданина Российской Федерации"),
            new SpdulModel(60, "Документы, подтверждающие факт регистрации по месту жительства (пребывания)"),
            new SpdulModel(61, "Свидетельство о регистрации по месту жительства"),
            new SpdulModel(62, "Вид на жительство иностранного гражданина"),
            new SpdulModel(63, "Свидетельство о регистрации по месту пребывания"),
            new SpdulModel(81, "Свидетельство о смерти"),
            new SpdulModel(91, "Иные документы")
        };

        public Spdul(ILogger<Spdul> logger, IWebAppConfig config)
        {
            _logger = logger;
            _config = config;
        }

        /// <summary>
        /// Returns the instance's own list rather than a copy, so any change a caller makes to it,
        /// such as adding or removing entries, is seen by later calls to Load on the same instance.
        /// </summary>
        public List<SpdulModel> Load()
        {
            return _spdul;
        }
    }
}
