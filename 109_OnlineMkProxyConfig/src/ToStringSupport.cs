/*
 * Extension method that turns an object's public properties into one string, used by the config
 * classes' ToString.
 */
using System.Reflection;
using System.Text;

namespace OnlineMkProxy.Config
{
    public static class ToStringSupport
    {
        public static string GetAllMembersInString(this object someObject)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PropertyInfo propertyInfo in someObject.GetType().GetProperties())
            {
                // A null value leaves the value empty. For example, Login "a" and Url null give
                // [Login:a][Url:], and nested configs expand through their own ToString.
                sb.Append($"[{propertyInfo.Name}:{propertyInfo.GetValue(someObject, null)?.ToString()}]");
            }
            return sb.ToString();
        }
    }
}
