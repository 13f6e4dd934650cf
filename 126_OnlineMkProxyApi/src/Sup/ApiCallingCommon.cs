/*
 * Provides shared exception mapping and lenient JSON parsing. Both CollectOrRethrowException
 * overloads follow the same rules. Transport failures become InternetNotExistException, a fixed
 * set of domain and argument exceptions pass through unchanged and unlogged, and any other
 * exception is logged with the caller's text and rethrown. TryDeserializeOrDefault turns a parse
 * failure into a logged warning and a null result.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Helper.Static.Common;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.Logging;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.Api.Interfaces.Exc;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Exc;
#nullable enable

namespace OnlineMkProxy.Api.Sup
{
    public class ApiCallingCommon : IApiCommonOperator
    {
        private readonly ILogger<ApiCallingCommon> _logger;

        public ApiCallingCommon(ILogger<ApiCallingCommon> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// This overload sees only exceptions thrown while func runs. If func returns a task,
        /// faults that happen later inside that task are not caught here.
        /// </summary>
        public T CollectOrRethrowException<T>(string notExpectedExceptionText, Func<T> func)
        {
            try
            {
                return func.Invoke();
            }
            catch (HttpRequestException e)
            {
                throw new InternetNotExistException(e);
            }
            catch (InternetNotExistException)
            {
                throw;
            }
            catch (VersionGettingException)
            {
                throw;
            }
            catch (UserHasAccessDeniedException)
            {
                throw;
            }
            catch (AuthFailedException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                // ArgumentException also covers its subclasses, such as ArgumentNullException, so
                // they pass through unlogged as well.
                throw;
            }
            catch (OutOfCountBeforeGetResultException)
            {
                throw;
            }
            catch (AggregateException e)
            {
                // The first inner exception of a transport kind decides the wrapping. For example,
                // an aggregate of an InvalidOperationException and a TaskCanceledException becomes
                // InternetNotExistException around the TaskCanceledException.
                foreach (var exception in e.InnerExceptions)
                {
                    switch (exception)
                    {
                        case HttpRequestException ex:
                            throw new InternetNotExistException(ex);
                        case TaskCanceledException ex:
                            throw new InternetNotExistException(ex);
                        case WebException webException:
                            throw new InternetNotExistException(webException);
                    }
                }
                // An aggregate with no transport inner exception is rethrown as it is. Later catch
                // clauses do not catch it, so it is not logged.
                throw;
            }
            catch (WebException e)
            {
                throw new InternetNotExistException(e);
            }
            catch (Exception e)
            {
                // A TaskCanceledException thrown on its own, outside an aggregate, also ends up
                // here and is logged. throw; keeps the original stack trace.
                _logger.LogError(e, notExpectedExceptionText);
                throw;
            }
        }

        public async Task<T> CollectOrRethrowException<T>(string notExpectedExceptionText, Func<Task<T>> func)
        {
            try
            {
                // await rethrows the first inner exception of a faulted task, so the aggregate
                // branch below only sees aggregates that func throws itself.
                return await func.Invoke();
            }
            catch (HttpRequestException e)
            {
                throw new InternetNotExistException(e);
            }
            catch (InternetNotExistException)
            {
                throw;
            }
            catch (VersionGettingException)
            {
                throw;
            }
            catch (UserHasAccessDeniedException)
            {
                throw;
            }
            catch (AuthFailedException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (OutOfCountBeforeGetResultException)
            {
                throw;
            }
            catch (AggregateException e)
            {
                foreach (var exception in e.InnerExceptions)
                {
                    switch (exception)
                    {
                        case HttpRequestException ex:
                            throw new InternetNotExistException(ex);
                        case TaskCanceledException ex:
                            throw new InternetNotExistException(ex);
                        case WebException webException:
                            throw new InternetNotExistException(webException);
                    }
                }
                throw;
            }
            catch (WebException e)
            {
                throw new InternetNotExistException(e);
            }
            catch (Exception e)
            {
                _logger.LogError(e, notExpectedExceptionText);
                throw;
            }
        }

        /// <summary>
        /// Any parse exception is swallowed. The warning records every inner message and the raw
        /// string, and the caller gets null.
        /// </summary>
        public T? TryDeserializeOrDefault<T>(string resultStr) where T : class
        {
            try
            {
                return resultStr.JsonDeserialize<T>();
            }
            catch (Exception e)
            {
                _logger.LogWarning("При попытке серелизовать сообщение произошла ошибка [" + e.GetAllInnerExceptionMessage() + "]"
                    + Environment.NewLine + resultStr
                );
                return default(T);
            }
        }
    }
}
