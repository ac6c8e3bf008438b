/*
 * Thin static wrapper over MAUI Preferences, used here to keep the login token between runs.
 * GetValue returns an empty string for a missing key, and ClearAll erases every key, the token
 * included.
 */
namespace Utility
{
    public class SharedPreference
    {

        public static void AddValue(string key, string value) {
            Microsoft.Maui.Storage.Preferences.Set(key, value);
        }
      
        public static void AddValue(string key, bool value) {
            Microsoft.Maui.Storage.Preferences.Set(key, value);
        }

        public static string GetValue(string key) {
            return Microsoft.Maui.Storage.Preferences.Get(key,"");
        }
        
        public static void ClearAll(){
            Microsoft.Maui.Storage.Preferences.Clear();
        }


    }


}
