/*
 * Shared conversion between the OnDovDocument body of the 5.02 format and the IPoADocInfo model.
 * Map checks the required sections with CheckForNormal and then builds a PoADocInfo using
 * inherited date and party helpers. GenerateOnDovDocument does the reverse. Derived mappers supply
 * FormatType and the public Map and MapFrom, and they unwrap their own input before calling these
 * protected methods.
 */
using PoA.Interface.Models;
using PoA.Mapper.Models.Impl;
using System.Linq;
using Microsoft.Extensions.Logging;
using Helper.Static.Common;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Mapper.Models.Const;
using PoA.Mapper.Models.Formats.OnDov;
using PoA.Mapper.Models.Formats.OnDov.Types;

namespace PoA.Mapper.Manual.OnDov
{
	public abstract class OnDov502BaseClass : OldFormatProvider, IPoAMapperByType
	{
		private readonly ILogger<OnDov502BaseClass> _logger;
		public abstract FormatVersion FormatType { get; }
		public abstract IPoADocInfo Map(FormatVersion formatVersion, object objectToMap);
		public abstract object MapFrom(FormatVersion formatVersion, IPoADocInfo objectToMap);

		protected OnDov502BaseClass(ILogger<OnDov502BaseClass> logger)
		{
			_logger = logger;
		}
		/// <summary>
		/// Returns null after logging when a required section is missing, so derived Map methods
		/// must pass null through. CodeIFns, FileName and ProgramVersion are not set here;
		/// PoAMapperOnDov502 adds the last two from its root.
		/// </summary>
		protected IPoADocInfo Map(OnDovDocument onDovelDocument)
		{
			if (!CheckForNormal(onDovelDocument))
			{
				_logger.LogInformation($"Будет пропущена доверенность {onDovelDocument.TypeToString()}");
				return null;
			}


			return new PoADocInfo()
			{
				Number = LoadNumber(onDovelDocument),
				ExpireDate = ConvertToDateTime(onDovelDocument.PoACommonInfo.DateOfEnd),
				BeginDate = ConvertToDateTime(onDovelDocument.PoACommonInfo.DateOfStart),
				TrustDegree = new DegreeOfTrust
				{
					CodesOfDegree = onDovelDocument.SvYpPrest.TrustedSpecificEmpowered?.ToList()
				},
				From = LoadFromCompanyDescription(onDovelDocument.PredstInfo),
				To = LoadToCompanyDescription(onDovelDocument.SvYpPrest)

			};

		}
		/// <summary>
		/// Returns null for null input; otherwise the parties are built by the inherited LoadTo and
		/// LoadFrom helpers.
		/// </summary>
		protected OnDovDocument GenerateOnDovDocument(IPoADocInfo poADocInfo)
		{
			if (poADocInfo == null)
				return null;

			var toDescription = LoadTo(poADocInfo.To);

			// Codes are copied only when present; otherwise TrustedSpecificEmpowered keeps
			// whatever LoadTo set.
			if (poADocInfo.TrustDegree?.CodesOfDegree != null)
			{
				toDescription.TrustedSpecificEmpowered = poADocInfo.TrustDegree?.CodesOfDegree.ToArray();
			}

			return new OnDovDocument
			{
				Knd = RefOldTableIdentityIdConst.OnDov502RefTypeIdentityId,
				NoCode = poADocInfo.CodeIFns,
				PoACommonInfo = new CommonPoAInfo()
				{
					DateOfEnd = ConvertFromDateTime(poADocInfo.ExpireDate),
					DateOfStart = ConvertFromDateTime(poADocInfo.BeginDate),
					PoANumber = poADocInfo.Number,
				},
				DoverInfo = new DoverDocInfo()
				{
					AgencyFlag = 1
				},
				PredstInfo = LoadFrom(poADocInfo.From),
				SvYpPrest = toDescription
			};
		}
		private string LoadNumber(OnDovDocument existObject)
		{
			return existObject?.PoACommonInfo?.PoANumber;
		}

		/// <summary>
		/// A document counts as usable only when the common info, both parties and their nested
		/// person parts are present; the number and dates are not checked here.
		/// </summary>
		private bool CheckForNormal(OnDovDocument existObject)
		{
			if (existObject == null)
				return false;

			if (existObject.PoACommonInfo == null)
				return false;

			if (existObject.PredstInfo == null)
				return false;

			if (existObject.SvYpPrest == null)
				return false;

			if (existObject.PredstInfo.PredstInfo == null)
				return false;

			if (existObject.SvYpPrest.InformationAboutRepresentativePerson == null)
				return false;

			return true;
		}
	}
}
