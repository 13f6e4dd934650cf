namespace EdoHandler.Regulations.Interfaces.Factories.Enums
{
    /// <summary>
    /// Where the doc flow of a container is kept: not yet stored, in the old tables by path, or in the old tables.
    /// </summary>
    public enum StoreType
    {
        NewStore,
        InRepositoryByPath,
        InRepository
    }
}
