// Stand-in for Crosstales BadWord: a case-insensitive whole-word check against a small list of bad words.
using System.Text.RegularExpressions;

namespace Crosstales.BadWord
{
    public static class BadWordManager
    {
        /// <summary>The words refused.</summary>
        static readonly string[] words = { "idiot", "stupid", "moron", "dumb", "loser" };

        static readonly Regex check = new Regex(@"\b(" + string.Join("|", words) + @")\b", RegexOptions.IgnoreCase);

        /// <summary>True when the text holds one of the words as a whole word.</summary>
        public static bool Contains(string text) => check.IsMatch(text);
    }
}
