namespace Common.Interfaces.Models.DocFlowTrans
{
    /// <summary>
    /// Информация о транзакции ФСС: the common part plus the fund's request identifiers.
    /// </summary>
    public class FssDocFlowTransInfo : DocFlowTransInfo
    {
        public string ReestrNumber { get; set; }

        public string UuidRequest { get; set; }

        public string IdRequirement { get; set; }
    }
}
