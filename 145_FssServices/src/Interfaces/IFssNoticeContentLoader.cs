namespace Fss.Services.Interfaces;

/// <summary>
/// Content loader for the fund's notice (ИзвещениеФСС): gives the file the notice carries.
/// </summary>
public interface IFssNoticeContentLoader : IFssContentLoader
{
}
