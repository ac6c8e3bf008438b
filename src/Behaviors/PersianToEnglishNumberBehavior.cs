/*
 * Rewrites Persian and Arabic-Indic digits to ASCII as the user types. Each TextChanged on the
 * attached Entry runs ToEnglishDigits on the new text and writes the result back.
 */
namespace RalteRex.Behaviors
{
    /// <summary>
    /// Turns Persian (۰-۹) and Arabic-Indic (٠-٩) digits typed into the entry into ASCII digits.
    /// </summary>
    public class PersianToEnglishNumberBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var converted = ToEnglishDigits(e.NewTextValue);
            // Writing Text fires TextChanged again. On that second pass nothing differs, so the
            // write is skipped and the loop ends.
            if (converted != e.NewTextValue)
                ((Entry)sender).Text = converted;
        }

        public static string ToEnglishDigits(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each digit block is contiguous, so '۷' minus '۰' is 7, and '0' plus 7 gives '7'.
                if (chars[i] >= '۰' && chars[i] <= '۹')
                    chars[i] = (char)('0' + chars[i] - '۰');
                else if (chars[i] >= '٠' && chars[i] <= '٩')
                    chars[i] = (char)('0' + chars[i] - '٠');
            }
            return new string(chars);
        }
    }
}
