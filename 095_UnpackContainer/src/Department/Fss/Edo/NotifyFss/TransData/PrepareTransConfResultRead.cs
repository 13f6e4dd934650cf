/*
 * Registers ConfResultRead with the notification preparer factory and leaves all unpacking to
 * PrepareTransBase, since only TypeOfTrans is overridden.
 */
namespace UnpackContainer.Department.Fss.Edo.NotifyFss.TransData {
    using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
    using Logger.Interfaces;
    using UnpackContainer.Interfaces.Support;

    public class PrepareTransConfResultRead : PrepareTransBase<NotifyFssTransType>{
        public PrepareTransConfResultRead(ILogger<PrepareTransBase<NotifyFssTransType>> logger, IUnpackSupport unpackSupport) : base(logger, unpackSupport) {
        }

        public override NotifyFssTransType TypeOfTrans => NotifyFssTransType.ConfResultRead;
    }
}
