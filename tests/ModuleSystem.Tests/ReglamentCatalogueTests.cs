/*
 * Checks the reglament catalogue as RegAllAboutRegInfo.RegAllInfo registers it. One test covers
 * which outgoing transaction number an FSS flow type maps to and which document type supplies the
 * package title. The other follows the flow's common state as transaction results are recorded
 * into the serialized state string. Package builds a minimal PackageDesc carrying only the flow,
 * transaction and document type codes the catalogue reads.
 */
using System;
using System.Collections.Generic;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.CalcInfo.CalcOutTrans.Base;
using CommonModule.Interfaces.CalcInfo.RegInfo.Base;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.CalcDesc;
using DepInj.Unity;
using Helper.Static.Serialization;
using Logger.NLog.DepInj;
using MessageBroker.Messages.Dto.PackageDesc;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.TransInfo;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class ReglamentCatalogueTests
    {
        [Test]
        public void FssFlowsNameTheirOutgoingTransactionAndPackageTitle()
        {
            // Registered as the managed app registers the reglament catalogue.
            var services = RegAllAboutRegInfo.RegAllInfo(new ServiceCollection().AddLogger());
            var calcOutTrans = services.Resolve<ICalcOutTrans>();
            var supRegInfo = services.Resolve<ISupRegInfo>();

            // Flow 6 maps to transaction 1, and flows 7 and 8 map to 2. Flow 2 returns -1, while
            // flow 1 throws, so "no outgoing transaction" and an unhandled flow are distinct
            // outcomes.
            Assert.AreEqual(1, calcOutTrans.GetOutTransNumber(DepartmentType.Fss, 6));
            Assert.AreEqual(2, calcOutTrans.GetOutTransNumber(DepartmentType.Fss, 7));
            Assert.AreEqual(2, calcOutTrans.GetOutTransNumber(DepartmentType.Fss, 8));
            Assert.AreEqual(-1, calcOutTrans.GetOutTransNumber(DepartmentType.Fss, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => calcOutTrans.GetOutTransNumber(DepartmentType.Fss, 1));

            // The description (code 7) never names the package; the form (code 5) does.
            Assert.AreEqual("Подписка страхователя на оповещение об изменении статуса ЭЛН по основному месту работы в МО",
                supRegInfo.GetPackageDesc(DepartmentType.Fss, Package(6, 1, 7, 5)));
            Assert.AreEqual("Извещение ПВСО", supRegInfo.GetPackageDesc(DepartmentType.Fss, Package(7, 1, 1)));
            // With only the description document, no document can supply the title, so
            // GetPackageDesc throws a plain Exception.
            Assert.Throws<Exception>(() => supRegInfo.GetPackageDesc(DepartmentType.Fss, Package(6, 1, 7)));
        }

        [Test]
        public void DocFlowStaysInProgressUntilItsTransactionsAreDone()
        {
            var supRegInfo = RegAllAboutRegInfo.RegAllInfo(new ServiceCollection().AddLogger()).Resolve<ISupRegInfo>();
            var notice = Package(7, 1);
            notice.TransStatus = TransactionState.WAITING;
            // The starting state string for flow 7, seeded from a package whose transaction 1 is
            // waiting.
            var flow = supRegInfo.GetFullTransInfo(DepartmentType.Fss, notice);
            var started = flow;
            // Passes the current state string to UpdateTransInfo and writes the returned string
            // back into flow, so each call builds on the previous one. It then reads
            // DocFlowCommonState from the JSON.
            DocFlowState Record(int transCode, TransactionState state) =>
                (flow = supRegInfo.UpdateTransInfo(DepartmentType.Fss, 7, flow, transCode, state)).JsonDeserialize<DocFlowStates>().DocFlowCommonState;

            // Trace: transaction 2 waiting gives NotStaff; transaction 3 done is still NotStaff;
            // only after transaction 4 succeeds does the flow become Success.
            Assert.AreEqual(DocFlowState.NotStaff, Record(2, TransactionState.WAITING));
            Assert.AreEqual(DocFlowState.NotStaff, Record(3, TransactionState.Succes));
            Assert.AreEqual(DocFlowState.Success, Record(4, TransactionState.Succes));
            // Restores the state from before any Record call, so the failure case starts from the
            // same point as the success trace.
            flow = started;
            Assert.AreEqual(DocFlowState.Error, Record(2, TransactionState.Failed), "a refused transaction fails the flow");
        }

        /// <summary>
        /// Documents are added in the order the type codes are given, so the first code is the
        /// package's first document.
        /// </summary>
        private static PackageDesc Package(int docFlowType, int transType, params int[] docTypes)
        {
            var docs = new List<IDoc>();
            foreach (var docType in docTypes)
                docs.Add(new Doc { DocType = new TypeOf { TypeInCode = docType } });
            return new PackageDesc
            {
                DocCircType = new TypeOf { TypeInCode = docFlowType },
                TransactionType = new TypeOf { TypeInCode = transType },
                PackageDocs = docs
            };
        }
    }
}
