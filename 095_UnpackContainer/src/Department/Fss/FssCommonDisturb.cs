/*
 * Entry point for FSS containers. It opens the stored container, unzips it, reads
 * packageDescription.xml from the unzip folder as windows-1251 text, and chooses the flow from
 * DocFlowTypeCode. That one code selects both the flow unpacker and its format detector from two
 * factories filled in the constructor, and the unpacker fills transInfo.PackageDesc. Afterwards,
 * the extracted key values of each document are merged into one package-level dictionary. The
 * unzip descriptor stays undisposed until the unpacker and the merge finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Common.Interfaces.Interfaces.Factory;
using CommonModule.Interfaces.CalcInfo;
using CommonModule.Interfaces.MsgInterfaces;
using Common.Interfaces.Impl.Factories;
using CommonModule.Reglament.Department.Fss;
using Common.Interfaces.Enums;
using FileProvider.Interfaces;
using FssXmlDecl;
using Helper.Module.Interfaces;
using Helper.Module.Interfaces.Support;
using Helper.Static.Serialization;
using Logger.Interfaces;
using UnpackContainer.Interfaces.Base;
using UnpackContainer.Interfaces.Specials;


namespace UnpackContainer.Department.Fss;

/// <summary>
/// Распаковщик данных
/// </summary>
public class FssCommonDisturb : IDepartmentUnpacker
{
    #region Factory interface

    /// <summary>
    /// Every flow code needs an entry in this factory and in _formatDetectorFactory below, since
    /// UnpackContainer reads both with the same key.
    /// </summary>
    private readonly IBaseFactoryForEnum<FssDocFlowType, ITypeOfEdoUnpacker<FssDocFlowType>>
        _edoUnpackerFactory; // Фабрика для распаковщиков для формата ФСС
    private readonly IBaseFactoryForEnum<FssDocFlowType, IFormatDetector<FssDocFlowType>>
        _formatDetectorFactory; // Фабрика для детектора распаковщиков
    private readonly ILogger<FssCommonDisturb> _logger;
    private readonly IFileProvider _fileProvider;
    
    private readonly IZipModuleOperator _zipModuleOperator;

    #endregion
    
    /// <summary>
    /// Имя файла xml с описанием пакета
    /// </summary>
    private const string NameOfPackageDescFile = "packageDescription.xml";
    
    public FssCommonDisturb(IEnumerable<ITypeOfEdoUnpacker<FssDocFlowType>> fssEdoUnpackers,
        IEnumerable<IFormatDetector<FssDocFlowType>> formatDetectors,
        ILogger<FssCommonDisturb> logger,
        IFileProvider fileProvider,
        IZipModuleOperator zipModuleOperator)
    {
        _logger = logger;
        _fileProvider = fileProvider;
        _zipModuleOperator = zipModuleOperator;
        
        _edoUnpackerFactory =
            new BaseFactoryForEnum<FssDocFlowType, ITypeOfEdoUnpacker<FssDocFlowType>>();
        _formatDetectorFactory =
            new BaseFactoryForEnum<FssDocFlowType, IFormatDetector<FssDocFlowType>>();
        InitEdoTypeFactory(fssEdoUnpackers);
        InitEdoDetectorFactory(formatDetectors);
    }

    public DepartmentType DepartmentType => DepartmentType.Fss;

    /// <summary>
    /// Определение типов распоковщиков
    /// </summary>
    /// <param name="formatDetectors"></param>
    private void InitEdoDetectorFactory(IEnumerable<IFormatDetector<FssDocFlowType>> formatDetectors)
    {
        foreach (var detector in formatDetectors)
        {
            // Detectors are keyed by TypeOfEdo.
            _formatDetectorFactory.AddInstance(detector.TypeOfEdo, detector);
        }
    }
    
    /// <summary>
    /// Определение распоковщиков
    /// </summary>
    /// <param name="fssEdoUnpackers"></param>
    private void InitEdoTypeFactory(IEnumerable<ITypeOfEdoUnpacker<FssDocFlowType>> fssEdoUnpackers)
    {
        foreach (var unpacker in fssEdoUnpackers)
        {
            // Unpackers are keyed by TypeOfUnpacker. For a flow to work, this value must equal the
            // TypeOfEdo of its detector.
            _edoUnpackerFactory.AddInstance(unpacker.TypeOfUnpacker, unpacker);
        }
    }
    
    /// <summary>
    /// Главный метод по распаковке документа
    /// Есть разные шаги обработки документа 
    /// Например для подтверждающего сообщения от врача
    /// Мы сохраняем xml файл, добавляем внутрение id для файлов и обозначаем формат подписи
    /// </summary>
    public void UnpackContainer(ITransInfo transInfo)
    {
        try
        {
            IUnzipDesc desc;
            using (var sourceStream = _fileProvider.GetDocStream(transInfo.InputContainerInfo.ContainerSavedInfo))
            {
                // The stream is rewound only when it is seekable; a non-seekable stream is handed
                // to the unzipper from its current position.
                if(sourceStream.CanSeek)
                    sourceStream.Seek(0,SeekOrigin.Begin);
                // The source stream is closed right after unzipping. From here on, only the folder
                // described by desc is used.
                desc = _zipModuleOperator.UnpackZip(sourceStream);
            }
            // Disposal of desc is deferred to the end of this block, so the unpacker and the key
            // merge run while it is still live, and it is disposed even if they throw.
            using (desc)
            {
                var pathToPackageDescFile = Path.Combine(desc.PathToFolderWithData, NameOfPackageDescFile);
                _logger.LogInfo($"Путь до xml файла [{pathToPackageDescFile}]");
            
                // The description file must sit at the root of the unzip folder under exactly this
                // name. Otherwise the container is rejected before any flow is chosen.
                if (!File.Exists(pathToPackageDescFile))
                {
                    throw new FileNotFoundException(
                        $"Файл описания пакета не найден в распакованной дирректории. Путь до файла [{pathToPackageDescFile}]");
                }
            
                // The whole file is read as text in windows-1251 and then deserialized into
                // FssXmlPackageDescription.
                var packageDescr = XmlSerializationHelper.XmlDeserialize<FssXmlPackageDescription>(
                    File.ReadAllText(pathToPackageDescFile, System.Text.Encoding.GetEncoding("windows-1251")));
            
                // A null result is turned into an exception that names the container.
                if (packageDescr == null)
                    throw new Exception($"Не удалось переобразовать объект так как он пустой [{transInfo.InputContainerInfo.NameOfContainer}]");
            
                // The code is converted with Convert.ToInt32; a value that cannot be converted
                // throws. Any resulting integer is cast to FssDocFlowType, even one with no
                // matching enum member, and then looked up in both factories.
                var typeOfFormat = (FssDocFlowType)Convert.ToInt32(packageDescr.DocFlowTypeCode);
            
                _edoUnpackerFactory.GetInstance(typeOfFormat).UnpackContainer(
                    transInfo,
                    desc.PathToFolderWithData,
                    _formatDetectorFactory.GetInstance(typeOfFormat),
                    packageDescr);
            
                // Runs only after the flow unpacker has filled PackageDesc and its documents.
                CopyDataFromDocObj(transInfo);
            }
        }
        catch (Exception ex)
        {
            // The container name is added to the log, and the exception is rethrown to the caller.
            _logger.LogError(ex, "Ошибка при обработке контейнера ФСС " + transInfo.InputContainerInfo.NameOfContainer);
            throw;
        }
    }

    /// <summary>
    /// Данные из документа мы переносим выше чтобы все ключи сохранились
    /// (это нужно для того, чтобы определить получателем сообщение)
    /// </summary>
    private void CopyDataFromDocObj(ITransInfo transInfo)
    {
        try
        {
            // Without documents there is nothing to merge, and CommonPackageExtrData is left as it
            // was.
            if (transInfo.PackageDesc.PackageDocs == null)
                return;
        
            // The package-level dictionary is created on first use, and existing entries are kept.
            if (transInfo.PackageDesc.CommonPackageExtrData == null) 
                transInfo.PackageDesc.CommonPackageExtrData = new Dictionary<string, List<string>>();
        
            foreach (var document in transInfo.PackageDesc.PackageDocs)
            {
                // Documents with null or empty extracted data are skipped.
                if (document.ExtracktData == null || document.ExtracktData.Count == 0)
                    continue;
            
                foreach (var keyValue in document.ExtracktData)
                {
                    // For a key already present, the values are appended. For example, document A
                    // with inn [1] and document B with inn [2] give inn [1, 2].
                    if (transInfo.PackageDesc.CommonPackageExtrData.ContainsKey(keyValue.Key))
                    {
                        foreach (var value in keyValue.Value)
                        {
                            transInfo.PackageDesc.CommonPackageExtrData[keyValue.Key].Add(value);
                        }
                        continue;
                    }
                
                    // A new key stores the document's own list object. Later appends for that key
                    // from other documents therefore also appear in that document's ExtracktData.
                    transInfo.PackageDesc.CommonPackageExtrData.Add(keyValue.Key, keyValue.Value);
                }
            }
        }
        catch (Exception e)
        {
            // Merge errors are only logged and not rethrown, so a failed merge does not fail the
            // unpack.
            _logger.LogError(e, "Ошибка при копировании ключей");
        }
    }
}
