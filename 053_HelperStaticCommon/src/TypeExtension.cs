using System.Text;

namespace Helper.Static.Common;

public static class TypeExtension
{
    /// <summary>
    /// Преобразует любой тип в строку по принцупу [Имя свойства]:[Значение]
    /// </summary>
    public static string TypeToString<T>(this T obj)
    {
        // Uses the runtime type, so a derived object lists all its public properties, e.g. "[Id:5]
        // [Name:x] ".
        var iVisitKey = new StringBuilder();
        //вытащили все свойства одним методом и в цикле их вывели
        var properties = obj.GetType().GetProperties();
        // Every pair ends with a space, so the result keeps a trailing space.
        foreach (var fi in properties)
            iVisitKey.Append("[" + fi.Name + ":" + fi.GetValue(obj, null) + "] ");

        return iVisitKey.ToString();
    }
}
