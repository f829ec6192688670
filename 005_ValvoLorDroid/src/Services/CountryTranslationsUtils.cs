using System.Globalization;

namespace ValvoLor.Droid.Services
{
    public static class CountryTranslationsUtils
    {
        /// <summary>
        /// The country's name, not translated (English), from its ISO 3166 two-letter code.
        /// </summary>
        public static string GetCountryNameNotTranslated(string countryCode)
        {
            return new RegionInfo(countryCode).EnglishName;
        }
    }
}
