using Microsoft.Extensions.Hosting;


namespace BackgroundService {
  /// <summary>
  /// Реализация работающего в фоне процесса.
  /// </summary>
  public abstract class TxBackgroundService : Microsoft.Extensions.Hosting.BackgroundService {
  }
}
