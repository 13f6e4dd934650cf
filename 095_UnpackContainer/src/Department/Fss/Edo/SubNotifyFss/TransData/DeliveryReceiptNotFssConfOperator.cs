/*
 * Plugs the shared per-document preparation from PrepareTransBase into the sub-notification flow
 * for the DeliveryRecNotFssConfOrOperator transaction. It adds no behavior of its own, only the
 * key that SubNotifyFssCommon's factory dispatches on.
 */
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Logger.Interfaces;
using UnpackContainer.Interfaces.Specials;
using UnpackContainer.Interfaces.Support;

namespace UnpackContainer.Department.Fss.Edo.SubNotifyFss.TransData;

/// <summary>
/// Подтверждение получения сообщения от ФСС
/// </summary>
public class DeliveryReceiptNotFssConfOperator : PrepareTransBase<SubNotifyFssTransType>
{
    public DeliveryReceiptNotFssConfOperator(ILogger<PrepareTransBase<SubNotifyFssTransType>> logger,
        IUnpackSupport unpackSupport) : base(logger, unpackSupport)
    {
    }

    public override SubNotifyFssTransType TypeOfTrans => SubNotifyFssTransType.DeliveryRecNotFssConfOrOperator;
}
