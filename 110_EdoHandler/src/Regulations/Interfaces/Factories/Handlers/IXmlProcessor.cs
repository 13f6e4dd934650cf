/*
 * Contract for PrepareAnswerForTrebko, which takes a file path and AnswerParams (TransitIfns,
 * TargetIfns, Inn, Kpp) and returns a string.
 */
namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    public interface IXmlProcessor
    {
        string PrepareAnswerForTrebko(string trebXmlPath, AnswerParams answerParams);

        public class AnswerParams
        {
            public string TransitIfns;
            public string TargetIfns;
            public string Inn;
            public string Kpp;
        }
    }
}
