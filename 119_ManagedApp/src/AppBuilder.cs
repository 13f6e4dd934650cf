/*
 * Builds the host application that runs nine service modules in one process. Build first rejects
 * invalid settings and requires a module config file under the root reference directory. It then
 * fills one shared service collection with the broker, database, logging, file, archive,
 * statistics, communication and temp-folder services. The nine module builders run against that
 * same collection, and their results go to Application together with services resolved from it.
 * Registration must finish before BuildModules is enumerated, since every module builds from
 * Services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using Common.Interfaces;
using CommonModule.Reglament.CalcDesc;
using DbAbstr.Firebird;
using DepInj.Interfaces;
using DepInj.Unity;
using FileProvider.DataBases.Firebird;
using FileProvider.FileSystem;
using FileProvider.Interfaces;
using FileProvider.Service;
using Helper.Module.Interfaces;
using Helper.Zip;
using Logger.Interfaces;
using Logger.NLog.DepInj;
using ManagedApp.BuiderExt;
using MessageBroker.Interfaces;
using MessageBroker.Memory;
using Settings.Interfaces;
using StatService.Di;
using StatService.Interfaces;
using TempFldOperator.Di;
using TempFldOperator.Interfaces;
using TempFldOperator.Interfaces.Settings.Impl;
using TxCommunicationService.Di;
using App = PackContainer.Service.AppBuilder;
using App1 = RouteMessages.Service.AppBuilder;
using App2 = UnpackContainer.Service.AppBuilder;
using App3 = CryptoOperations.Service.AppBuilder;
using App4 = Storage.Service.AppBuilder;
using App5 = DocFlowBuilder.Service.AppBuilder;
using App6 = ErrorHandler.Service.AppBuilder;
using App7 = TransactionBuilder.Service.AppBuilder;
using App8 = MsgErrorHandler.Service.AppBuilder;

namespace ManagedApp
{
    public class AppBuilder : AppBuilderBase
    {
        private readonly IAppSettings _appSettings;

        /// <summary>
        /// A fresh service collection goes to the base class. Registering the code pages provider
        /// makes legacy code-page encodings available to Encoding.GetEncoding, which they are not
        /// by default.
        /// </summary>
        public AppBuilder(IAppSettings appSettings) : base(new ServiceCollection())
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _appSettings = appSettings;
        }

        public override IManagedApp Build()
        {
            // Both checks run before any registration, so bad settings or a missing
            // ModuleSystem.config throw before the service collection is touched.
            CheckSettings();
            LoadConfig();

            Services
                .InitTransportAbstr()
                .RegisterDb()
                .AddLogger()
                .InitFileProvider()
                .InitZipOperator()
                .AddStat()
                .AddTxCommunicationService()
                .InitTempFolderOperator(_appSettings.FolderSettings.TempFileFolder);

            //Само-регистрация
            RegAllAboutRegInfo.RegAllInfo(Services);

            Services.AddSingleton<IAppSettings>(_appSettings);

            // ToList runs every module builder here, in the order BuildModules yields them, before
            // Application is constructed. The resolves come after all registrations, so they see
            // the complete collection.
            return new Application(Services.Resolve<ILogger<ManagedAppBase>>(), BuildModules().ToList(), Services.Resolve<IMessageBroker>(),
                Services.Resolve<ITempFldOperator>(), _appSettings, Services.Resolve<IStatCommonOperator>());
        }

        /// <summary>
        /// Lazy iterator: nothing is built until it is enumerated, and the yield order fixes the
        /// order of the module list and thus the order in which Application starts their tasks.
        /// </summary>
        private IEnumerable<IManagedApp> BuildModules()
        {
            yield return App2.Build(Services);
            yield return App.Build(Services);
            yield return App1.Build(Services);
            yield return App3.Build(Services);
            yield return App4.Build(Services);
            yield return App5.Build(Services);
            yield return App6.Build(Services);
            yield return App7.Build(Services);
            yield return App8.Build(Services);
        }

        private void CheckSettings()
        {
            bool isSettingsNormal = _appSettings.IsSettingsNormal();

            if (!isSettingsNormal)
            {
                throw new Exception("Созданные настройки некорректны!");
            }
        }

        //Основные конфиги
        private void LoadConfig()
        {
            var pathToConfig = Path.Combine(_appSettings.FolderSettings.PathToRootRefDir, "ModuleSystem.config");

            if (!File.Exists(pathToConfig))
            {
                throw new FileNotFoundException($"Не найдено файла по пути [{pathToConfig}]");
            }

            // Storing the path under the APP_CONFIG_FILE app-domain key points configuration
            // loading for this domain at ModuleSystem.config.
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", pathToConfig);
        }
    }
}
