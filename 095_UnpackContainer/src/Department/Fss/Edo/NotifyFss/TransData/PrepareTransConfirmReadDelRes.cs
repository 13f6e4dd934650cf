/*
 * Binds ConfReadDeletionResult to the shared PrepareTransBase unpacking. Overriding TypeOfTrans,
 * which is the key NotifyFssCommon's factory uses, is its only change.
 */
namespace UnpackContainer.Department.Fss.Edo.NotifyFss.TransData {
    using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
    using Logger.Interfaces;
    using UnpackContainer.Interfaces.Support;

    public class PrepareTransConfirmReadDelRes : PrepareTransBase<NotifyFssTransType>{
        public PrepareTransConfirmReadDelRes(ILogger<PrepareTransBase<NotifyFssTransType>> logger, IUnpackSupport unpackSupport) : base(logger, unpackSupport) {
        }

        public override NotifyFssTransType TypeOfTrans => NotifyFssTransType.ConfReadDeletionResult;
    }
}
