/*
 * Gives each instance its own temporary directory under the configured root and hands out unique
 * paths inside it. The constructor creates a session subfolder named by a fresh GUID. Later calls
 * return new GUID-named subfolders, which are created, or GUID-named ".tmp" file paths, which are
 * only composed. Dispose and DisposeAsync delete the session folder recursively. Errors during
 * creation or deletion are logged rather than thrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TempFldOperator.Interfaces;
using TempFldOperator.Interfaces.Settings;

namespace TempFldOperator;

/// <inheritdoc cref="ITempFldOperator"/>
public class TempFldOperator :  ITempFldOperator
{
    /// <summary>
    /// Fixed for the instance's lifetime, so every path it returns sits under one session folder.
    /// </summary>
    private readonly Guid _tempFolderId = Guid.NewGuid();
    private readonly ILogger<TempFldOperator> _logger;
    private readonly ITempFldSettings _tempFldSettings;

    public TempFldOperator(ILogger<TempFldOperator> logger, ITempFldSettings tempFldSettings)
    {
        _logger = logger;
        _tempFldSettings = tempFldSettings;
        // Must run before any path method, since they all build on CurrentSessionTempFolder.
        CreateSessionFolder();
    }

    /// <inheritdoc />
    public string CurrentSessionTempFolder { get; private set; }

    /// <inheritdoc />
    public string GetPathToEmptyTempFolder()
    {
        var pathToTmpFolder = Path.Combine(CurrentSessionTempFolder, Guid.NewGuid().ToString());
        Directory.CreateDirectory(pathToTmpFolder);
        return pathToTmpFolder;
    }

    /// <inheritdoc />
    public string GetPathToTempFile() =>
        Path.Combine ( CurrentSessionTempFolder,  $"{Guid.NewGuid()}.tmp");

    /// <inheritdoc />
    public void DeleteTempFolder(string pathToFolder) => DeleteFolder(pathToFolder);

    /// <inheritdoc />
    public void DeleteSessionFolder() => DeleteFolder(CurrentSessionTempFolder);

    /// <inheritdoc />
    public ValueTask DisposeAsync()
    {
        DeleteSessionFolder();
        // The default ValueTask is already completed, because the deletion above runs
        // synchronously.
        return default;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        DeleteSessionFolder();
    }

    private void DeleteFolder(string pathTo)
    {
        try
        {
            // Recursive deletion also removes files and subfolders inside; a non-empty folder
            // would otherwise throw.
            Directory.Delete(pathTo, true);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Ошибка при удаление временной папки!");
        }
    }

    private void CreateSessionFolder()
    {
        try
        {
            _logger.LogTrace("Начало создания временной сессионной папки!");
            
            // For example, root "/tmp/app" yields "/tmp/app/<guid>".
            CurrentSessionTempFolder = Path.Combine(_tempFldSettings.TempFolderPath, _tempFolderId.ToString());
            Directory.CreateDirectory(CurrentSessionTempFolder);
            
            _logger.LogInformation("Временная сессионная директория создана по пути [" + CurrentSessionTempFolder + "]");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Ошибка при создании временной сессионной папки!");
        }
    }
}
