/*
 * Outcome of MaterializeTask: success flag, the exception if it failed, and the task id (0 when no
 * task was given).
 */
namespace ExternalService.Services.Base
{
  internal class InfoAboutCheckResult
  {
    internal bool IsCompletedCheckStatus { get; set; }

    internal System.Exception Exception { get; set; }

    internal int TaskId { get; set; }
  }
}
