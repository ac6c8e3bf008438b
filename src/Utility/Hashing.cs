/*
 * Hashes trimmed text with MD5 or SHA-1 and returns the digest as uppercase hex, two characters
 * per byte: 32 characters for MD5 and 40 for SHA-1. Both methods share the same guards, so null,
 * empty or whitespace-only input and any exception all return an empty string, and an empty result
 * does not say which case happened.
 */
namespace Utility
{
    using System.Security.Cryptography;
    using System.Text;

    public static class Hashing
    {
        public static string GetMD5(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Because of the trim, " abc " and "abc" give the same hash.
            value = value.Trim();

            if (value == string.Empty)
            {
                return string.Empty;
            }

            try
            {
                var md5 = MD5.Create();

                // ASCII encoding turns each non-ASCII character into "?", so different non-ASCII
                // inputs of the same length can hash the same.
                var bytes = Encoding.ASCII.GetBytes(value);

                var hashBytes = md5.ComputeHash(bytes);

                var stringBuilder = new StringBuilder();

                for (int i = 0; i < hashBytes.Length; i++)
                {
                    stringBuilder.Append(hashBytes[i].ToString("X2"));
                }

                return stringBuilder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string GetSha1(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            value = value.Trim();

            if (value == string.Empty)
            {
                return string.Empty;
            }

            try
            {
                var sha1 = SHA1.Create();

                var bytes = Encoding.ASCII.GetBytes(value);

                var hashBytes = sha1.ComputeHash(bytes);

                var stringBuilder = new StringBuilder();

                for (int i = 0; i < hashBytes.Length; i++)
                {
                    stringBuilder.Append(hashBytes[i].ToString("X2"));
                }

                return stringBuilder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
