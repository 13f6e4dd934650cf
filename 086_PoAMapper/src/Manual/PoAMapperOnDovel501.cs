/*
 * Converts between OnDovelRoot documents with Russian-named elements and the shared IPoADocInfo
 * model. Map checks that the required sections are present. It then reads the grantor through
 * LoadFromCompanyDescription, which also takes the signer's name, and the representative through
 * LoadToCompanyDescription. MapFrom goes the other way: GenerateFromInfo picks the grantor variant
 * by INN prefix and org type, and GenerateToInfo always writes a natural-person representative and
 * adds organization data for companies. The grantor's responsible person is written as the signer.
 * Date, FIO and identity-document conversion use inherited helpers.
 */
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Interface.Models;
using PoA.Mapper.Models.Formats.OnDov.Types;
using PoA.Mapper.Models.Formats.OnDovel;
using PoA.Mapper.Models.Impl;
using System;
using System.Linq;
using Common.Interfaces.Enums;
using Helper.Static.Common;
using Microsoft.Extensions.Logging;
using ФайлДокумент = PoA.Mapper.Models.Formats.OnDovel.ФайлДокумент;
using ФайлДокументСвДов = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвДов;
using ФайлДокументСвДоверит = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвДоверит;
using ФайлДокументСвДоверитИО = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвДоверитИО;
using ФайлДокументСвДоверитНПЮЛ = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвДоверитНПЮЛ;
using ФайлДокументСвДоверитНПФЛ = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвДоверитНПФЛ;
using ФайлДокументСвДоверитНПЮЛЛицоБезДов = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвДоверитНПЮЛЛицоБезДов;
using ФайлДокументСвДоверитНПЮЛЛицоБезДовСвФЛ = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвДоверитНПЮЛЛицоБезДовСвФЛ;
using ФайлДокументСвДоверитИОСвРукОП = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвДоверитИОСвРукОП;
using ФайлДокументСвУпПред = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвУпПред;
using ФайлДокументСвУпПредСвПред = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвУпПредСвПред;
using ФайлДокументСвУпПредСвПредСведФизЛ = PoA.Mapper.Models.Formats.OnDovel.ФайлДокументСвУпПредСвПредСведФизЛ;

namespace PoA.Mapper.Manual
{
	public class PoAMapperOnDovel501 : PoAMapperBase, IPoAMapperByType

	{
		private readonly ILogger<PoAMapperOnDovel501> _logger;
		public FormatVersion FormatType => FormatVersion.Электронный_НотЗаверение;

		public PoAMapperOnDovel501(ILogger<PoAMapperOnDovel501> logger)
		{
			_logger = logger;
		}

		/// <summary>
		/// Rejects null or any other type with NotSupportedException. A document failing
		/// CheckForNormal is logged and yields null instead of throwing, so callers must handle a
		/// null result.
		/// </summary>
		public IPoADocInfo Map(FormatVersion formatVersion, object objectToMap)
		{
			var onDovelRoot = objectToMap as OnDovelRoot;

			if (onDovelRoot == null)
				throw new NotSupportedException($"Ожидалось что тип объекта будет [{typeof(OnDovelRoot)}]");

			if (!CheckForNormal(onDovelRoot))
			{
				_logger.LogInformation($"Будет пропущена доверенность {onDovelRoot.TypeToString()}");
				return null;
			}

			// ExpireDate comes from the choice element Item, which MapFrom fills as ДатаОкон. The
			// dates use null-conditional access because СвДов is not among the checked sections.
			// IsElectron is always true for this format.
			var poaDocInfo = new PoADocInfo()
			{
				Number = LoadNumber(onDovelRoot),
				ExpireDate = ConvertToDateTime(onDovelRoot.Документ.СвДов?.Item),
				BeginDate = ConvertToDateTime(onDovelRoot.Документ.СвДов?.ДатаНач),
				TrustDegree = new DegreeOfTrust
				{
					CodesOfDegree = onDovelRoot.Документ?.СвУпПред?.ПрОблПолн?.ToList()
				},
				From = LoadFromCompanyDescription(onDovelRoot.Документ?.СвДоверит, onDovelRoot.Документ?.Подписант),
				To = LoadToCompanyDescription(onDovelRoot.Документ?.СвУпПред?.СвПред),
				CodeIFns = onDovelRoot.Документ.КодНО,
				FileName = onDovelRoot.ИдФайл,
				IsElectron = true,
				ProgramVersion = onDovelRoot.ВерсПрог
			};

			return poaDocInfo;
		}
		/// <summary>
		/// objectToMap must not be null, since TrustDegree is read from it directly. Missing trust
		/// codes become an empty array rather than null, so ПрОблПолн is always set.
		/// </summary>
		public object MapFrom(FormatVersion formatVersion, IPoADocInfo objectToMap)
		{
			var toDescription = objectToMap.TrustDegree?.CodesOfDegree != null ? objectToMap.TrustDegree?.CodesOfDegree.ToArray() : Array.Empty<string>();

			return new OnDovelRoot
			{
				ИдФайл = objectToMap.FileName,
				ВерсФорм = ФайлВерсФорм.Item501,
				Документ = new ФайлДокумент()
				{
					КНД = ФайлДокументКНД.Item1110310,
					КодНО = objectToMap.CodeIFns,
					СвДов = new ФайлДокументСвДов()
					{
						Item = ConvertFromDateTime(objectToMap.ExpireDate),
						ItemElementName = ItemChoiceType.ДатаОкон,
						ДатаНач = ConvertFromDateTime(objectToMap.BeginDate),
						НомДовер = objectToMap.Number
					},
					СвДоверит = GenerateFromInfo(objectToMap.From),
					СвУпПред = GenerateToInfo(objectToMap.To, toDescription),
					Подписант = new PoA.Mapper.Models.Formats.OnDov.Types.FioType()
					{
						Name = objectToMap.From?.ResponsiblePerson?.Name,
						Patronymic = objectToMap.From?.ResponsiblePerson?.Patronymic,
						LastName = objectToMap.From?.ResponsiblePerson?.LastName
					}
				}
			};
		}

		#region Private

		/// <summary>
		/// Starts as a Person and becomes a Company only when СвОрг is present.
		/// authorizedCompanyInfo must be non-null, because it is dereferenced directly.
		/// </summary>
		private ITrustedPartDescription LoadToCompanyDescription(ФайлДокументСвУпПредСвПред authorizedCompanyInfo)
		{
			var toDescription = new TrustedPartDescription()
			{
				OrgType = OrgType.Person
			};

			if (authorizedCompanyInfo.СвОрг != null)
			{
				toDescription.OrgInn = authorizedCompanyInfo.СвОрг.ИННЮЛ;
				toDescription.OrgKpp = authorizedCompanyInfo.СвОрг.КПП;
				toDescription.OrgName = authorizedCompanyInfo.СвОрг.НаимОрг;

				toDescription.OrgType = OrgType.Company;
			}

			// СведФизЛ fills the responsible person; without it ResponsiblePerson stays null.
			if (authorizedCompanyInfo.СведФизЛ != null)
			{
				toDescription.ResponsiblePerson = new TrustedResponsiblePerson()
				{
					Inn = authorizedCompanyInfo.СведФизЛ.ИННФЛ,
					LastName = authorizedCompanyInfo.СведФизЛ.ФИО?.LastName,
					Name = authorizedCompanyInfo.СведФизЛ.ФИО?.Name,
					Patronymic = authorizedCompanyInfo.СведФизЛ.ФИО?.Patronymic,
					CitizenShip = authorizedCompanyInfo.СведФизЛ.Гражданство,
					BirthDate = ConvertToDateTime(authorizedCompanyInfo.СведФизЛ.ДатаРожд),
					OgrnIp = authorizedCompanyInfo.СведФизЛ.ОГРНИП,
					IdentityDoc = ConvertIdentityDoc(authorizedCompanyInfo.СведФизЛ?.УдЛичн)
				};
			}

			// For a private person the org-level fields are copied from the person. For example,
			// with no СвОрг and ИННФЛ 123, OrgInn becomes 123, OrgName becomes the joined FIO and
			// Ogrn is taken from ОГРНИП.
			if (toDescription.OrgType == OrgType.Person)
			{
				toDescription.OrgInn = toDescription.ResponsiblePerson?.Inn;
				toDescription.OrgName = ConvertFioToString(toDescription.ResponsiblePerson);
				toDescription.Ogrn = toDescription.ResponsiblePerson?.OgrnIp;
			}

			return toDescription;
		}

		/// <summary>
		/// Chooses the description by the runtime type of the Item choice. A null Item or any other
		/// type falls to the default and throws NotSupportedException. Map's checks guarantee
		/// representativePersonInfo itself is non-null.
		/// </summary>
		private ITrustedPartDescription LoadFromCompanyDescription(ФайлДокументСвДоверит representativePersonInfo, PoA.Mapper.Models.Formats.OnDov.Types.FioType fio)
		{
			TrustedPartDescription fromCompanyDescription;

			switch (representativePersonInfo.Item)
			{
				case ФайлДокументСвДоверитИО companyInfo:
					fromCompanyDescription = new TrustedPartDescription()
					{
						OrgInn = companyInfo.ИННЮЛ,
						OrgKpp = companyInfo.КПП,
						OrgType = OrgType.Company,
						OrgName = companyInfo.НаимИО,
						ResponsiblePerson = new TrustedResponsiblePerson()
						{
							LastName = fio?.LastName,
							Name = fio?.Name,
							Patronymic = fio?.Patronymic,
							Inn = companyInfo.СвРукОП?.ИННФЛ,
							BirthDate = ConvertToDateTime(companyInfo.СвРукОП?.ДатаРожд),
							CitizenShip = companyInfo.СвРукОП?.Гражданство,
							OgrnIp = companyInfo.СвРукОП?.ИННФЛ
						}
					};
					break;
				case ФайлДокументСвДоверитНПЮЛ legalCompanyInfo:
					fromCompanyDescription = new TrustedPartDescription()
					{
						OrgInn = legalCompanyInfo.ИННЮЛ,
						OrgKpp = legalCompanyInfo.КПП,
						OrgName = legalCompanyInfo.НаимОрг,
						Ogrn = legalCompanyInfo.ОГРН,
						OrgType = OrgType.Company,
						Address = legalCompanyInfo.АдрРФ?.Item,
						PostName = legalCompanyInfo.ЛицоБезДов?.СвФЛ?.Должность,
						ResponsiblePerson = new TrustedResponsiblePerson()
						{
							LastName = fio?.LastName,
							Name = fio?.Name,
							Patronymic = fio?.Patronymic,
							CitizenShip = legalCompanyInfo.ЛицоБезДов?.СвФЛ?.Гражданство,
							BirthDate = ConvertToDateTime(legalCompanyInfo.ЛицоБезДов?.СвФЛ?.ДатаРожд),
							Inn = legalCompanyInfo.ЛицоБезДов?.СвФЛ?.ИННФЛ
						}
					};
					break;
				// For a private person, OrgName is the signer's joined FIO and OrgInn repeats the
				// person's ИННФЛ.
				case ФайлДокументСвДоверитНПФЛ personInfo:
					fromCompanyDescription = new TrustedPartDescription()
					{
						OrgType = OrgType.Person,
						OrgInn = personInfo.ИННФЛ,
						OrgName = ConvertFioToString(fio),
						ResponsiblePerson = new TrustedResponsiblePerson()
						{
							LastName = fio?.LastName,
							Name = fio?.Name,
							Patronymic = fio?.Patronymic,
							IdentityDoc = ConvertIdentityDoc(personInfo.УдЛичн),
							Inn = personInfo.ИННФЛ,
							CitizenShip = personInfo.Гражданство,
							BirthDate = ConvertToDateTime(personInfo.ДатаРожд),
							OgrnIp = personInfo.ОГРНИП
						}
					};
					break;
				default:
					throw new NotSupportedException("Неожиданный тип СвДоверит");
			}

			return fromCompanyDescription;

		}

		/// <summary>
		/// Reads the number without null checks, so Документ and СвДов must both be present.
		/// </summary>
		private string LoadNumber(OnDovelRoot existObject)
		{
			return existObject.Документ.СвДов.НомДовер;
		}

		/// <summary>
		/// Covers only the sections Map dereferences directly. КодНО must also be present, while
		/// the dates and the number are not checked.
		/// </summary>
		private bool CheckForNormal(OnDovelRoot existObject)
		{
			if (existObject == null)
				return false;

			if (existObject.Документ == null)
				return false;

			if (existObject.Документ.КодНО == null)
				return false;

			if (existObject.Документ.Подписант == null)
				return false;

			if (existObject.Документ.СвДоверит == null)
				return false;

			if (existObject.Документ.СвУпПред == null)
				return false;

			return true;
		}

		#endregion

		#region ToMaps

		/// <summary>
		/// Returns null for a null description. The INN prefix test runs before OrgType, so an INN
		/// starting with 9909 is always written as the ИО variant, which Map reads back as a
		/// Company.
		/// </summary>
		private ФайлДокументСвДоверит GenerateFromInfo(ITrustedPartDescription fromDescription)
		{
			if (fromDescription == null)
				return null;

			var fromInfo = new ФайлДокументСвДоверит();

			// OrgInn must not be null, since StartsWith is called on it directly.
			if (fromDescription.OrgInn.StartsWith("9909"))
			{
				fromInfo.Item = new ФайлДокументСвДоверитИО()
				{
					ИННЮЛ = fromDescription.OrgInn,
					АдрСтрРег = !string.IsNullOrEmpty(fromDescription.Address)
						? new АдрДовТип
						{
							Item = fromDescription.Address,
							ItemElementName = ItemChoiceType1.АдрРус
						}
						: null,
					КПП = fromDescription.OrgKpp,
					НаимИО = fromDescription.OrgName,
					СвРукОП = new ФайлДокументСвДоверитИОСвРукОП()
					{
						Гражданство = fromDescription.ResponsiblePerson?.CitizenShip,
						ДатаРожд = ConvertFromDateTime(fromDescription.ResponsiblePerson?.BirthDate),
						ИННФЛ = fromDescription.ResponsiblePerson?.Inn
					}
				};

				return fromInfo;
			}

			// Companies become НПЮЛ. ResponsiblePerson must be set, since its fields are read
			// without null checks.
			if (fromDescription.OrgType == OrgType.Company)
			{
				fromInfo.Item = new ФайлДокументСвДоверитНПЮЛ()
				{
					ИННЮЛ = fromDescription.OrgInn,
					КПП = fromDescription.OrgKpp,
					НаимОрг = fromDescription.OrgName,
					ОГРН = fromDescription.Ogrn,
					АдрРФ = !string.IsNullOrEmpty(fromDescription.Address)
						? new АдрДовТип
						{
							ItemElementName = ItemChoiceType1.АдрРус,
							Item = fromDescription.Address
						}
						: null,
					ЛицоБезДов = new ФайлДокументСвДоверитНПЮЛЛицоБезДов()
					{
						СвФЛ = new ФайлДокументСвДоверитНПЮЛЛицоБезДовСвФЛ()
						{
							ИННФЛ = fromDescription.ResponsiblePerson.Inn,
							Гражданство = fromDescription.ResponsiblePerson.CitizenShip,
							ДатаРожд = ConvertFromDateTime(fromDescription.ResponsiblePerson.BirthDate),
							Должность = fromDescription.PostName
						}
					},
				};
			}
			else
			{
				fromInfo.Item = new ФайлДокументСвДоверитНПФЛ()
				{
					УдЛичн = ConvertIdentityDoc(fromDescription.ResponsiblePerson.IdentityDoc),
					ИННФЛ = fromDescription.ResponsiblePerson.Inn,
					ДатаРожд = ConvertFromDateTime(fromDescription.ResponsiblePerson.BirthDate),
					Гражданство = fromDescription.ResponsiblePerson.CitizenShip,
					ОГРНИП = fromDescription.ResponsiblePerson.OgrnIp,
				};
			}

			return fromInfo;

		}

		/// <summary>
		/// The representative is always written as a natural person from ResponsiblePerson. Both
		/// toDescription and ResponsiblePerson must be non-null, because BirthDate and IdentityDoc
		/// are read directly. СНИЛС is written here although LoadToCompanyDescription does not read
		/// it back.
		/// </summary>
		private ФайлДокументСвУпПред GenerateToInfo(ITrustedPartDescription toDescription, string[] trustParams)
		{
			var toInfo = new ФайлДокументСвУпПред()
			{
				ПрОблПолн = trustParams,
				СвПред = new ФайлДокументСвУпПредСвПред()
				{
					СведФизЛ = new ФайлДокументСвУпПредСвПредСведФизЛ()
					{
						ФИО = ConvertToFioType(toDescription.ResponsiblePerson),
						ДатаРожд = ConvertFromDateTime(toDescription.ResponsiblePerson.BirthDate),
						УдЛичн = ConvertIdentityDoc(toDescription.ResponsiblePerson.IdentityDoc),
						ИННФЛ = toDescription.ResponsiblePerson?.Inn,
						ОГРНИП = toDescription.ResponsiblePerson?.OgrnIp,
						Гражданство = toDescription.ResponsiblePerson?.CitizenShip,
						СНИЛС = toDescription.ResponsiblePerson?.Snils
					}
				}
			};

			// СвОрг is added only for companies, and its presence is what LoadToCompanyDescription
			// uses to restore OrgType.Company.
			if (toDescription.OrgType == OrgType.Company)
			{
				toInfo.СвПред.СвОрг = new СвОргТип()
				{
					ИННЮЛ = toDescription.OrgInn,
					КПП = toDescription.OrgKpp,
					ОГРН = toDescription.Ogrn,
					НаимОрг = toDescription.OrgName
				};

			}

			return toInfo;
		}

		#endregion

	}
}
