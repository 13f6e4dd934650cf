namespace CommonModule.Interfaces.CalcInfo.RegInfo
{
    /// <summary>
    /// Build doc flow state
    /// </summary>
    public interface IErrorStateUpdInf
    {
        /// <summary>
        /// New trans info
        /// </summary>
        string NewTransInfo { get; }

        /// <summary>
        /// Number of last sended trans(can be undefined!!!)
        /// </summary>
        int NumberOfLastSendTrans { get; }
    }
}
