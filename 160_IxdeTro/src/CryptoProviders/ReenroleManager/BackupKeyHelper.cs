/*
 * Makes a backup copy of a key container under a numbered name. BackupKey derives a short base
 * name from the container name and fills a CreateContainerDublicateExtParams with it. It then
 * loops: the name enquirer confirms or changes the target name, and a ContainerDublicateCreator
 * tries to copy the container under that name. The loop ends on a successful copy, on an empty
 * name from the enquirer (treated as a cancel), or when copying throws any error other than the
 * keyset error handled in the catch.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using NativeLibs.Interfaces;
using IxdeTro.Helper;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.ReenroleManager;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using static IxdeTro.Helper.LoggerHelper;
using static IxdeTro.Interface.Exceptions.ErrorCodes;
using static IxdeTro.CryptoProviders.ReenroleManager.ContainerDublicateCreator;

namespace IxdeTro.CryptoProviders.ReenroleManager;

/// <summary>
/// Класс отвечает за обработку запроса BackupKey.
/// </summary>
internal class BackupKeyHelper
{
    /// <summary>
    /// Passed unchanged to the ContainerDublicateCreator built in BackupKey.
    /// </summary>
    private readonly ITxCryptoNativeApi _cryptoNativeApi;
    private readonly ITxCryptoTokenLogon _tokenLogon;
    private readonly ICryptHelper _cryptHelper;
    /// <summary>
    /// Asked before each copy attempt for the target name; an empty answer cancels the backup.
    /// </summary>
    private readonly ICrossCryptoContainerNameEnquirer _crossCryptoContainerNameEnquirer;
    private readonly ILoggerAdapter _logger;

    //**************************************************************************************
    // Constructor.
    //**************************************************************************************
    public BackupKeyHelper(
        ITxCryptoNativeApi cryptoNativeApi, 
        ITxCryptoTokenLogon tokenLogon, 
        ICryptHelper cryptHelper,
        ICrossCryptoContainerNameEnquirer nameEnquirer, 
        ILoggerAdapter logger)
    {
        _cryptoNativeApi = cryptoNativeApi;
        _tokenLogon = tokenLogon;
        _cryptHelper = cryptHelper;
        _crossCryptoContainerNameEnquirer = nameEnquirer;
        _logger = logger;
    }



    //**************************************************************************************
    // Public methods.
    //**************************************************************************************
    /// <summary>
    /// Реализация BackupKey для ActiveXLikeCryptoProvider
    /// </summary>
    /// <param name="backupKeyParams">Параметры резервной копии контейнера</param>
    public void BackupKey(BackupKeyParams backupKeyParams)
    {
        // A null or empty name is rejected before any parsing, since the steps below search inside
        // it.
        if (string.IsNullOrEmpty(backupKeyParams.ContainerName))
            throw LogException(new TxArgumentException(nameof(backupKeyParams.ContainerName)), _logger);

        // Builds the backup name in three steps: drop everything from the first "||", drop
        // everything up to the last backslash, then append a three-digit counter. For example
        // "a\b\key1||tail" with BackupCount 7 becomes "a\b\key1", then "key1", then "key1.007".
        string backupName = backupKeyParams.ContainerName;
        int index = backupName.IndexOf("||");
        if (index != -1)
            backupName = backupName.Substring(0, index);

        // A backslash at position 0 gives index 0, which is not stripped, so "\key" keeps its
        // leading backslash.
        int lastBackslashIndex = backupName.LastIndexOf('\\');
        if (lastBackslashIndex > 0)
            backupName = backupName.Substring(lastBackslashIndex + 1);

        // D3 pads to at least three digits: 7 gives "007", while 1234 stays "1234".
        backupName = $"{backupName}.{backupKeyParams.BackupCount:D3}";

        //По причине багов, как контейнера, так и CAPI, решено было отказаться от работы с обоими хранилищами параллельно
        bool doBothStores = backupKeyParams.BothStores;
        bool crossRegDubl = false;

        // ContainerName is the parsed full source name; the shortened backupName only seeds
        // NewName, the target.
        var createContainerDublicateExtParams = new CreateContainerDublicateExtParams(backupKeyParams.LocalProvider)
        {
            StoreLocation = backupKeyParams.StoreLocation,
            Password = backupKeyParams.SenderPassword,
            StorageName = backupKeyParams.StorageName,
            ResponderPassword = backupKeyParams.ResponderPassword,
            ContainerName = ReenrollManagerHelper.ParseContainerName(backupKeyParams.ContainerName),
            NewName = backupName
        };

        if (doBothStores && createContainerDublicateExtParams.ContainerName.Contains("REGISTRY"))
            createContainerDublicateExtParams.ContainerName += "1"; // временная мера, чтобы можно было копировать из ветки HKLM

        // With BothStores the copy always runs from the current-user store, so the cross-registry
        // flag below is set only when BothStores is false and the requested location is
        // LocalMachine.
        if (doBothStores)
            createContainerDublicateExtParams.StoreLocation = StoreLocation.CurrentUser;

        if (createContainerDublicateExtParams.StoreLocation == StoreLocation.LocalMachine)
            crossRegDubl = true;

        createContainerDublicateExtParams.CrossRegDubl = crossRegDubl;

        var containerCreator = new ContainerDublicateCreator(_cryptoNativeApi, _tokenLogon, _cryptHelper, _logger);

        // Each pass asks the enquirer again, starting from the last proposed name. A
        // CreateDublicate result of false lets the user pick another name and retry.
        while (true)
        {
            createContainerDublicateExtParams.NewName =
                _crossCryptoContainerNameEnquirer.EnquireContainerName(createContainerDublicateExtParams.NewName);
            if (string.IsNullOrEmpty(createContainerDublicateExtParams.NewName))
                throw LogException(
                    new IxdeTroException(
                        ErrorCodes.GeneralWarning,
                        "Создание резервной копии отменено пользователем"), _logger);

            try
            {
                if (containerCreator.CreateDublicate(createContainerDublicateExtParams))
                    break;
            }
            catch (Exception)
            {
                // On this error code the container name is reset to the freshly parsed name, which
                // drops any suffix appended above, and the copy is retried once inside the catch.
                // If that retry returns false the loop asks for a name again; if it throws, the
                // exception leaves the method. Any other error is rethrown unchanged.
                if (_cryptoNativeApi.GetLastError == -2146893802) //0x80090016 - NTE_BAD_KEYSET, набор ключей не существует
                {
                    // Является ошибкой КриптоПРО: накладывает на имя контейнера признак наилучшего провайдера.
                    createContainerDublicateExtParams.ContainerName =
                        ReenrollManagerHelper.ParseContainerName(backupKeyParams.ContainerName);
                    if (containerCreator.CreateDublicate(createContainerDublicateExtParams))
                        break;
                }
                else
                    throw;
            }
        }
    }  
}
