/*
 * Flattens an exception and its whole inner-exception chain into one message joined by " --> ".
 * The two methods call each other down the chain, so A wrapping B wrapping C gives "A --> B -->
 * C".
 */
using System.Text;

namespace Helper.Static.Common;

public static class ExceptionHelper
{
    public static string GetAllInnerExceptionMessage(this Exception ex)
    {
        var mes = new StringBuilder(ex.Message);
        if (ex.InnerException == null) return mes.ToString();

        return mes.Append(" --> " + ex.InnerException.GetInnerExceptionMessage()).ToString();
    }

    private static string GetInnerExceptionMessage(this Exception ex)
    {
        if (ex.InnerException == null) return ex.Message;
        return ex.Message + " --> " + ex.InnerException.GetAllInnerExceptionMessage();
    }
}
