/*
 * Swaps chosen entries of the game's localization table for replacement text in one language and
 * can restore them. Initialize must set the language first. Replace records the current text and
 * its replacement, Localize writes every replacement in and sets Ranked, and Unlocalize writes the
 * recorded originals back and clears Ranked.
 */
using System;
using System.Collections.Generic;

namespace Competitive
{
    public static class Localizer
    {
        #region Variables
        public static int Language = -1;
        private static Dictionary<string, string[]> Localizations = new Dictionary<string, string[]>();
        internal static bool Ranked = false;
        #endregion
        #region Methods
        public static void Initialize(int language)
        {
            Localizer.Language = language;
        }

        public static void Localize()
        {
            // The -1 default means no language has been set; any negative value is refused the
            // same way.
            if (Language < 0) throw new IndexOutOfRangeException("The language for the localizer was not properly set.");
            foreach (KeyValuePair<string, string[]> pair in Localizations)
            {
                Localization.dictionary[pair.Key][Language] = pair.Value[1];
            }
            Ranked = true;
        }

        public static void Replace(string original, string replacement)
        {
            if (Language < 0) throw new IndexOutOfRangeException("The language for the localizer was not properly set.");
            Localizations[original] = new string[] { "", "" };
            // Captures whatever text is current, so Replace must run before Localize; called
            // afterwards it would record the replacement as the original.
            Localizations[original][0] = Localization.dictionary[original][Language];
            Localizations[original][1] = replacement;
        }

        public static void Unlocalize()
        {
            if (Language < 0) throw new IndexOutOfRangeException("The language for the localizer was not properly set.");
            foreach (KeyValuePair<string, string[]> pair in Localizations)
            {
                Localization.dictionary[pair.Key][Language] = pair.Value[0];
            }
            Ranked = false;
        }
        #endregion
    }
}
