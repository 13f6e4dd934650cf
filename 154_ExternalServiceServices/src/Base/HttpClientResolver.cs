/*
 * Picks an HttpClient that can reach a given base URI by sending a HEAD request and waiting for a
 * good status. If any proxy setting is configured, only a client using those settings is tried.
 * Otherwise two checks run at once, one with the proxy turned off and one with the default
 * handler, and the first success wins. All waits share a 20 s budget. Every failure is reported as
 * FailedToResolveHttpClientException, and a client that is not returned is disposed on most paths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Config.Interfaces;
using ExternalService.Interface;
using ExternalService.Interface.BaseTypes.Exceptions;
using Common.Interfaces.Support;
using Helper.Static.Common.Network;
using Microsoft.Extensions.Logging;

namespace ExternalService.Services.Base
{
  public class HttpClientResolver : IHttpClientResolver
  {
    private readonly ILogger<HttpClientResolver> _logger;
    private readonly IWebAppConfig _webAppConfig;
    /// <summary>
    /// Budget for all waiting; it ends before the 30 s client timeout set in CheckHttpClient, so a
    /// slow server shows up as a wait timeout.
    /// </summary>
    private readonly TimeSpan _timeWaitTask = TimeSpan.FromSeconds(20);

    public HttpClientResolver(ILogger<HttpClientResolver> logger, IWebAppConfig webAppConfig)
    {
      _logger = logger;
      _webAppConfig = webAppConfig;
    }

    public HttpClient ResolveClientToAddress(Uri requestBaseUri, string pingParts)
    {
      // With settings configured, the two-client race below is skipped entirely.
      if (CheckThatCanUseSettingsProxy())
        return CheckClientWithSetProxy(requestBaseUri, pingParts);

      var initTask = GenerateTask(requestBaseUri, pingParts);
      // The stopwatch starts after the requests are sent, so the time spent starting them does not
      // count against the budget.
      Stopwatch sw = new Stopwatch();
      sw.Start();
      var resOfWaitFirst = WaitFirstTaskOfList(initTask, requestBaseUri);
      if (resOfWaitFirst.IsTaskComplete)
        return resOfWaitFirst.CheckClient;

      // A single started check that failed leaves nothing to fall back to.
      if (initTask.Count == 1)
      {
        DisposeHttpClient(resOfWaitFirst.CheckClient);
        throw new FailedToResolveHttpClientException(resOfWaitFirst.ResOfCheck?.Exception, requestBaseUri);
      }

      // The other check is found by its Task.Id, matched against the id MaterializeTask recorded
      // for the failed one.
      var runningTask = initTask.FirstOrDefault(q => q.CheckTask.Id != resOfWaitFirst.ResOfCheck.TaskId);
      if (runningTask == null)
        throw new FailedToResolveHttpClientException(
          "При попытке проверить, что есть задачи помимо выполненой они были не найдены!", requestBaseUri);

      // The second check gets only what remains of the budget: if the first failed at 5 s, it gets
      // up to 15 s more; at 20 s or later it gets no extra wait.
      if (sw.Elapsed < _timeWaitTask)
      {
        var waitSpan = _timeWaitTask - sw.Elapsed;
        if (Task.WaitAny(new Task[] { runningTask.CheckTask }, waitSpan) == -1)
          throw new FailedToResolveHttpClientException(resOfWaitFirst.ResOfCheck.Exception, requestBaseUri);
      }

      // Also catches the case where the budget was already used up and the wait above was skipped.
      if (!runningTask.CheckTask.IsCompleted)
        throw new FailedToResolveHttpClientException(resOfWaitFirst.ResOfCheck.Exception, requestBaseUri);

      // A failure here reports the second check's exception, not the first one's.
      var taskInfo = MaterializeTask(runningTask.CheckTask);
      if (!taskInfo.IsCompletedCheckStatus)
      {
        DisposeHttpClient(runningTask.CheckClient);

        throw new FailedToResolveHttpClientException(taskInfo.Exception, requestBaseUri);
      }

      _logger.LogInformation($"Для адреса [{requestBaseUri}] будет использован клиент типа [{runningTask.ClientType}]");
      return runningTask.CheckClient;
    }

    /// <summary>
    /// Waits for whichever check finishes first and judges it. Task.WaitAny returns an index into
    /// allTasks, which follows the list order, so the same index finds the matching entry in
    /// taskInfo. On success the other client is disposed. On failure the finished client is
    /// disposed and IsTaskComplete is false, which lets the caller fall back to the other check.
    /// </summary>
    private CheckTaskResult WaitFirstTaskOfList(List<CheckStartData> taskInfo, Uri requestBaseUri)
    {
      var allTasks = taskInfo.Select(q => q.CheckTask).Cast<Task>().ToArray();
      // Returns -1 when no check finishes within 20 s, which ends resolution at once.
      var waitTaskId = Task.WaitAny(allTasks, _timeWaitTask);
      if (waitTaskId == -1)
        throw new FailedToResolveHttpClientException(
          $"Переданые задачи на пингование не были выполнены за [{_timeWaitTask}]", requestBaseUri);

      var infoOfCompletedTask = taskInfo[waitTaskId];
      var materializeResult = MaterializeTask(infoOfCompletedTask.CheckTask);

      if (materializeResult.IsCompletedCheckStatus)
      {
        // With two checks, the one whose task id differs from the winner is the loser.
        if (allTasks.Length != 1)
        {
          var otherTask = taskInfo.FirstOrDefault(q => q.CheckTask.Id != materializeResult.TaskId);
          DisposeHttpClient(otherTask?.CheckClient);
        }

        _logger.LogInformation(
          $"Для адреса [{requestBaseUri}] будет использован клиент типа [{infoOfCompletedTask.ClientType}]");
        return new CheckTaskResult()
        {
          CheckClient = infoOfCompletedTask.CheckClient,
          IsTaskComplete = true,
          ResOfCheck = materializeResult
        };
      }
      else
      {
        DisposeHttpClient(infoOfCompletedTask.CheckClient);
        return new CheckTaskResult()
        {
          CheckClient = infoOfCompletedTask.CheckClient,
          IsTaskComplete = false,
          ResOfCheck = materializeResult
        };
      }
    }

    /// <summary>
    /// Starts both checks. The no-proxy check is added first, so it sits at index 0 when both
    /// start. If neither could be started, both start exceptions are thrown together in an
    /// AggregateException.
    /// </summary>
    private List<CheckStartData> GenerateTask(Uri requestBaseUri, string pingParts)
    {
      var clientTypeWithOutProxy = GenerateHttpClientWithOutProxy();
      // A plain HttpClient uses the default handler, so it follows the system proxy.
      var clientTypeWithStandartProxy = new HttpClient();

      var startCheckWithOutProxy = CheckHttpClient(clientTypeWithOutProxy, requestBaseUri, pingParts);
      var startCheckWithStandartProxy = CheckHttpClient(clientTypeWithStandartProxy, requestBaseUri, pingParts);

      startCheckWithOutProxy.ClientType = ClientType.WithOutProxy;
      startCheckWithStandartProxy.ClientType = ClientType.WithStandardProxy;
      var startedChecks = new List<CheckStartData>(2);
      if (startCheckWithOutProxy.StartChecking)
        startedChecks.Add(startCheckWithOutProxy);
      if (startCheckWithStandartProxy.StartChecking)
        startedChecks.Add(startCheckWithStandartProxy);

      if (!startedChecks.Any())
        throw new FailedToResolveHttpClientException(
          new AggregateException(new List<Exception>()
          {
            startCheckWithOutProxy.Exception,
            startCheckWithStandartProxy.Exception
          }), requestBaseUri);

      return startedChecks;
    }

    /// <summary>
    /// Tests only the client built from the configured proxy settings and returns it if the HEAD
    /// request gets a good status within the budget.
    /// </summary>
    private HttpClient CheckClientWithSetProxy(Uri requestBaseUri, string pingParts)
    {
      var client = new HttpClient(GetClientHandlerWithSetProxySettings(requestBaseUri));
      var checkResult = CheckHttpClient(client, requestBaseUri, pingParts);
      if (!checkResult.StartChecking)
        throw new FailedToResolveHttpClientException(
          "При проверке доступности интернета по ссылке произошла ошибка при попытке работы через проксю.",
          checkResult.Exception, requestBaseUri);

      // Wait returns false when the 20 s budget runs out; the client is then not returned.
      if (!checkResult.CheckTask.Wait(_timeWaitTask))
        throw new FailedToResolveHttpClientException(
          $"С переданными настройками проксирования не может быть выполнена проверка доступности за [{_timeWaitTask}]!",
          requestBaseUri);

      var responseCheckResult = MaterializeTask(checkResult.CheckTask);

      if (responseCheckResult.IsCompletedCheckStatus)
      {
        _logger.LogInformation("Будут использованы переданные настройки проксирования!");
        return client;
      }

      DisposeHttpClient(client);
      throw new FailedToResolveHttpClientException(responseCheckResult.Exception, requestBaseUri);
    }

    /// <summary>
    /// Turns a finished check into an InfoAboutCheckResult and never throws: a missing or
    /// unfinished task, a faulted request (reading Result rethrows its exception) and a bad status
    /// all end in the catch block and give IsCompletedCheckStatus false.
    /// </summary>
    private InfoAboutCheckResult MaterializeTask(Task<HttpResponseMessage> taskInfo)
    {
      try
      {
        if (taskInfo == null)
          throw new ArgumentException("Переданная задача пустая");
        if (!taskInfo.IsCompleted)
          throw new ArgumentException("Переданная таска еще не завершилась!");

        // The response is disposed here; only the status is needed, not the content.
        using var response = taskInfo.Result;
        if (!response.StatusCode.IsGoodHttpCode())
        {
          // For a status that IsGoodHttpCode rejects, the response body goes into the error text
          // to help with diagnosis.
          var text = response.Content.ReadAsStringAsync().Result;
          throw new Exception($"Стастус код результат проверки не нормален [{(int) response.StatusCode}" +
                              $"/{response.StatusCode}] текст результат при этом [{text}]");
        }

        return new InfoAboutCheckResult()
        {
          IsCompletedCheckStatus = true,
          TaskId = taskInfo.Id
        };
      }
      catch (Exception e)
      {
        _logger.LogError(e, "Ошибка при проверке статуса подключения!");
        return new InfoAboutCheckResult()
        {
          Exception = e,
          IsCompletedCheckStatus = false,
          TaskId = taskInfo?.Id ?? 0
        };
      }
    }

    /// <summary>
    /// Sends the HEAD request without awaiting it, so the caller can run several checks at once;
    /// exceptions thrown while starting are logged and returned rather than thrown.
    /// </summary>
    private CheckStartData CheckHttpClient(HttpClient client, Uri address, string pingAddress)
    {
      try
      {
        // HttpClient allows BaseAddress and Timeout to be set only before its first request, so
        // they are set here before SendAsync.
        client.BaseAddress = address;
        client.Timeout = TimeSpan.FromSeconds(30);
        return new CheckStartData()
        {
          CheckTask = client.SendAsync(new HttpRequestMessage(HttpMethod.Head, pingAddress)),
          StartChecking = true,
          CheckClient = client
        };
      }
      catch (Exception e)
      {
        _logger.LogError(e, "Ошибка при обработке запроса!");
        return new CheckStartData()
        {
          StartChecking = false,
          Exception = e
        };
      }
    }

    /// <summary>
    /// Создает клиента без проксирования
    /// </summary>
    private HttpClient GenerateHttpClientWithOutProxy()
    {
      var handler = new HttpClientHandler();
      handler.UseProxy = false;

      return new HttpClient(handler);
    }

    /// <summary>
    /// Создает хэндлер исходя из переданный данных о проксировании
    /// </summary>
    private HttpClientHandler GetClientHandlerWithSetProxySettings(Uri requestUri)
    {
      // Writes the configured proxy URL and login to the log.
      _logger.LogInformation(
        $"Будет использован прокси [{_webAppConfig.ProxySettings.Url}" +
        $"/{_webAppConfig.ProxySettings.Login}/{_webAppConfig.ProxySettings.Password.ObfuscatePassword()}]!");

      HttpClientHandler handler = new HttpClientHandler();
      WebProxy proxy = new WebProxy();
      var standartProxy = WebRequest.GetSystemWebProxy();
      var adddres = requestUri;
      // If no URL is configured, the system proxy chosen for the target URI is used.
      proxy.Address = !string.IsNullOrEmpty(_webAppConfig.ProxySettings.Url)
        ? new Uri(_webAppConfig.ProxySettings.Url)
        : standartProxy.GetProxy(adddres);

      // A login or a password on its own is enough: login only gives NetworkCredential(login,
      // null); with neither, the system proxy's credentials are used.
      if (!string.IsNullOrEmpty(_webAppConfig.ProxySettings.Login) ||
          !string.IsNullOrEmpty(_webAppConfig.ProxySettings.Password))
      {
        proxy.Credentials =
          new NetworkCredential(_webAppConfig.ProxySettings.Login, _webAppConfig.ProxySettings.Password);
      }
      else
      {
        proxy.Credentials = standartProxy.Credentials;
      }

      handler.UseProxy = true;
      handler.Proxy = proxy;
      return handler;
    }

    /// <summary>
    /// Проверяет, что заданы настройки проксирования и их можно использовать
    /// </summary>
    private bool CheckThatCanUseSettingsProxy()
    {
      // Returns true if any one of URL, login or password is set; login only therefore selects the
      // configured-proxy path with the system proxy's address.
      if (_webAppConfig.ProxySettings == null)
        return false;
      if (string.IsNullOrEmpty(_webAppConfig.ProxySettings.Login) &&
          string.IsNullOrEmpty(_webAppConfig.ProxySettings.Password) &&
          string.IsNullOrEmpty(_webAppConfig.ProxySettings.Url))
      {
        return false;
      }

      return true;
    }


    /// <summary>
    /// Accepts null and swallows any dispose error, so cleanup cannot hide the exception that
    /// triggered it.
    /// </summary>
    private void DisposeHttpClient(HttpClient clientToDispose)
    {
      try
      {
        clientToDispose?.Dispose();
      }
      catch
      {
      }
    }
  }
}
