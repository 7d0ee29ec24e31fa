// Stand-in for I2 Localization (I2.Loc): LocalizationManager looking terms up in the loaded translations.
using System.Collections.Generic;
using UnityStub;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>
        /// The loaded terms of the current language, term to translation. The host or a test fills
        /// it; a player reset empties it.
        /// </summary>
        public static Dictionary<string, string> Terms = new Dictionary<string, string>();

        static LocalizationManager()
        {
            Loop.Reset += () => Terms?.Clear();
        }

        /// <summary>The translation of the term, or null when the term is not loaded.</summary>
        public static string GetTermTranslation(string Term)
        {
            if (Term == null || Terms == null)
                return null;
            return Terms.TryGetValue(Term, out var translation) ? translation : null;
        }
    }
}
