/*
 * Process-wide mutable values; RestService sends Token from here on platforms other than Android,
 * iOS, WinUI and Mac Catalyst.
 */
namespace Utility
{
    public class StaticVariables
    {
        public static string PhoneNumber;
        public static string Token;
        public static string VerificationKey;
        public static string CompanyAddress;
    }
}
