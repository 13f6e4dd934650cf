namespace CommonModule.Interfaces.Input
{
    /// <summary>
    /// Exposed read-only by both ITransInfo and ITransBuildInfo.
    /// </summary>
    public interface IInputTransInfo
    {
        /// <summary>
        /// Info about crypto data
        /// </summary>
        ICryptoData CryptoInfo {  get; }

        /// <summary>
        /// Name of outbox container
        /// </summary>
        string BoxName {  get;  }

        /// <summary>
        /// Id of NDI for msg
        /// </summary>
        int Folder {  get;  }
    }
}
