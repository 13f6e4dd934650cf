using Common.ProgressEdo;
using Db.Interfaces.Entities.MainDb.DocFlows;
using EdoHandler.Regulations.Models.Common;

namespace Services.Shared.Models
{
    /// <summary>
    /// Транзакция из БД с её описанием для отображения и состоянием из прогресса
    /// </summary>
    public class TransDesc<TDocFlow, TTransInfo>
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        public TTransInfo TransInfo { get; set; }

        public TransViewInfo TransViewInfo { get; set; }

        public TransState TransProgress { get; set; }
    }
}
