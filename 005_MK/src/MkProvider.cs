/*
 * Routes MK requests between the online service and the desktop implementation. Extract, Validate
 * and ExtractWithValidate first try the online call through MkOnlineAdapter, which checks config
 * and the block state and then asks MkOnlineUseAdapter whether the result is usable. If it is not,
 * TryCallNative runs the desktop call. GetDocCircInfo and Visualize go straight to the desktop
 * side. The block state belongs to the MkOnlineUseAdapter created in the constructor, so all calls
 * on one MkProvider share it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Config.Interfaces;
using Microsoft.Extensions.Logging;
using MK.Interface;
using MK.Interface.Models;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Result;
using MK.Internal;

namespace MK
{
    public class MkProvider : IMk
    {
        private readonly IWebAppConfig _webAppConfig;
        private readonly IMkAdapter _mkAdapter;
        private readonly ILogger<MkProvider> _logger;
        private readonly MkOnlineUseAdapter _useMkOnlineAdapter;


        public MkProvider(ILoggerFactory loggerFactory, IMkAdapter mkAdapter, IWebAppConfig webAppConfig)
        {
            _mkAdapter = mkAdapter;
            _webAppConfig = webAppConfig;
            _logger = loggerFactory.CreateLogger<MkProvider>();
            _useMkOnlineAdapter = new MkOnlineUseAdapter(loggerFactory.CreateLogger<MkOnlineUseAdapter>());
        }


        /// <summary>
        /// True only when both the desktop and the online side report being initialized.
        /// </summary>
        public bool IsMkInit => IsMkInitialize();

        public Task Init()
        {
            // Once both sides are initialized this returns at once; otherwise both Init calls run
            // concurrently, including the one on a side that was already initialized.
            if (IsMkInit) return Task.CompletedTask;
            return Task.WhenAll(new List<Task>
            {
                _mkAdapter.Desktop.Init(),
                _mkAdapter.Online.Init()
            });
        }

        private bool IsMkInitialize() => _mkAdapter.Desktop.IsMkInit && _mkAdapter.Online.IsMkInit;

        public async Task<IResult> Extract(IDocumentBatch documentBatch)
        {
            // Only Extract consults the batch's UseMkOnline flag; Validate and ExtractWithValidate
            // try the online side whenever settings and blocks allow.
            if (documentBatch.UseMkOnline)
            {
                var (canUseOnlineRes, onlineRes) = await
                    MkOnlineAdapter(() => _mkAdapter.Online.Extract(documentBatch));
                if (canUseOnlineRes) return onlineRes;
            }

            return await TryCallNative(documentBatch, () => _mkAdapter.Desktop.Extract(documentBatch));
        }

        public async Task<IResult> Validate(IDocumentBatch documentBatch)
        {
            var (canUseOnlineRes, onlineRes) = await
                MkOnlineAdapter(() => _mkAdapter.Online.Validate(documentBatch));
            if (canUseOnlineRes) return onlineRes;
            return await TryCallNative(documentBatch, () => _mkAdapter.Desktop.Validate(documentBatch));
        }

        public async Task<IResult> ExtractWithValidate(IDocumentBatch documentBatch)
        {
            var (canUseOnlineRes, onlineRes) = await
                MkOnlineAdapter(() => _mkAdapter.Online.ExtractWithValidate(documentBatch));
            if (canUseOnlineRes) return onlineRes;
            return await TryCallNative(documentBatch, () => _mkAdapter.Desktop.ExtractWithValidate(documentBatch));
        }

        public Task<IResult> GetDocCircInfo(string fileName)
            => _mkAdapter.Desktop.GetDocCircInfo(fileName);

        public Task<IResult> Visualize(IDocumentBatch documentBatch, IVisualizationParams visualizationParams)
            => _mkAdapter.Desktop.Visualize(documentBatch, visualizationParams);


        /// <summary>
        /// Returns (false, null) without calling the service when online use is disabled in config
        /// or currently blocked; those early exits leave the block state unchanged.
        /// </summary>
        private async Task<(bool canUseOnline, IResult onlineResult)> MkOnlineAdapter(
            Func<Task<IResult>> mkOnlineProvider)
        {
            try
            {
                if (_webAppConfig.MkOnlineSettings.IsDisabled) return (false, null);
                if (!_useMkOnlineAdapter.IsMkOnlineAvailable()) return (false, null);
                var res = await mkOnlineProvider();
                return MkOnlineAdapterResult(res);
            }
            catch (Exception e)
            {
                // An exception from the call is logged and then goes through the same verdict path
                // as a null result, so it can still update the blocks.
                _logger.LogError(e, $"Ошибка при вызове МК-Онлайн");
                return MkOnlineAdapterResult(null);
            }
        }

        private (bool valid, IResult res) MkOnlineAdapterResult(IResult resFromMkOnline)
        {
            // A null result is replaced with Result.BadResult(), so CanUseMkOnlineResult always
            // gets an object and the returned tuple never carries null here.
            resFromMkOnline ??= Result.BadResult();
            return (_useMkOnlineAdapter.CanUseMkOnlineResult(resFromMkOnline), resFromMkOnline);
        }

        private Task<IResult> TryCallNative(IDocumentBatch documentBatch, Func<Task<IResult>> action)
        {
            // When IsNativeCall is set, the desktop delegate is never invoked and a bad result
            // with an explanatory message comes back instead.
            if (documentBatch.IsNativeCall)
            {
                return Task.FromResult(Result.BadResult("Не вызываем MK-Desktop в связи с тем, что передан соответствующий флаг!"));
            }

            _logger.LogInformation("Используем MK-Desktop для проверки пачки " + documentBatch.GetPackageDescInfo);
            return action();
        }
    }
}
