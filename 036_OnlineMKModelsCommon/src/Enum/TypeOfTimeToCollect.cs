/*
 * Timing categories: common info, load and unpack time, and validation.
 */
namespace OnlineMK.Models.Common.Enum
{
    public enum TypeOfTimeToCollect
    {
        CommonInfo = 0,

        LoadAndUnpackTime = 1,

        MkValidate = 2
    }
}
