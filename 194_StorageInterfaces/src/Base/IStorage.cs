using CommonModule.Interfaces.MsgInterfaces;

namespace Storage.Interfaces.Base
{
    /// <summary>
    /// Saves the information of a transaction to the storage.
    /// </summary>
    public interface IStorage
    {
        void SaveDocTransInfToStorage(ITransInfo dataToSave);
    }
}
