/*
 * Builds the DirectionInfo for an Rpn route, taking the box's org info, RpnEmail and
 * Representative, plus an RpnDirection keyed by an id read from either a report dictionary or a
 * transport package. GetDirection looks that id up among the box's Rpn directions to get the
 * certificate thumbprint. A missing direction is logged and yields an empty thumbprint, which
 * RpnSignCertificateRequest later rejects.
 */
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using System;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Rpn
{
	internal class RpnDirectionInfoGenerator :
		DirectionInfoGeneratorBase,
		IDirectionInfoGenerator
	{
		private readonly IDirectionsRpnRepo _rpnDirections;
		private readonly ILogger<RpnDirectionInfoGenerator> _logger;

		public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;

		public RpnDirectionInfoGenerator(
			IBoxesRepo boxesRepo,
			IDirectionsRpnRepo rpnDirections,
			ILogger<RpnDirectionInfoGenerator> logger) : base(boxesRepo)
		{
			_rpnDirections = rpnDirections;
			_logger = logger;
		}

		public async Task<DirectionInfo> GenerateDirectionAsync(string boxName, Dictionary mainDocDictionary)
		{
			var directionInfo = await PrepareDirectionInfo(boxName);
			// The id is Inn followed by Kpp; C# concatenation treats a null part as empty, so 'A'
			// and null give 'A', and only two empty values fail the check below.
			var idFromDoc = mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.Inn) +
				mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.Kpp);
			if (string.IsNullOrEmpty(idFromDoc))
			{
				throw new Exception("В файле отчетности отсутствует ИНН и/или КПП!");
			}

			directionInfo.ConcreteDirection = await GetDirection(boxName, idFromDoc);
			return directionInfo;
		}

		public async Task<DirectionInfo> GenerateDirectionAsync(string boxName, IPackage package)
		{
			var directionInfo = await PrepareDirectionInfo(boxName);
			//Здесь идентификатор Росприроднадзора находится последним в точках: %соц.ролей из TGSABONENT/String
			var idFromPackage = GetAbonentSubject(package).Id.Split('.').Last();
			
			// The id is the last dot-separated segment of the abonent id, so 'x.y.42' gives '42'
			// and a trailing dot gives an empty id.
			if (string.IsNullOrEmpty(idFromPackage))
			{
				throw new Exception("Не удалось получить идентификатор направления обмена РПН из транспортного контейнера!");
			}
			
			directionInfo.ConcreteDirection = await GetDirection(boxName, idFromPackage);
			return directionInfo;
		}

		public void ValidateDirection(DirectionInfo directionInfo)
		{
			if (directionInfo.ConcreteDirection is not RpnDirection rpnDirection)
			{
				throw new Exception("В сервис RpnDirectionInfoGenerator передан неверный тип НО!");
			}

			// Only RpnDirection routes pass; any other type throws before the direction's own
			// validation.
			rpnDirection.ValidateDirection();
		}

		private async Task<DirectionInfo> PrepareDirectionInfo(string boxName)
		{
			var box = await GetBoxByName(boxName);
			return new DirectionInfo
			{
				OrgInfo = GetOrgInfo(box),
				MonitorEmail = box.RpnEmail,
				Representative = box.Representative
			};
		}

		private async Task<RpnDirection> GetDirection(string boxName, string id)
		{
			//Ищем подходящее направление обмена среди направлений, принадежащих выбранному ящику
			var direction = await _rpnDirections.GetFirstWhereAsync(q => q.BoxName == boxName && q.AbonentId == id);
			var certificateThumb = string.Empty;
			// The first direction matching both box name and AbonentId supplies the thumbprint;
			// with no match the thumbprint stays empty and no exception is thrown.
			if (direction is not null)
			{
				certificateThumb = direction.AbonentCertificateThumb;
			}
			else
			{
				_logger.LogWarning($"Ошибка при поиске сертификата в БД по ящику {boxName}" +
								   $" и идентификатору {id}");
			}

			return new RpnDirection
			{
				CertificateThumb = certificateThumb,
				Id = id
			};
		}
	}
}
