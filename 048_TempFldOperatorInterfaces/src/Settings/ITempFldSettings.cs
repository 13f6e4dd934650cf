/*
 * Gives consumers a read-only setting that holds the temporary folder path.
 */
namespace TempFldOperator.Interfaces.Settings {
  public interface ITempFldSettings {
    string TempFolderPath { get; }
  }
}
