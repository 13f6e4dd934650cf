/*
 * Binds the shared group-filling logic to social fund document flows, with the group set taken
 * from SocFundGroups.
 */
using System.Collections.Generic;
using EdoHandler.Regulations.Enums.Departments.SocFund;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Services.Shared;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;

namespace SocFund.Services
{
    /// <summary>
    /// Сервис заполнения групп ЭДО
    /// </summary>
    public class GroupCollector : GroupCollectorBase<SocFundDocFlow, SocFundGroups>
    {
        #region Constructor
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="logger">Логгер</param>
        /// <param name="docFlowsRepo">Репозиторий документопотоков</param>
        public GroupCollector(ILogger<GroupCollector> logger, 
            IDocFlowsRepo<SocFundDocFlow> docFlowsRepo) : base(logger, docFlowsRepo)
        {
        }
        #endregion

        /// <inheritdoc />
        protected override List<SocFundGroups> GetGroupsItems()
        {
            // Returns every SocFundGroups item BaseEnum yields; there is no filtering, so any
            // group in that set can appear.
            return BaseEnum<SocFundGroups, int>.GetAllItems();
        }
    }
}
