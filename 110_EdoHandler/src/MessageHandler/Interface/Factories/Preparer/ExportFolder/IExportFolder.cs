namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.ExportFolder
{
    /// <summary>
    /// Gives the export folder of a box.
    /// </summary>
    public interface IExportFolder
    {
        string Create(string boxName);
    }
}
