using NUnit.Framework;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Fss.Xml.RequirementApplication
{
    /// <summary>
    /// Тесты регламежа "Заявка на формирование требования"
    /// </summary>
    [TestFixture]
    public class ApplicationXmlTests : BaseInitSystem
    {
        /// <summary>
        /// Корректный прикладной файл
        /// </summary>
        [TestCase( @"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Xml\RequirementApplication\Data\Application_7724002883_01_12_2022_6D9383B4-DEA1-408D-8DB5-8C76C2CE922E_request.xml" )]
        public void ApplicationValidateSuccess( string filePath )
        {
        }
    }
}
