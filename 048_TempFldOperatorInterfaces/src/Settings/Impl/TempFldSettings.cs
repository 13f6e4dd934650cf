/*
 * Mutable settings holder that stores the path without checking it and shows it in ToString.
 */
using TempFldOperator.Interfaces.Settings;

namespace TempFldOperator.Interfaces.Settings.Impl {
  public class TempFldSettings:ITempFldSettings {

    public string TempFolderPath { get; set; }

    public override string ToString() {
      // A null path shows as empty text.
      return $" путь к темповой папке {TempFolderPath}";
    }

  }
}
