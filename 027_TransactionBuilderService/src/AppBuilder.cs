using System.Reflection;
using Common.Interfaces;
using DepInj.Interfaces;
using TransactionBuilder.DocInfoFillers;
using TransactionBuilder.DocInfoFillers.DocSourceFiller;
using TransactionBuilder.Dep.Fss;
using TransactionBuilder.Dep.Fss.NotifyFss;
using TransactionBuilder.Dep.Fss.NotifyFss.NoticeFssDoc;
using TransactionBuilder.Dep.Fss.NotifyFss.NoticeFssDoc.DataForDoc;
using TransactionBuilder.Dep.Fss.ReqMess;
using TransactionBuilder.Dep.Fss.SubNoticeFss;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Base;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;
using TransactionBuilder.Support;
using ISoapDataFiller = TransactionBuilder.Interfaces.Filler.ISoapDataFiller;

namespace TransactionBuilder.Service;

/// <summary>
/// Строитель приложения
/// </summary>
public static class AppBuilder
{
    /// <summary>
    /// Наименование модуля
    /// </summary>
    public static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name!;

    /// <summary>
    /// Инициализировать модуль
    /// </summary>
    /// <param name="services">Сервисы</param>
    /// <returns>Конечный модуль</returns>
    public static IManagedApp Build(IServiceCollection services) => services
        .AddSingleton<IManagedApp, Application>(Name)
        .AddTransactionBuilder()
        .Resolve<IManagedApp>(Name);

    /// <summary>
    /// Построитель топика по транзакциям
    /// </summary>
    /// <param name="services">Внедряемые сервисы</param>
    /// <returns>Коллекция сервисов</returns>
    private static IServiceCollection AddTransactionBuilder(this IServiceCollection services) => services
        .AddSingleton<ITransactionBuilder, TransactionBuilder>()
        .AddSup()
        .AddFss();

    /// <summary>
    /// Добавить Фонд Социального Страхования
    /// </summary>
    /// <param name="collection">Внедряемые сервисы</param>
    /// <returns>Коллекция сервисов</returns>
    private static IServiceCollection AddFss(this IServiceCollection collection) => collection
        .AddSingleton<ITransBuilderDep, FssCommonTransBuilder>()
        .AddSingleton<IDocSourceFiller, FssDocSourceFiller>("Fss")
        .Add6FssEdo()
        .Add7FssEdo()
        .Add8FssEdo();

    /// <summary>
    /// Добавить общие сервисы по построению сообщения
    /// </summary>
    /// <param name="collection">Внедряемые сервисы</param>
    /// <returns>Коллекция сервисов</returns>
    private static IServiceCollection AddSup(this IServiceCollection collection) => collection
        .AddSingleton<IDocInfoFiller, DocInfoFiller>()
        .AddSingleton<ITransPackageDescBuilder, TransPackageDescBuilder>()
        .AddSingleton<ISoapDataFiller, SoapDataFiller>();

    /// <summary>
    /// Добавить 6-й ФСС
    /// </summary>
    /// <param name="collection">Внедряемые сервисы</param>
    /// <returns>Коллекция сервисов</returns>
    private static IServiceCollection Add6FssEdo(this IServiceCollection collection) => collection
        #region "СПИСОК ЗВЕЩАНИЙ"

        .AddSingleton<ITranDocBuilderForEdo<CommonModule.Reglament.Department.Fss.FssDocFlowType>,
            SubNoticeFssTransBuilder>(nameof(SubNoticeFssTransBuilder))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, BaseDataForDescDocSubNotice>(nameof(BaseDataForDescDocSubNotice))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, DaForDocSubNotifyEmplEln>(nameof(DaForDocSubNotifyEmplEln))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, UnSubNotifyEmlEln>(nameof(UnSubNotifyEmlEln))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, Dep.Fss.SubNoticeFss.Docs.DocDesc.UnSubNotifyElnDocBuilder>(
            nameof(Dep.Fss.SubNoticeFss.Docs.DocDesc.UnSubNotifyElnDocBuilder))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, InformationAboutTheInsured>(nameof(InformationAboutTheInsured))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, InformationAboutLifeEvents>(nameof(InformationAboutLifeEvents))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, AnswerToRequestCheck>(nameof(AnswerToRequestCheck))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, NoticeAboutTerminationAvailAboutCare>(nameof(NoticeAboutTerminationAvailAboutCare))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, SubNoticeElnDocBaseData>(nameof(SubNoticeElnDocBaseData))

        .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.SubNotify.
            SubNotifyFssDocType>, RequestStatusPayment>(nameof(RequestStatusPayment))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            SubNotifyElnDocBuilder>(nameof(SubNotifyElnDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            SubNoticeFssDesc>(nameof(SubNoticeFssDesc))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            SubNotifyEmplElnDocBuilder>(nameof(SubNotifyEmplElnDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            Dep.Fss.SubNoticeFss.Docs.UnSubNotifyElnDocBuilder>(
            nameof(Dep.Fss.SubNoticeFss.Docs.UnSubNotifyElnDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            UnSubNotifyEmlpElnDocBuilder>(nameof(UnSubNotifyEmlpElnDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            SubNotifyEmplElnDocBuilder>(nameof(SubNotifyEmplElnDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            InformationAboutTheInsuredDocBuilder>(nameof(InformationAboutTheInsuredDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            AnswerToRequestCheckDocBuilder>(nameof(AnswerToRequestCheckDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            InformationAboutLifeEventsDocBuilder>(nameof(InformationAboutLifeEventsDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            RequestStatusPaymentDocBuilder>(nameof(RequestStatusPaymentDocBuilder))

        .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.SubNotify.SubNotifyFssDocType>,
            NoticeAboutTerminationAvailAboutCareBuilder>(nameof(NoticeAboutTerminationAvailAboutCareBuilder))
        #endregion
    ;

    /// <summary>
    /// Добавить 7-й ФСС
    /// </summary>
    /// <param name="collection">Внедряемые сервисы</param>
    /// <returns>Коллекция сервисов</returns>
    private static IServiceCollection Add7FssEdo(this IServiceCollection collection) => collection
            .AddSingleton<ITranDocBuilderForEdo<CommonModule.Reglament.Department.Fss.FssDocFlowType>, NoticeFssTransDocBuild>(nameof(NoticeFssTransDocBuild))
            .AddSingleton<IDocBuilder<CommonModule.Reglament.Department.Fss.Edo.NotifyFss.NotifyFssDocType>, FssNotifyDocInfoFiller>()
            .AddSingleton<IBaseDataForDoc<CommonModule.Reglament.Department.Fss.Edo.NotifyFss.NotifyFssDocType>, BaseDataForDocConfirmRead>()
        ;
    
    /// <summary>
    /// Добавить 8-й ФСС
    /// </summary>
    /// <param name="collection">Внедряемые сервисы</param>
    /// <returns>Коллекция сервисов</returns>
    private static IServiceCollection Add8FssEdo(this IServiceCollection collection) => collection
            .AddSingleton<ITranDocBuilderForEdo<CommonModule.Reglament.Department.Fss.FssDocFlowType>, ReqMesFssSubs>(nameof(ReqMesFssSubs))
        ;
}
