using System.Globalization;

namespace ObroDor.SYSAZA.CustomControl
{
    public class SKULanguageConverter
    {
        /// <summary>
        /// The name of the dictionary under Resource/Language for a language setting; an empty
        /// setting follows the user's UI culture.
        /// </summary>
        public static string ConvertToLanguage(string appLanguage)
        {
            if (string.IsNullOrEmpty(appLanguage))
            {
                appLanguage = CultureInfo.CurrentUICulture.Name;
            }
            switch (appLanguage)
            {
                case "zh-CN":
                case "zh-SG":
                case "zh-Hans":
                case "zh-CHS":
                    return "zh-CHS";
                case "zh-TW":
                case "zh-HK":
                case "zh-MO":
                case "zh-Hant":
                case "zh-CHT":
                    return "zh-CHT";
                default:
                    return "en-US";
            }
        }
    }
}
