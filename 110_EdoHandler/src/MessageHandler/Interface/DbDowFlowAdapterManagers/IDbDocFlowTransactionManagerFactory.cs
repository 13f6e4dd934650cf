using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers
{
    /// <summary>
    /// Фабрика создания <see cref="IDbTransactionManager"/>
    /// </summary>
    public interface IDbDocFlowTransactionManagerFactory
    {
        /// <summary>
        /// Создать <see cref="IDbTransactionManager"/>
        /// </summary>
        /// <param name="container">контейнер с данными</param>
        /// <param name="resultAdapter">читатель результата</param>
        /// <param name="directionInfo">Информация о направлении</param>
        IDbDocFlowTransactionManager CreateTransactionManager(IContainer container,
            IMkResultAdapter resultAdapter, 
            DirectionInfo directionInfo);
        
        /// <summary>
        /// Создать <see cref="IDbTransactionManager"/>
        /// </summary>
        /// <param name="container">контейнер с данными</param>
        /// <param name="directionInfo">Информация о направлении</param>
        IDbTransactionManager CreateAnswerTransactionManager(IContainer container,
            DirectionInfo directionInfo);
    }
}
