/*
 * Supplies the Rpn department's part of the doc flow adapter data: a group name and a code read
 * from the main document's dictionary.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using EdoHandler.Regulations.Models.DirectionsInfo;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;

namespace EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter.Data
{
    /// <summary>
    /// Генератор данных адаптера о документопотоке, специфичных данных Роспотребнадзора
    /// </summary>
    public class RpnDbDocFlowAdapterGenerator 
        : IDbDepDocFlowAdapterDataGeneratorDep
    {
        /// <inheritdoc/>
        public ZalneTro.Abstractions.Abstract.DepartmentType SupportDepartmentType =>
            ZalneTro.Departments.DepartmentType.Rpn;

        /// <inheritdoc/>
        public object Generate(
            IContainer container,
            Dictionary mainDocDict,
            DirectionInfo directionInfo)
        {
            // Both values come only from the main document dictionary through FirstOrDefaultTx,
            // and the container and direction info play no part. The result is handed back typed
            // as object.
            RpnDocFlowAdapterData data = new RpnDocFlowAdapterData
            {
                GroupName = mainDocDict.FirstOrDefaultTx(MkFlagsConst.RpnGroup),
                RpnCode = mainDocDict.FirstOrDefaultTx(MkFlagsConst.RpnCode)
            };

            return data;
        }
    }
}
