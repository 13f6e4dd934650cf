using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors
{
    /// <summary>
    /// Gives the post processor of a department.
    /// </summary>
    public interface IDocumentPostProcessorFactory
    {
        IDocumentPostProcessor GetProcessor(DepartmentType depart);
    }
}
