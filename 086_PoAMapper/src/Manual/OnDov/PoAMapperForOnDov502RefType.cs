/*
 * Maps the OnDovRefType form of the 5.02 document to and from IPoADocInfo, passing the object
 * straight to the shared base conversion and reporting FormatVersion.Схема_НО_502.
 */
using System;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Interface.Models;
using PoA.Mapper.Models.Impl;
using PoA.Mapper.Models.Formats.OnDov;
using Microsoft.Extensions.Logging;

namespace PoA.Mapper.Manual.OnDov
{
	public class PoAMapperForOnDov502RefType : OnDov502BaseClass
	{
		/// <summary>
		/// The logger is created under the base class category to match the base constructor's
		/// parameter type.
		/// </summary>
		public PoAMapperForOnDov502RefType(ILoggerFactory loggerFactory) : base(loggerFactory.CreateLogger<OnDov502BaseClass>())
		{
		}

		public override FormatVersion FormatType => FormatVersion.Схема_НО_502;

		public override IPoADocInfo Map(FormatVersion formatVersion, object objectToMap)
		{
			// Null or any other type throws NotSupportedException; an OnDovRefType goes to the
			// base Map, which may return null.
			if (objectToMap is not OnDovRefType onDovRefType)
				throw new NotSupportedException($"Ожидалось что тип объекта будет [{typeof(OnDovRefType)}]");

			return Map(onDovRefType);
		}

		public override object MapFrom(FormatVersion formatVersion, IPoADocInfo objectToMap)
		{
			// Returns a plain OnDovDocument with no wrapper, or null for null input.
			return GenerateOnDovDocument(objectToMap);
		}


	}
}
