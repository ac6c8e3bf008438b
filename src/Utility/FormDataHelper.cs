/*
 * Turns any object into form-encoded content, one pair for each readable public property whose
 * value is not null, with the property name as the key and its ToString result as the value.
 */
namespace Utility
{
    using System.Net.Http;
    using System.Reflection;

    public static class FormDataHelper
    {
        public static FormUrlEncodedContent ToFormUrlEncodedContent(this object obj)
        {
            return new FormUrlEncodedContent(
                obj.GetType().GetProperties()
                   .Where(p => p.CanRead && p.GetValue(obj) != null)
                   .Select(p => new KeyValuePair<string, string>(p.Name, p.GetValue(obj).ToString()))
                   .ToList()
            );
        }

    }

}
