/*
 * Lists the operations a request can ask for, chosen by OperationType.
 */
namespace MessageBroker.Mk.Messages.Enums
{
    public enum MkOperationType
    {
        Extract,
        Validate,
        ExtractWithValidate,
        Visualize,
        GetDocCircInfo
    }
}
