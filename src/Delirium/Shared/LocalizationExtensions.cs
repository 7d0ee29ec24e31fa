/*
 * Looks up an I2 Localization term and falls back to the term itself when the lookup gives null or
 * an empty string, so keys with no translation still show as text.
 */
using I2.Loc;

namespace Delirium.Shared
{
    public static class LocalizationExtensions
    {
        public static string ToI2Localize(this string term)
        {
            var translation = LocalizationManager.GetTermTranslation(term);
            
            if (!string.IsNullOrEmpty(translation))
            {
                return translation;
            }

            return term;
        }
    }
}
