/*
 * Outcome of validating a report: valid, valid with warnings, or not valid.
 */
namespace RenbeTor
{
    public enum ReportValidationStatus
    {
        Valid,
        ValidWithWarnings,
        NotValid
    }
}
