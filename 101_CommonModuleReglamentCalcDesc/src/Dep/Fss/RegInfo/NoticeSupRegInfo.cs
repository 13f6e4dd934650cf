/*
 * FSS handler for the notification flow (FssNotifyDecl). Its description text comes from the first
 * package document whose type code is in _docTypesWithText, but only when the package's flow code
 * equals this handler's and its transaction code is 1. Otherwise it returns a general text.
 * Transaction info is built by the base class from NotifyFssTransType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using Common.Interfaces.Enums;

namespace CommonModule.Reglament.CalcDesc.Dep.Fss.RegInfo
{
    /// <summary>
    /// Расчетная информация: ФСС извещение о тр-ти
    /// </summary>
    public class NoticeSupRegInfo : BaseFssSupRegInfo
    {
        /// <summary>
        /// Представление input файлов в виде текстового файла
        /// </summary>
        private readonly List<int> _docTypesWithText = new List<int>
        {
             1,
             3,
             7,
             8,
             9,
            10
        };

        /// <summary>
        /// Тип документооборота ФСС
        /// </summary>
        public override FssDocFlowType TypeOfEdo
        {
            get { return FssDocFlowType.FssNotifyDecl; }
        }

        /// <summary>
        /// Получить текст пакета
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="packageDesc">инф. о пакете</param>
        /// <returns></returns>
        public override string GetPackageDesc(DepartmentType departmentType, IPackageDesc packageDesc)
        {
            // Both conditions must hold: a notification-flow package with transaction code 2 gets
            // the general text even if a listed document is present.
            if (packageDesc.DocCircType.TypeInCode == (int) TypeOfEdo && packageDesc.TransactionType.TypeInCode == 1)
            {
                // Takes the first matching document in package order, so a later listed document
                // with a different code is ignored.
                var doc = packageDesc.PackageDocs.FirstOrDefault(x =>
                {
                    int typeInCode = x.DocType.TypeInCode;
                    return _docTypesWithText.Contains(typeInCode);
                });
                if (doc != null)
                {
                    // Every code in _docTypesWithText has a case here, so a found document always
                    // yields a specific text. A code added to the list without a case falls
                    // through to the general text.
                    switch (doc.DocType.TypeInCode)
                    {
                        case 1:
                            return "Извещение ПВСО";

                        case 3: return "Уведомление об изменении статуса ЭЛН в МО работника страхователя";

                        // отсюда про оповещения страхователей
                        case 7: return "Информация о несоответствии сведений о застрахованном лице";
                        case 8: return "Запрос на проверку, подтверждение, корректировку сведений проактивной выплаты страхового обеспечения";
                        case 9: return "Уведомление о статусе  выплаты пособия";
                        case 10: return "Уведомление об изменении ЭЛН";
                    }
                }
            }

            // Fallback for any other flow code, any other transaction code, or a package without a
            // listed document.
            return "Документооборот для входящих извещений и уведомлений от ФСС";
        }

        /// <summary>
        /// Получить информацию о транзакциях
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="packageDesc">инф. о пакете</param>
        /// <returns></returns>
        public override string GetFullTransInfo(DepartmentType departmentType, IPackageDesc packageDesc)
        {
            // NotifyFssTransType is the same transaction enum that FssEdoTypeInfo pairs with
            // FssNotifyDecl.
            return GetFullTransInfoByType(typeof (NotifyFssTransType), departmentType, packageDesc);
        }
    }
}
