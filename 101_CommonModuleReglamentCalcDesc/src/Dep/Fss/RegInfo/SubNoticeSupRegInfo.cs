/*
 * FSS handler for the subscription flow (FssSubDecl). The description is chosen from the type of
 * the first package document that is not BenClosForNonInsur. Unlike the notification handler, it
 * throws rather than falling back when there is no such document or its type is not supported.
 * Transaction info comes from the base class using SubNotifyFssTransType.
 */
using System;
using System.Linq;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Common.Interfaces.Enums;

namespace CommonModule.Reglament.CalcDesc.Dep.Fss.RegInfo
{
    /// <summary>
    /// Расчетная информация: ФСС подписка на сообщения
    /// </summary>
    public class SubNoticeSupRegInfo : BaseFssSupRegInfo
    {
        /// <summary>
        /// Тип документооборота ФСС
        /// </summary>
        public override FssDocFlowType TypeOfEdo
        {
            get { return FssDocFlowType.FssSubDecl; }
        }

        /// <summary>
        /// Получить текст пакета
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="packageDesc">инф. о пакете</param>
        /// <returns></returns>
        public override string GetPackageDesc(DepartmentType departmentType, IPackageDesc packageDesc)
        {
            // BenClosForNonInsur documents are skipped when picking the type. A package with no
            // documents, or with only such documents, leaves doc null.
            var doc = packageDesc.PackageDocs.FirstOrDefault(q => q.DocType.TypeInCode != (int)SubNotifyFssDocType.BenClosForNonInsur);
            if (doc == null)
            {
                // Thrown before the switch is reached, so such packages fail instead of getting a
                // default text.
                throw new Exception("Не найдено информации о документах для определения типа");
            }
            // The int code is cast without checking. A value with no case, including one that is
            // not a defined enum member, goes to default and throws.
            switch ((SubNotifyFssDocType)doc.DocType.TypeInCode)
            {
                case SubNotifyFssDocType.GiveSubEmplFromPayer: return "Подписка работников страхователя на уведомление об изменение статуса ЭЛН его работников в МО";
                case SubNotifyFssDocType.CancSubEmplFromPayer: return "Снятие с подписки работников страхователя на изменение статуса их ЭЛН в МО";
                case SubNotifyFssDocType.GiveSubPayerFromServ: return "Подписка страхователя на оповещение об изменении статуса ЭЛН по основному месту работы в МО";
                case SubNotifyFssDocType.CancSubPayerFromServ: return "Отписка страхователя от оповещения об изменении статуса ЭЛН в МО";
                case SubNotifyFssDocType.InfoEmplGOS: return "Сведения о застрахованном лице";
                case SubNotifyFssDocType.ResReqEmplGOS: return "Ответ на запрос проверки, подтверждения, корректировки сведений проактивной выплаты страхового обеспечения";
                case SubNotifyFssDocType.DemEmplForBenefPay: return "Запрос статуса выплаты пособия по временной нетрудоспособности и материнству";
                case SubNotifyFssDocType.LifeSituationInform: return "Информация о жизненных событиях";
                case SubNotifyFssDocType.ChildcareLeaveTermInfo: return "Уведомление о прекращении отпуска по уходу";
                // The message names doc.DocType.Type rather than the numeric code that was
                // switched on.
                default: throw new ArgumentOutOfRangeException("Тип документа для создания не поддерживается [" + doc.DocType.Type + "]");
            }
        }

        /// <summary>
        /// Получить информацию о транзакциях
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="packageDesc">инф. о пакете</param>
        /// <returns></returns>
        public override string GetFullTransInfo(DepartmentType departmentType, IPackageDesc packageDesc)
        {
            // SubNotifyFssTransType is the same transaction enum that FssEdoTypeInfo pairs with
            // FssSubDecl.
            return GetFullTransInfoByType(typeof(SubNotifyFssTransType), departmentType, packageDesc);
        }
    }
}
