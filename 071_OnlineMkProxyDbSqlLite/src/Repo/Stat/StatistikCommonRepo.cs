/*
 * Gives the application access to the statistics repositories, backed by one SQLite file per
 * calendar day. InitDb must run first: it records the machine id, opens the file named after the
 * current date, builds every repository on a single shared context and writes the header row. Each
 * repository property calls CheckInit, which throws until initialisation has happened and reopens
 * the database when the file has vanished or the day has changed, replacing all repositories.
 * Callers should therefore fetch a repository through its property on each use rather than keep a
 * reference to it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Exc;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.StatRepo;
using OnlineMkProxy.Db.SqlLite.DbContexts;
using OnlineMkProxy.Db.SqlLite.Support;

namespace OnlineMkProxy.Db.SqlLite.Repo.Stat
{
	public class StatistikCommonRepo : IStatistikCommonRepo
	{
		/// <summary>
		/// Written into each file's header row and logged on every reopen.
		/// </summary>
		private const string CurrentStatVersion = "1.2";
		private readonly ILogger<StatistikCommonRepo> _logger;
		private readonly IOnlineMkProxyCommonConfig _onlineMkProxyCommon;

		private bool _isDbInit;

		/// <summary>
		/// The day whose date goes into the file name; CheckInit compares it with today to detect a
		/// day change.
		/// </summary>
		private DateTime _lastOperateDate = DateTime.Now;
		private string _machineId;
		private string _pathToFile;
		private StatistikDbContext _statistikDbContext;


		//сами репозитории
		private IApiCollsHistoryRepo _apiCollsHistoryRepo;
		private IAuthOperationHistoryRepo _authOperationHistoryRepo;
		private ICommonStatInfoRepo _commonStatInfoRepo;
		private IExceptionsStatInfoRepo _exceptionsStatInfoRepo;
		private IFcOperationHistoryRepo _fcOperationHistoryRepo;
		private ICacheSetHistoryRepo _cacheSetHistoryRepo;
		private IUserAuthInfoRepo _userAuthInfoRepo;


		public IApiCollsHistoryRepo ApiCollsRepo
		{
			get
			{
				CheckInit();
				return _apiCollsHistoryRepo;
			}
		}

		public IAuthOperationHistoryRepo AuthOperationHistoryRepo
		{
			get
			{
				CheckInit();
				return _authOperationHistoryRepo;
			}
		}

		public ICommonStatInfoRepo CommonStaInfoRepo
		{
			get
			{
				CheckInit();
				return _commonStatInfoRepo;
			}
		}

		public IExceptionsStatInfoRepo ExceptionHistoryRepo
		{
			get
			{
				CheckInit();
				return _exceptionsStatInfoRepo;
			}
		}

		public IFcOperationHistoryRepo FcOperationHistory
		{
			get
			{
				CheckInit();
				return _fcOperationHistoryRepo;
			}
		}

		public ICacheSetHistoryRepo CacheSetHistory
		{
			get
			{
				CheckInit();
				return _cacheSetHistoryRepo;
			}
		}

		public IUserAuthInfoRepo AuthLocalInfo
		{
			get
			{
				CheckInit();
				return _userAuthInfoRepo;
			}
		}

		public StatistikCommonRepo(ILogger<StatistikCommonRepo> logger, IOnlineMkProxyCommonConfig onlineMkProxyCommon)
		{
			_logger = logger;
			_onlineMkProxyCommon = onlineMkProxyCommon;
		}

		public Task InitDb(string machineId)
		{
			_machineId = machineId;
			return ReInitDbToNewDate();
		}

		/// <summary>
		/// Reopening blocks on the async ReInitDbToNewDate, so the getter returns only once the new
		/// file's repositories are in place. The deleted-file branch reopens under the name derived
		/// from _lastOperateDate, which that branch leaves unchanged.
		/// </summary>
		private void CheckInit()
		{
			if (!_isDbInit)
				throw new DataBaseIsNotInitException();
			if (!string.IsNullOrEmpty(_pathToFile) && !File.Exists(_pathToFile))
			{
				_logger.LogError("Файл базы данных был удален! Создадим его заново!");
				_statistikDbContext?.Dispose();
				ReInitDbToNewDate().GetAwaiter().GetResult();
			}
			else if (DateTime.Now.Date != _lastOperateDate.Date)
			{
				// Updated before reopening, so the new file name carries today's date and the next
				// call no longer sees a day change.
				_lastOperateDate = DateTime.Now;
				_statistikDbContext?.Dispose();
				ReInitDbToNewDate().GetAwaiter().GetResult();
			}
		}

		private Task ReInitDbToNewDate()
		{
			if (_onlineMkProxyCommon.CommonStatConfig == null)
				throw new ArgumentException("Не заполнены настройки работы со статистикой!");

			_logger.LogTrace("Версия статистики [" + CurrentStatVersion + "]");

			// The configured format receives the date as a two-digit year, month and day separated
			// by dots, and the resulting name is joined to the configured directory.
			var dbName = string.Format(_onlineMkProxyCommon.CommonStatConfig.FormatNameOfDb,
				_lastOperateDate.ToString("yy.MM.dd"));

			_pathToFile = Path.Combine(_onlineMkProxyCommon.CommonStatConfig.PathToDb, dbName);

			_statistikDbContext =
				DbInitializerSupport.EnsureSqLiteCreated<StatistikDbContext, AuthOperationHistory, StatistikCommonRepo>(
					_logger,
					_onlineMkProxyCommon.CommonStatConfig.PathToDb, dbName);
			_isDbInit = true;

			// The old repositories are replaced all at once, and each new one shares the single
			// context just obtained.
			_apiCollsHistoryRepo = new ApiCollsHistoryRepo(_statistikDbContext);
			_authOperationHistoryRepo = new AuthOperationHistoryRepo(_statistikDbContext);
			_commonStatInfoRepo = new CommonStatInfoRepo(_statistikDbContext);
			_exceptionsStatInfoRepo = new ExceptionsStatInfoRepo(_statistikDbContext);
			_fcOperationHistoryRepo = new FcOperationHistoryRepo(_statistikDbContext);
			_cacheSetHistoryRepo = new CacheSetHistoryRepo(_statistikDbContext);
			_userAuthInfoRepo = new UserAuthInfoRepo(_statistikDbContext);

			return CollectCommonStatInfo();
		}

		private Task CollectCommonStatInfo()
		{
			return _commonStatInfoRepo.InitCommonStatInfo(_machineId, CurrentStatVersion,
				_onlineMkProxyCommon.InitiatorInfo?.IntiatorName,
				_onlineMkProxyCommon.InitiatorInfo?.InitiatorVerion);
		}
	}
}
