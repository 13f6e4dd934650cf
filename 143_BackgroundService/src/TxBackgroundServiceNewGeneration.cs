using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using DbProvider = Db.Interfaces.DbProvider;


namespace BackgroundService {
  /// <summary>
  /// Реализация работающего в фоне процесса.
  /// </summary>
  public abstract class TxBackgroundServiceNewGeneration : Microsoft.Extensions.Hosting.BackgroundService {
    private CancellationTokenSource _stoppingCts;
    private readonly System.IServiceProvider _serviceProvider;
    private readonly DbProvider.IDbSettings _settings;
    private readonly ILogger<TxBackgroundServiceNewGeneration> _logger;
    /// <summary>
    /// Наименование процесса (для логгирования)
    /// </summary>
    protected abstract string Name { get; }
    /// <summary>
    /// Выполняет операции сервиса
    /// </summary>
    /// <returns></returns>
    protected abstract Task RunAsync(System.IServiceProvider serviceProvider, CancellationToken cancellationToken);

    protected TxBackgroundServiceNewGeneration(System.IServiceProvider serviceProvider, ILoggerFactory loggerFactory) {
      _serviceProvider = serviceProvider;
      _settings = serviceProvider.GetRequiredService<DbProvider.IDbSettings>();
      _logger = loggerFactory.CreateLogger<TxBackgroundServiceNewGeneration>();
    }
    /// <summary>
    /// Контролируемый запуск сервиса
    /// </summary>
    /// <returns></returns>
    public async Task StartAsync() {
      // A default token never cancels, so only StopAsync() stops a service started here.
      await StartAsync(default);
    }
    /// <summary>
    /// Контролируемая остановка сервиса
    /// </summary>
    /// <returns></returns>
    public async Task StopAsync() {
      _logger.LogWarning($"Сервис {Name} запросил остановку!");
      // A repeated stop returns here, so the base stop runs only once per start.
      if (_stoppingCts.IsCancellationRequested) {
        _logger.LogWarning($"Сервис {Name} уже запросил остановку!");
        return;
      }
      // The token handed to the base stop is already cancelled, so the base stop does not wait for
      // ExecuteAsync to finish.
      _stoppingCts.Cancel();
      await StopAsync(_stoppingCts.Token);
    }
    /// <summary>
    /// Запуск сервиса
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public override async Task StartAsync(CancellationToken cancellationToken) {
      // The linked source lets StopAsync() cancel this service alone while the host token can
      // still stop it. StopAsync() must not be called before a start, because this field is still
      // null then.
      _stoppingCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
      await base.StartAsync(_stoppingCts.Token);
    }
    /// <summary>
    /// Фоновый процесс, внутри которого компонуются остальные действия
    /// </summary>
    /// <returns></returns>
    protected override async Task ExecuteAsync(CancellationToken token) {
      try {
        await Task.Yield();
        await OnInitialize();
        await Task.Delay(PauseBeforeStart, token);
        while (!token.IsCancellationRequested) {
          token.ThrowIfCancellationRequested();
          // While connections are not allowed, the run is skipped but the pause still applies.
          if (_settings.IsConnectionAllowed) {
            // Each run gets its own scope, which is disposed when the run ends.
            using var scope = _serviceProvider.CreateScope();
            await RunAsync(scope.ServiceProvider, token);
          }
          token.ThrowIfCancellationRequested();
          // TimesBetweenOperation is zero unless overridden, so runs would follow back to back.
          await Task.Delay(TimesBetweenOperation, token);
          token.ThrowIfCancellationRequested();
        }
      } catch (System.OperationCanceledException) {
        // Cancellation is the normal way a stop arrives, so it is not logged as an error. OnClose
        // still runs.
        throw;
      } catch (System.Exception z) {
        // Any other failure is logged and ends the loop, with no retry.
        _logger.LogError(z, z.Message);
        throw;
      } finally {
        await OnClose();
      }
    }
    /// <summary>
    /// Количество времени между операциями
    /// </summary>
    protected virtual System.TimeSpan TimesBetweenOperation { get; }
    /// <summary>
    /// Пауза перед стартом
    /// </summary>
    protected virtual System.TimeSpan PauseBeforeStart => System.TimeSpan.Zero;
    /// <summary>
    /// Почти конструктор в рамках внутреннего процесса
    /// </summary>
    /// <returns></returns>
    protected virtual Task OnInitialize() {
      _logger.LogInformation($"Инициализация сервиса {Name}");
      return Task.CompletedTask;
    }
    /// <summary>
    /// Почти деструктор в рамках внутреннего процесса
    /// </summary>
    /// <returns></returns>
    protected virtual Task OnClose() {
      _logger.LogInformation($"Завершение сервиса {Name}");
      return Task.CompletedTask;
    }
  }

}
