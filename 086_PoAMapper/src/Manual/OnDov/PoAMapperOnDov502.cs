/*
 * Maps the OnDov502Root wrapper to and from IPoADocInfo. It unwraps MainOnDovelDocumentPart for
 * the shared base conversion and carries the file name and program version at root level.
 */
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Interface.Models;
using PoA.Mapper.Models.Formats.OnDov;
using System;
using Microsoft.Extensions.Logging;

namespace PoA.Mapper.Manual.OnDov;

public class PoAMapperOnDov502 : OnDov502BaseClass
{
	public PoAMapperOnDov502(ILogger<OnDov502BaseClass> logger) : base(logger)
	{
	}

	public override FormatVersion FormatType => FormatVersion.Схема_Doverster_502;

	public override IPoADocInfo Map(FormatVersion formatVersion, object objectToMap)
	{
		if (objectToMap is not OnDov502Root onDovelRoot)
			throw new NotSupportedException($"Ожидалось что тип объекта будет [{typeof(OnDov502Root)}]");

		// A skipped document returns null before any root fields are copied.
		var map = Map(onDovelRoot.MainOnDovelDocumentPart);
		if (map == null)
			return null;

		map.FileName = onDovelRoot.NameOfFile;
		map.ProgramVersion = onDovelRoot.ProgramVersion;

		return map;
	}

	public override object MapFrom(FormatVersion formatVersion, IPoADocInfo objectToMap)
	{
		// Null input yields an empty root rather than null, unlike the base GenerateOnDovDocument.
		if (objectToMap == null)
			return new OnDov502Root();

		return new OnDov502Root()
		{
			NameOfFile = objectToMap.FileName,
			FormVersion = "5.02",
			MainOnDovelDocumentPart = GenerateOnDovDocument(objectToMap),
			ProgramVersion = objectToMap.ProgramVersion
		};
	}


}
