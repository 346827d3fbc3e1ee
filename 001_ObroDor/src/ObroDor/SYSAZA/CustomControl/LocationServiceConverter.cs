/*
 * Maps a country code and a language to a LocationService record of support links taken from a
 * fixed static table, and falls back to a Global record when nothing matches. The table and the
 * fallback are built once by static field initializers. Each entry passes a display name, an ISO3
 * code, a language code, three URLs built by the Common helpers from a locale tag, a regional URL,
 * a hotline URL and two optional URLs. GetLocationServiceByISO3 is the only public member and
 * searches the table case-insensitively on both the code and the language.
 */
using System;
using System.Collections.Generic;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// Holds no instance state; the lookup table, the fallback record, the URL helpers and the
    /// lookup method are all static.
    /// </summary>
    public class LocationServiceConverter
    {
        /// <summary>
        /// The table is searched in list order by ISO3 code and language together, so a country may
        /// appear more than once as long as each language differs. Belgium appears with fr and nl,
        /// Canada with en and fr, and Switzerland with de, fr and it. The first three URLs of each
        /// entry come from the Common helpers with a locale tag. That tag need not match the third
        /// argument: Ireland passes "en" as its language but "ga-ie" as its tag. In the regional
        /// URL, the host prefix and its lang_code are written per entry and do not follow the
        /// language argument.
        /// </summary>
        private static List<LocationService> locationlist = new List<LocationService>()
                                    {   
							new LocationService("Australia","AUS","en"
                        ,CommonMyProduct("en-au"),CommonRegProduct("en-au"),CommonTechAssist("en-au"),
						"http://au.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-au&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-au",null,null),		
						new LocationService("Bangladesh","BGD","en",
							CommonMyProduct("en-bd"),CommonRegProduct("en-bd"),CommonTechAssist("en-bd"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,null,null,null),		
						new LocationService("Belgium","BEL","fr",
						CommonMyProduct("fr-be"),CommonRegProduct("fr-be"),CommonTechAssist("fr-be"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=fr-fr&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=fr-be",null,null),		
						new LocationService("Belgium","BEL","nl",
							CommonMyProduct("nl-be"),CommonRegProduct("nl-be"),CommonTechAssist("nl-be"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=nl-be",null,null),		
						new LocationService("Brazil","BRA","pt",
							CommonMyProduct("pt-br"),CommonRegProduct("pt-br"),CommonTechAssist("pt-br"),
						"http://am.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=pt-br",null,null),		
						new LocationService("Bulgaria","BGR","en",
							CommonMyProduct("en-bg"),CommonRegProduct("en-bg"),CommonTechAssist("en-bg"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-bg",null,null),		
						new LocationService("Canada","CAN","en",
							CommonMyProduct("en-ca"),CommonRegProduct("en-ca"),CommonTechAssist("en-ca"),
						"http://am.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-ca",LocationService.DefaultOnlineServiceUrl,LocationService.DefaultRepairReservationUrl),
							new LocationService("Canada","CAN","fr",
							CommonMyProduct("fr-ca"),CommonRegProduct("fr-ca"),CommonTechAssist("fr-ca"),
							"http://am.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
							,"http://support.example/Hotlines.aspx?SLanguage=fr-ca",LocationService.DefaultOnlineServiceUrl,LocationService.DefaultRepairReservationUrl),		
						new LocationService("China","CHN","zh",
							CommonMyProduct("zh-cn"),CommonRegProduct("zh-cn"),CommonTechAssist("zh-cn"),
						"http://cn.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=zh-CN&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=zh-cn",LocationService.DefaultOnlineServiceUrl,null),		
						new LocationService("Czech","CZE","cs",
							CommonMyProduct("cs-cz"),CommonRegProduct("cs-cz"),CommonTechAssist("cs-cz"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=cs-cz",null,null),		
						new LocationService("Denmark","DNK","da",
							CommonMyProduct("da-dk"),CommonRegProduct("da-dk"),CommonTechAssist("da-dk"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=da-dk",null,null),		
						new LocationService("Finland","FIN","fi",
							CommonMyProduct("fi-fi"),CommonRegProduct("fi-fi"),CommonTechAssist("fi-fi"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=fi-fi",null,null),		
						new LocationService("France","FRA","fr",
						CommonMyProduct("fr-fr"),CommonRegProduct("fr-fr"),CommonTechAssist("fr-fr"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=fr-fr&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=fr-fr",null,null),		
						new LocationService("Germany","DEU","de",
							CommonMyProduct("de-de"),CommonRegProduct("de-de"),CommonTechAssist("de-de"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=de-de",null,null),		
						new LocationService("Greece","GRC","el",
							CommonMyProduct("el-gr"),CommonRegProduct("el-gr"),CommonTechAssist("el-gr"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=el-gr",null,null),		
						new LocationService("Hong Kong","HKG","zh",
						CommonMyProduct("zh-hk"),CommonRegProduct("zh-hk"),CommonTechAssist("zh-hk"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=zh-tw&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=zh-hk",null,null),		
						new LocationService("Hungary","HUN","hu", 
						CommonMyProduct("hu-hu"),CommonRegProduct("hu-hu"),CommonTechAssist("hu-hu"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=hu-hu",null,null),		
						new LocationService("India","IND","en",
							CommonMyProduct("en-in"),CommonRegProduct("en-in"),CommonTechAssist("en-in"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-in",null,null),		
						new LocationService("Indonesia","IDN","id",
							CommonMyProduct("id-id"),CommonRegProduct("id-id"),CommonTechAssist("id-id"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=id-id",null,null),		
						new LocationService("Ireland","IRL","en",
							CommonMyProduct("ga-ie"),CommonRegProduct("ga-ie"),CommonTechAssist("ga-ie"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=ga-ie",null,null),		
						new LocationService("Israel","ISR","he",
							CommonMyProduct("he-il"),CommonRegProduct("he-il"),CommonTechAssist("he-il"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=he-il",null,null),		
						new LocationService("Italy","ITA","it",
							CommonMyProduct("it-it"),CommonRegProduct("it-it"),CommonTechAssist("it-it"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=it-it",null,null),		
						new LocationService("Japan","JPN","ja",
							CommonMyProduct("ja-jp"),CommonRegProduct("ja-jp"),CommonTechAssist("ja-jp"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=ja-jp&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=ja-jp",null,null),		
						new LocationService("Korea","KOR","ko",
							CommonMyProduct("ko-kr"),CommonRegProduct("ko-kr"),CommonTechAssist("ko-kr"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=ko-kr&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=ko-kr",null,null),		
						new LocationService("Malaysia","MYS","en",
							CommonMyProduct("ms-mv"),CommonRegProduct("ms-mv"),CommonTechAssist("ms-mv"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=ms-mv",null,null),		
						new LocationService("Maldives","MDV","en",
							CommonMyProduct("en-mv"),CommonRegProduct("en-mv"),CommonTechAssist("en-mv"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-mv",null,null),		
						new LocationService("Mexcio","MEX","es",
							CommonMyProduct("es-mx"),CommonRegProduct("es-mx"),CommonTechAssist("es-mx"),
						"http://am.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=es-mx",null,null),		
						new LocationService("Netherland","NLD","nl",
							CommonMyProduct("nl-nl"),CommonRegProduct("nl-nl"),CommonTechAssist("nl-nl"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=nl-nl&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=nl-nl",null,null),		
						new LocationService("New Zealand","NZL","en",
							CommonMyProduct("en-nz"),CommonRegProduct("en-nz"),CommonTechAssist("en-nz"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-nz",null,null),		
						new LocationService("Norway","NOR","no",
							CommonMyProduct("no-no"),CommonRegProduct("no-no"),CommonTechAssist("no-no"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=no-no",null,null),		
						new LocationService("Pakistan","PAK","en",
							CommonMyProduct("en-pk"),CommonRegProduct("en-pk"),CommonTechAssist("en-pk"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,null,null,null),		
						new LocationService("Philippines","PHL","en",
							CommonMyProduct("en-ph"),CommonRegProduct("en-ph"),CommonTechAssist("en-ph"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-ph",null,null),		
						new LocationService("Poland","POL","pl",
						CommonMyProduct("pl-pl"),CommonRegProduct("pl-pl"),CommonTechAssist("pl-pl"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=pl-pl",null,null),		
						new LocationService("Portugal","PRT","pt",
							CommonMyProduct("pt-pt"),CommonRegProduct("pt-pt"),CommonTechAssist("pt-pt"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=pt-pt&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=pt-pt",null,null),		
						new LocationService("Romania","ROU","ro",
						CommonMyProduct("ro-ro"),CommonRegProduct("ro-ro"),CommonTechAssist("ro-ro"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=ro-ro",null,null),		
						new LocationService("Russia","RUS","ru",
						CommonMyProduct("ru-ru"),CommonRegProduct("ru-ru"),CommonTechAssist("ru-ru"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=ru-ru&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=ru-ru",null,null),		
						new LocationService("Serbia","SRB","sr",
							CommonMyProduct("sr-cs"),CommonRegProduct("sr-cs"),CommonTechAssist("sr-cs"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=sr-cs",null,null),		
						new LocationService("Singapore","SGP","en",
							CommonMyProduct("en-sg"),CommonRegProduct("en-sg"),CommonTechAssist("en-sg"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-sg",null,null),		
						new LocationService("Slovakia","SVK","sk",
						CommonMyProduct("sk-sk"),CommonRegProduct("sk-sk"),CommonTechAssist("sk-sk"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=sk-sk",null,null),		
						new LocationService("South Africa","ZAF","en",
							CommonMyProduct("en-za"),CommonRegProduct("en-za"),CommonTechAssist("en-za"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-za",null,null),		
						new LocationService("Spain","ESP","es",
						CommonMyProduct("es-es"),CommonRegProduct("es-es"),CommonTechAssist("es-es"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=es-es&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=es-es",null,null),		
						new LocationService("Sri Lanka","LKA","en",
							CommonMyProduct("en-lk"),CommonRegProduct("en-lk"),CommonTechAssist("en-lk"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=id-id&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-lk",null,null),		
						new LocationService("Sweden","SWE","sv", 
						CommonMyProduct("sv-se"),CommonRegProduct("sv-se"),CommonTechAssist("sv-se"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=sv-se",null,null),		
						new LocationService("Switzerland","CHE","de", 
						CommonMyProduct("de-ch"),CommonRegProduct("de-ch"),CommonTechAssist("de-ch"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=de-ch",null,null),		
						new LocationService("Switzerland","CHE","fr",
						CommonMyProduct("fr-ch"),CommonRegProduct("fr-ch"),CommonTechAssist("fr-ch"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=fr-fr&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=fr-ch",null,null),		
						new LocationService("Switzerland","CHE","it",
						CommonMyProduct("it-ch"),CommonRegProduct("it-ch"),CommonTechAssist("it-ch"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=it-ch",null,null),		
						new LocationService("Taiwan","TWN","zh",
						CommonMyProduct("zh-tw"),CommonRegProduct("zh-tw"),CommonTechAssist("zh-tw"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=zh-tw&user_type=end-user"
						,"http://www.example/tw/support/Hotline/",null,LocationService.DefaultRepairReservationUrl),		
						new LocationService("Thailand","THA","th", 
						CommonMyProduct("th-th"),CommonRegProduct("th-th"),CommonTechAssist("th-th"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=th-th&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=th-th",null,null),		
						new LocationService("Turkey","TUR","tr",
						CommonMyProduct("tk-tr"),CommonRegProduct("tk-tr"),CommonTechAssist("tk-tr"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=tr-tr&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=tk-tr",null,null),		
						new LocationService("United Kingdom","GBR","en",
						CommonMyProduct("en-uk"),CommonRegProduct("en-uk"),CommonTechAssist("en-uk"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-uk",null,null),		
						new LocationService("Ukraine","UKR","ru",
						CommonMyProduct("uk-ua"),CommonRegProduct("uk-ua"),CommonTechAssist("uk-ua"),
						"http://eu.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=uk-ua",null,null),		
						new LocationService("United States","USA","en",
						CommonMyProduct("en-us"),CommonRegProduct("en-us"),CommonTechAssist("en-us"),
						"http://am.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=en-us",LocationService.DefaultOnlineServiceUrl,LocationService.DefaultRepairReservationUrl),		
						new LocationService("Vietnam","VNM","vi", 
						CommonMyProduct("vi-vn"),CommonRegProduct("vi-vn"),CommonTechAssist("vi-vn"),
						"http://as1.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=vi-vn&user_type=end-user"
						,"http://support.example/Hotlines.aspx?SLanguage=vi-vn",null,null)
						};
        /// <summary>
        /// Returned whenever no table entry matches. It is not part of locationlist, so its empty
        /// ISO3 code and language are never compared; a lookup with ("", "") still ends here only
        /// because it is the default. It reuses the en-us links and the same regional URL as the
        /// United States entry, but passes null for the last three URLs.
        /// </summary>
        private static LocationService global = new LocationService("Global", "", "", CommonMyProduct("en-us"), CommonRegProduct("en-us"), CommonTechAssist("en-us"),
                        "http://am.eservice.example/rmaweb/*/search/rmCustomerQueryAction.do?id=886:6;8;366663GHI7896&lang_code=en-us&user_type=end-user"
                        , null, null, null);

        /// <summary>
        /// Appends "?lang=" and the tag to the shared base URL from LocationService. For example,
        /// "fr-be" gives that base followed by "?lang=fr-be". The tag is inserted as given, with no
        /// validation or escaping. Because the helpers read only LocationService statics, their use
        /// inside this class's field initializers does not depend on the order of those fields.
        /// </summary>
        private static string CommonMyProduct(string lang)
        {
            return LocationService.DefaultMyProductUrl + string.Format(@"?lang={0}", lang);
        }
        /// <summary>
        /// Builds the registration URL the same way, as the LocationService base plus "?lang=" and
        /// the tag.
        /// </summary>
        private static string CommonRegProduct(string lang)
        {
            return LocationService.DefaultRegisterProductUrl + string.Format(@"?lang={0}", lang);
        }
        /// <summary>
        /// Builds the technical-assistance URL the same way, as the LocationService base plus
        /// "?lang=" and the tag.
        /// </summary>
        private static string CommonTechAssist(string lang)
        {
            return LocationService.DefaultTechnicalAssistanceUrl + string.Format(@"?lang={0}", lang);
        }

        /// <summary>
        /// Both keys must match for an entry to be chosen; a country code alone is not enough. For
        /// example, ("che", "FR") selects the French-language Switzerland entry. ("CHE", "en")
        /// finds no Switzerland entry and returns the Global record. ("UKR", "uk") also returns
        /// Global, because the Ukraine entry's language argument is "ru". A null isoname or
        /// lang2letter never equals any table value, since every entry passes non-null strings, so
        /// it too yields Global. The method never returns null.
        /// </summary>
        public static LocationService GetLocationServiceByISO3(string isoname,string lang2letter)
        {
            // Starting from the fallback means a search that ends without a break returns Global
            // with no further check.
            LocationService newlocationvalue = LocationServiceConverter.global;
            foreach (LocationService locationservice in locationlist)
            {
                // The comparison is ordinal and ignores case, so "bel"/"NL" and "BEL"/"nl" match
                // the same entry. Culture-specific equivalences are not applied.
                if (string.Equals(locationservice.ISO3Location, isoname, StringComparison.OrdinalIgnoreCase) && string.Equals(locationservice.Language, lang2letter, StringComparison.OrdinalIgnoreCase))
                {
                    newlocationvalue = locationservice;
                    // Stops at the first match. No two entries in the table share both an ISO3
                    // code and a language, so this only saves the rest of the scan and does not
                    // change which entry is chosen.
                    break;
                }
            }
            return newlocationvalue;
        }
    }
}
