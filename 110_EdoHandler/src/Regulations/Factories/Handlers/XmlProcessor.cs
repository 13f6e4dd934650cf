using System;
using System.Xml.Linq;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;

namespace EdoHandler.Regulations.Factories.Handlers
{
    /// <summary>
    /// Prepares the answer of a credit organisation to a tax authority's requirement (the answer
    /// format whose parts stand in OnOttrebko beside this file).
    /// </summary>
    internal class XmlProcessor : IXmlProcessor
    {
        private const string AnswerFilePrefix = "ON_OTTREBKO";

        /// <summary>
        /// The requirement's XML under the answer's file id: prefix, transit tax authority,
        /// target tax authority, sender INN and KPP, date and a new GUID, joined by underscores.
        /// </summary>
        public string PrepareAnswerForTrebko(string trebXmlPath, IXmlProcessor.AnswerParams answerParams)
        {
            var answer = XDocument.Load(trebXmlPath);
            answer.Root!.SetAttributeValue("ИдФайл",
                $"{AnswerFilePrefix}_{answerParams.TransitIfns}_{answerParams.TargetIfns}_{answerParams.Inn}{answerParams.Kpp}_{DateTime.Now:yyyyMMdd}_{Guid.NewGuid()}");

            return answer.ToString();
        }
    }
}
