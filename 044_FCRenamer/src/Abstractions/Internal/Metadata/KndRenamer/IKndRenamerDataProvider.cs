/*
 * Exposes the list of forms, by KND and version, needing requisites.
 */
namespace FCRenamer.Abstractions.Internal.Metadata.KndRenamer
{
    internal interface IKndRenamerDataProvider : IMetadata
    {
        KndRenamerList FormsThatNeedRequisites { get; }
    }
}
