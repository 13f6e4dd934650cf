/*
 * Runs every module concurrently and coordinates shutdown. Run starts one long-running task per
 * module with the shared token, initialises statistics, then blocks the calling thread until the
 * token is cancelled. After that it asks the broker to close all, waits for every module task and
 * finally deletes the session temp folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.Interfaces;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using Settings.Interfaces;
using StatService.Interfaces;
using TempFldOperator.Interfaces;

namespace ManagedApp
{
    internal class Application : ManagedAppBase
    {
        private readonly IEnumerable<IManagedApp> _modules;
        private readonly IMessageBroker _broker;
        private readonly ITempFldOperator _tempFolderOperator;
        private readonly IAppSettings _appSettings;
        private readonly IStatCommonOperator _statCommonOperator;

        public Application(ILogger<ManagedAppBase> logger, IEnumerable<IManagedApp> modules,
            IMessageBroker broker, ITempFldOperator tempFolderOperator, IAppSettings appSettings,
            IStatCommonOperator statCommonOperator) : base(logger)
        {
            _appSettings = appSettings;
            _statCommonOperator = statCommonOperator;
            _tempFolderOperator = tempFolderOperator;
            _modules = modules;
            _broker = broker;
        }

        public override void Run(CancellationToken token)
        {
            Logger.LogTrace($"Start Assembly At {DateTime.Now.Date:dd/MM}: {Assembly.GetExecutingAssembly().GetName().Name} ");
            Logger.LogInfo($"{_appSettings}");
            // ToList starts all tasks at once; Select alone is lazy and would start none until
            // WaitAll enumerated it.
            var tasks = _modules.Select(app =>
                Task.Factory.StartNew(() => { app.Run(token); }, token, TaskCreationOptions.LongRunning, TaskScheduler.Default)).ToList();

            _statCommonOperator.Init();

            while (!token.IsCancellationRequested)
            {
                // Polls the token with a 1 ms sleep rather than waiting on its wait handle.
                Thread.Sleep(1);
            }

            Logger.LogTrace("Start of end Assembly: " + Assembly.GetExecutingAssembly().GetName().Name);
            if (token.IsCancellationRequested)
            {
                _broker.SendCloseAll();
            }
            // Waiting here ensures no module is still running when the temp folder is deleted. If
            // any module's Run threw, WaitAll throws an AggregateException and the folder is not
            // deleted.
            Task.WaitAll(tasks.ToArray());
            ShutDownOperation();
            Logger.LogTrace("End Assembly: " + Assembly.GetExecutingAssembly().GetName().Name);
        }

        private void ShutDownOperation()
        {
            Logger.LogInfo("Начало удаления временной сессионной папки!");
            _tempFolderOperator.DeleteSessionFolder();
            Logger.LogInfo("Конец удаления временной сессионной папки!");
        }
    }
}
