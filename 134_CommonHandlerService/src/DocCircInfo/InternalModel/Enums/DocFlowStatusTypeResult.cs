/*
 * Categories for DocFlowStatusType.Result. That property is marked XmlIgnore and the generator
 * never sets it, so these values never reach the report.
 */
using System;
using System.Xml.Serialization;

namespace CommonHandler.Service.DocCircInfo.InternalModel.Enums
{
    /// <summary>
    /// Категория статуса документооборота.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public enum DocFlowStatusTypeResult
    {
        Succeed = 0,
        ResignWaiting = 1,
        Fail = 2,
        CompletedWithWarning = 3,
        Sending = 4,
        WaitingForAnswer = 5,
    }
}
