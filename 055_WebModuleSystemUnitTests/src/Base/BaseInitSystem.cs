/*
 * Builds one shared test environment for each fixture. Two Firebird database files are first
 * restored from their exemplar copies. A configuration pointing at them is then assembled, the
 * application is built through AppBuilder after Di.InitFake, and the MkOnlineAuthParamsWorker
 * hosted service is started. Teardown stops and disposes that same provider. Protected helpers let
 * derived fixtures build another provider from product info and folder settings alone.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BackgroundService;
using Mk.Online;
using NUnit.Framework;
using WebModuleSystem.Cons.TestApp.ImplNativeService;
using WebModuleSystem.Interfaces;
using Config;
using Helper.Static.Common;
using Config.Interfaces;
using Config.Interfaces.Parts;
using Config.Parts;
using Config.Parts.MkSetting;

namespace WebModuleSystem.UnitTests.Base
{
  public abstract class BaseInitSystem
  {
    public IAppProvider AppProvider { get; private set; }
    public IWebAppConfig WebAppConfig { get; private set; }

    /// <summary>
    /// Runs once before the tests of a derived fixture, so every test in it shares one AppProvider
    /// and one pair of restored databases.
    /// </summary>
    [OneTimeSetUp]
    public async Task BaseSetup()
    {
      var mainRefExemplarDb = @"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\Db\REFERENT.FDB";
      var mainRefDb = @"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\Db\REFERENTexemplar.FDB";
      // The first argument is the destination, so REFERENT.FDB is overwritten by a fresh copy of
      // REFERENTexemplar.FDB and each run starts from the same data.
      CreateTableByExemplar(mainRefExemplarDb, mainRefDb);

      var dbDoverExemplar = @"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\Db\dover.fdb";
      var dbDover = @"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\Db\DOVERexemplar.FDB";
      // Likewise replaces dover.fdb with DOVERexemplar.FDB. Both copies run outside the try, so a
      // missing exemplar file throws out of setup instead of being logged.
      CreateTableByExemplar(dbDoverExemplar, dbDover);

      try
      {
        WebAppConfig = GetConfigFirstDev();
        var appProvider = new AppBuilder();
        Di.InitFake(appProvider);
        AppProvider = appProvider.Build(WebAppConfig);
        // The worker is looked up by its type and cast to TxBackgroundServiceNewGeneration to
        // reach StartAsync. Awaiting it means tests begin only after the start call completes.
        await ((TxBackgroundServiceNewGeneration)AppProvider.GetHostedService<MkOnlineAuthParamsWorker>()).StartAsync();
      }
      catch (Exception exp)
      {
        // The failure is written to test output with all inner messages and not rethrown, so tests
        // still run and AppProvider stays unset if Build threw.
        TestContext.Out.WriteLine($"Ошибка при инициализации приложения [{exp.GetAllInnerExceptionMessage()}]");
      }
    }

    /// <summary>
    /// File.Copy here is called without the overwrite flag, which makes it throw when the target
    /// exists, so any existing destination is deleted first.
    /// </summary>
    private void CreateTableByExemplar(string fileNameDst, string fileNameSrc)
    {
      if (File.Exists(fileNameDst))
      {
        File.Delete(fileNameDst);
      }

      File.Copy(fileNameSrc, fileNameDst);
    }

    [OneTimeTearDown]
    public void GlobalTeardown()
    {
      // Stops the provider before disposing it; disposal goes through an IDisposable cast on the
      // same instance.
      AppProvider.Stop();
      ((IDisposable)AppProvider).Dispose();
    }

    /// <summary>
    /// Builds a provider from product info and folder settings only, with none of the database or
    /// MkOnline settings that GetConfig supplies.
    /// </summary>
    protected IAppProvider Initapp(AppBuilder appProvider)
    {
      var folderSettings = GetFolderSettings();
      IProductInfo pInfo = GetProductInfo();

      return appProvider.Build(pInfo, folderSettings);
    }

    protected ProductInfo GetProductInfo()
    {
      return new ProductInfo
      {
        InitiatorName = "Unit",
        InitiatorVersion = "1.1"
      };
    }

    protected FolderSettings GetFolderSettings()
    {
      var currentDir = Directory.GetCurrentDirectory();
      // The relative tail is appended to the parent of the working directory. For a working
      // directory of X\bin\Debug, this gives X\bin\..\..\ReferentNet\..., which resolves to a
      // ReferentNet folder beside X.
      var pathToDb = Path.Combine(Directory.GetParent(currentDir)?.FullName, @"..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\Db");
      var pathToRootDir = Directory.GetParent(currentDir)?.FullName;

      return new FolderSettings
      {
        PathToDbFolder = pathToDb,
        PathToStorageFolder = Path.Combine(pathToDb, "localStorage"),
        StartUpFolder = currentDir,
        PathToRootRefDir = pathToRootDir
      };
    }


    /// <summary>
    /// Starts from GetConfig and overwrites ClientLib in both database settings with one fixed
    /// absolute library path, writing each settings object back to the config.
    /// </summary>
    private static IWebAppConfig GetConfigFirstDev()
    {
      var lib = @"C:\FC22Q203_Big\fbclient.dll";
      var res = (WebAppConfig)GetConfig();
      var mainDb = (DbSettings)res.MainRefDbSettings;
      mainDb.ClientLib = lib;
      res.MainRefDbSettings = mainDb;

      var dover = (DbSettings)res.DoverDbSettings;
      dover.ClientLib = lib;
      res.DoverDbSettings = dover;

      return res;
    }
    private static IWebAppConfig GetConfigSecondDev()
    {
      var res = (WebAppConfig)GetConfig();
      var mainDb = (DbSettings)res.MainRefDbSettings;
      mainDb.ClientLib = @"D:\ReferentToCheck\lastref\fbclient.dll";
      res.MainRefDbSettings = mainDb;

      var dover = (DbSettings)res.DoverDbSettings;
      dover.ClientLib = @"D:\ReferentToCheck\lastref\fbclient.dll";
      res.DoverDbSettings = dover;

      return res;
    }

    /// <summary>
    /// Both database entries share charset, credentials, role and a connection lifetime of 60, and
    /// differ only in file name. Unlike GetFolderSettings, PathToRootRefDir is set to a fixed
    /// absolute folder here. MkOnline is enabled with a 30-second timeout and 2 result attempts,
    /// spaced 10 seconds apart.
    /// </summary>
    private static IWebAppConfig GetConfig()
    {
      var currentDir = Directory.GetCurrentDirectory();
      var pathToDb = Path.Combine(Directory.GetParent(currentDir)?.FullName, @"..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\Db");
      var pathToRootDir = Directory.GetParent(currentDir)?.FullName;

      return new WebAppConfig()
      {
        FoldersSettings = new FolderSettings
        {
          PathToDbFolder = pathToDb,
          PathToStorageFolder = Path.Combine(pathToDb, "localStorage"),
          StartUpFolder = currentDir,
          PathToRootRefDir = @"C:\FC22Q203_Big"
        },
        WebView2Settings = new WebView2Settings
        {
          ExecutableFolder = Path.Combine(currentDir, "WebView2_runtime"),
          UserFolder = currentDir
        },
        DoverDbSettings = new DbSettings
        {
          Charset = "WIN1251",
          Password = "masterkey",
          ClientLib = Path.Combine(pathToRootDir, "fbclient.dll"),
          DataBaseName = Path.Combine(pathToDb, "dover.fdb"),
          ConnectionLifeTime = 60,
          Role = "RDB$ADMIN",
          UserId = "SYSDBA"
        },
        MainRefDbSettings = new DbSettings
        {
          Charset = "WIN1251",
          Password = "masterkey",
          ClientLib = Path.Combine(pathToRootDir, "fbclient.dll"),
          DataBaseName = Path.Combine(pathToDb, "REFERENT.FDB"),
          ConnectionLifeTime = 60,
          Role = "RDB$ADMIN",
          UserId = "SYSDBA"
        },
        MkOnlineSettings = new MkOnlineSettings
        {
          IsDisabled = false,
          TimeOut = TimeSpan.FromSeconds(30),
          ServiceConnectionAddress = "http://mk-online-api-test.example/",
          NeedCollectStat = false,
          CountOfTryGetResult = 2,
          TimeBtwReqRes = TimeSpan.FromSeconds(10),
          CacheSettings = new CacheSettings { IsCacheEnabled = true, CacheDbName = "cachemkonline.db" },
          CloudStorageSettings = new MitaTroSettings() { SendWithStorage = true, SendWithZipIfError = false },
        },
        StatCommonSettings = new StatSettings { NeedOperateWithStat = false },
        ProxySettings = new ProxySettings(),
        ProductInfo = new ProductInfo
        {
          InitiatorName = "Unit",
          InitiatorVersion = "1.1"
        }
      };
    }
  }
}
