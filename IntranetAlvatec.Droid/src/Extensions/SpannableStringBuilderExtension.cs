/*
 * Removes leading and trailing newline characters from a SpannableStringBuilder in place, keeping
 * the spans on the remaining text, and returns the result as a plain string.
 */
using Android.Text;
using System;

namespace IntranetAlvatec.Droid.Extensions
{
    public static class SpannableStringBuilderExtension
    {
        public static string TrimExtraWhiteLine(this SpannableStringBuilder builder)
        {
            int start = 0;
            int end = 0;
            string textToModify = builder.ToString();

            while (!string.IsNullOrEmpty(textToModify) && textToModify.StartsWith("\n"))
            {
                textToModify = textToModify.Substring(1);
                start++;
            }

            while (!string.IsNullOrEmpty(textToModify) && textToModify.EndsWith("\n"))
            {
                textToModify = textToModify.Substring(0, textToModify.Length - 1);
                end++;
            }

            // Example: "\n\nab\n" gives start 2 and end 1; deleting 0–2 leaves "ab\n", then
            // deleting 2–3 leaves "ab". Only \n counts, not \r or spaces.
            return builder.Delete(0, start).Delete(builder.Length() - end, builder.Length()).ToString();
        }
    }
}
