/*
 * Translates the application's settings into the configuration object the online proxy expects. It
 * copies cache database, initiator, connection, cloud storage, statistics and proxy values section
 * by section. ConvertToProxyConfig builds the whole object and delegates the connection and proxy
 * parts to two helpers that handle optional values.
 */
using OnlineMkProxy.Config;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Config.Interfaces.PartSett;
using OnlineMkProxy.Config.PartSett;
using OnlineMkProxy.Interfaces;

using Settings.Interfaces;
using Settings.Interfaces.Sub;

namespace MKAdapter.Service.Sup
{
	public static class InitMkSettings
	{
		public static IOnlineMkProxyCommonConfig ConvertToProxyConfig(this IAppSettings appSettings)
		{
			// MkSettings, its CacheSettings and CloudStorageSettings, StatCommonSettings and
			// FolderSettings are dereferenced without checks, so a null section throws
			// NullReferenceException here.
			return new OnlineMkProxyCommonConfig
			{
				CacheConfig = new CacheConfig
				{
					DbSettings = new OnlineMkProxy.Config.PartSett.DbSettings
					{
						NameOfDb = appSettings.MkSettings.CacheSettings.CacheDbName,
						PathToDirOfDb = appSettings.MkSettings.CacheSettings.PathToDbFolder
					},
					IsCacheEnabled = appSettings.MkSettings.CacheSettings.IsCacheEnabled
				},
				InitiatorInfo = new InitiatorSettings
				{
					InitiatorVerion = appSettings.MkSettings.InitiatorVersion,
					IntiatorName = appSettings.MkSettings.InitiatorName
				},
				OnlineMkConnectionSettings = GenerateOnlineMKConnectionSettings(appSettings),
				MitaTroSettings = new MitaTroSettings
				{
					LoadFileWithCloudStorage = appSettings.MkSettings.CloudStorageSettings.SendWithStorage,
					SendWithZipIfCloudError = appSettings.MkSettings.CloudStorageSettings.SendWithZipIfError
				},
				CommonStatConfig = new CommonStatConfig
				{
					FormatNameOfDb = Common.StatDbFileNames.OnlineMkProxyStat,
					NeedWorkWithStat = appSettings.StatCommonSettings.NeedOperateWithStat,
					PathToDb = appSettings.FolderSettings.PathToStatFolder
				},
				ProxySettings	= GetActualProxySettings(appSettings.ProxySettings)
			};
		}

		private static OnlineMkConnectionSettings GenerateOnlineMKConnectionSettings(Settings.Interfaces.IAppSettings appSettings)
		{
			var tmpResult = new OnlineMkConnectionSettings
			{
				CountOfTryGetResult = appSettings.MkSettings.CountOfTryGetResult,
				TimeOut = appSettings.MkSettings.TimeOut,
				TimeBtwReqRes = appSettings.MkSettings.TimeBtwReqRes,
				TestQueueName = appSettings.MkSettings.TempQueueName,
			};

			// The address is copied only when non-empty, so a null or empty setting leaves
			// whatever address the new object holds otherwise.
			if (!string.IsNullOrEmpty(appSettings.MkSettings.ServiceConnectionAddress))
			{
				tmpResult.ServiceConnectionAddress = appSettings.MkSettings.ServiceConnectionAddress;
			}
			return tmpResult;

		}

		private static OnlineMkProxy.Config.Interfaces.PartSett.IProxySettings GetActualProxySettings(Settings.Interfaces.Sub.IProxySettings proxyIntSettings)
		{
			// A missing proxy section yields a null proxy config rather than an object with empty
			// credentials.
			if (proxyIntSettings == null)
			{
				return null;
			}


			// Login, password and URL are copied as they are, with no validation.
			return new OnlineMkProxy.Config.PartSett.ProxySettings
			{
				Login = proxyIntSettings.Login,
				Password = proxyIntSettings.Password,
				Url = proxyIntSettings.Url
			};

		}

	}
}
