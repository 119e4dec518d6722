using JetBrains.Annotations;

namespace BriviNex.BaseLib.Extensions.Internal
{
    public static class StringExtension
    {
        /// <returns>The text with its line breaks made into spaces, for a list of one line each.</returns>
        [NotNull]
        public static string MakeSingleLine([NotNull] this string text)
        {
            return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
        }

        public static bool IsEmpty([NotNull] this string text)
        {
            return text.Length == 0;
        }
    }
}
