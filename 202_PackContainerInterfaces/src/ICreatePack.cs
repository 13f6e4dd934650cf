using CommonModule.Interfaces.MsgInterfaces;

namespace PackContainer.Interfaces
{
    /// <summary>
    /// Packs the outgoing container of a transaction and names it.
    /// </summary>
    public interface ICreatePack
    {
        ITransBuildResult CreateTransResult(ITransInfo transForBuild);

        string GetContainerName(ITransInfo transInfo);
    }
}
