using System;

namespace TempFldOperator.Interfaces {

  /// <summary>
  /// Both sync and async disposal are required, so a session can end through either Dispose or
  /// await using.
  /// </summary>
  public  interface ITempFldOperator:IDisposable,IAsyncDisposable {

    /// <summary>
    /// Папка для использования в текущей сессии приложения
    /// </summary>
    string CurrentSessionTempFolder { get; }

    /// <summary>
    /// Получить пустую папку для использования
    /// </summary>
    string GetPathToEmptyTempFolder();


    /// <summary>
    /// Получить путь к новому пустому темповому файлу
    /// </summary>
    string GetPathToTempFile();

    /// <summary>
    /// Удалить папку со всем содержимым
    /// </summary>
    void DeleteTempFolder(string pathToFolder);


    /// <summary>
    /// Удалить все папки текущей сессии
    /// </summary>
    void DeleteSessionFolder();

  
  }
}
