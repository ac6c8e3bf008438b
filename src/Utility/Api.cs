/*
 * Holds the key that RestService adds to each request as the ApiKey header.
 */
namespace Utility
{
    public class Api
    {
        public Api()
        {
        }

        public static string Key = "YOUR_API_KEY";
    }
}
