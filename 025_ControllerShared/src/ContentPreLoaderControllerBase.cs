/*
 * Exposes transaction-routed handlers that make content ready ahead of download: a certificate,
 * document content with or without its signature, visualizations, a signed transaction archive and
 * a transaction's main document. Each handler passes an operation tag and a lambda to the error
 * processor. The lambda awaits one call on the pre-fetcher and wraps its result in an OK result.
 * The handlers return the processor's task directly, so any error the pre-fetcher raises is left
 * to that processor.
 */
using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Services.Shared.Interfaces.Generics;

namespace Controller.Shared;

/// <summary>
/// Базовый класс контроллера, обеспечивающего загрузку контента (подгружает страницы) в контейнер
/// </summary>
public abstract class ContentPreLoaderControllerBase<TDocFlow>:RouteHandlerBase where TDocFlow:DocFlowBase
{
    /// <summary>
    /// Both dependencies come from the derived controller, and every handler shares them.
    /// </summary>
    protected ContentPreLoaderControllerBase(IContentPreFetcher<TDocFlow> fetcher, IHandleErrorProcessor errorProcessor)
    {
        _fetcher = fetcher;
        _errorProcessor = errorProcessor;
    }
    
    [TxRoute("preLoadCert")]
    public Task<IHandlerResult> PreLoadCert(string certId)
    {
        // The certificate id is forwarded unchanged, and whatever the fetcher returns becomes the
        // payload of the OK result.
        return _errorProcessor.ProcessErrorAsync(OperationDesc.Cert, async () =>
        {
            
            
            var result = await _fetcher.Cert(certId);
            return OkResult(result);

        });
    }
    
    
    [TxRoute("preLoadContent")]
    public Task<IHandlerResult> PreLoadContent(long transId, string idIntoContainer)
    {
        return _errorProcessor.ProcessErrorAsync(OperationDesc.Cert, async () =>
        {
            
            
            // Prepares the content alone; preLoadContentWithSign below covers the signed case for
            // the same transaction and container id.
            var result = await _fetcher.ContentOnly(transId, idIntoContainer);
            return OkResult(result);

            
        });
    }
    
    [TxRoute("preLoadContentWithSign")]
    public Task<IHandlerResult> PreLoadContentWithSign(long transId, string idIntoContainer)
    {
        return _errorProcessor.ProcessErrorAsync(OperationDesc.Cert, async () =>
        {
            
            
            var result = await _fetcher.ContentWithSign(transId, idIntoContainer);
            return OkResult(result);
            
        });
    }
    
    
    [TxRoute("preLoadDocVisualization")]
    public Task<IHandlerResult> PreLoadVisualization(long transId, string idIntoContainer)
    {
        return _errorProcessor.ProcessErrorAsync(OperationDesc.Visualization, async () =>
        {
            
            
            var result = await _fetcher.LoadVisualization(transId, idIntoContainer);
            return OkResult(result);
            
        });
    }
    
    [TxRoute("preLoadPackageDescVisualization")]
    public Task<IHandlerResult> PreLoadPackageDescVisualization(long docFlowId)
    {
        return _errorProcessor.ProcessErrorAsync(OperationDesc.DocFlowVisualization, async () =>
        {
            
            
            // Keyed by the document flow id rather than by a transaction id and a container id.
            var result = await _fetcher.LoadPackageDescVisualization(docFlowId);
            return OkResult(result);

            
        });
    }
    
    
    
    [TxRoute("PreLoadAllPackageWithSign")]
    public Task<IHandlerResult> PreLoadTransSign(long transId)
    {
        return _errorProcessor.ProcessErrorAsync(OperationDesc.TransactionWithSign, async () =>
        {
            // Prepares information about the signed archive of the whole transaction rather than a
            // single document.
            var result = await _fetcher.LoadTransWithSignZipInfo(transId);
            return OkResult(result);

        });
    }
    
    [TxRoute("PreLoadTransactionMainDocument")]
    public Task<IHandlerResult> PreLoadTransactionMainDocument(long transId)
    {
        return _errorProcessor.ProcessErrorAsync(OperationDesc.TransactionWithSign, async () =>
        {
            // Shares the operation tag of the signed-archive handler above; only the fetcher call
            // differs.
            var result = await _fetcher.LoadTransactionMainDocument(transId);
            return OkResult(result);

        });
    }
    
    private readonly IHandleErrorProcessor _errorProcessor;
    private readonly IContentPreFetcher<TDocFlow> _fetcher;
}
