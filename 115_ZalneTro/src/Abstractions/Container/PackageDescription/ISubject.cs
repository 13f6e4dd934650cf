/*
 * Identifies an exchange party by a type string and an id.
 */
namespace ZalneTro.Abstractions.Container.PackageDescription
{
    /// <summary>
    ///     Участник обмена
    /// </summary>
    public interface ISubject
    {
        string Type { get; set; }

        string Id { get; set; }
    }
}
