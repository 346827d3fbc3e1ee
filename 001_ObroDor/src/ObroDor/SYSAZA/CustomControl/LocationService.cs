/*
 * Holds one location's identity (location, ISO3 code and language) and the support web addresses
 * used for it. Each address has an instance field that callers read, plus a static Default
 * counterpart. The constructor overrides an instance address only when it is given a non-null
 * value, so the field initialisers act as fallbacks.
 */
using System.Web;

namespace ObroDor.SYSAZA.CustomControl
{
    public class LocationService
    {
        public string Location = "";
        public string ISO3Location = "";
        public string Language = "";
        public static string DefaultMyProductUrl = "https://account.vendor.example/product_list.aspx";
        public string MyProductUrl = "https://account.vendor.example/product_list.aspx";
        public static string DefaultRegisterProductUrl = "https://account.vendor.example/product_reg.aspx";
        public string RegisterProductUrl = "https://account.vendor.example/product_reg.aspx";
        public static string DefaultTechnicalAssistanceUrl = "http://vip.vendor.example/VIP2/Services/TechQuery";
        public string TechnicalAssistanceUrl = "http://vip.vendor.example/VIP2/Services/TechQuery";
        public static string DefaultRepairScheduleUrl = "http://am.eservice.vendor.example/rmaweb/*/search/rmCustomerQueryAction.do?id=YOUR_QUERY_ID&lang_code=en-us&user_type=end-user";
        /// <summary>
        /// The instance starting value differs from DefaultRepairScheduleUrl, so a null
        /// repairschedule argument keeps this value, not the static default.
        /// </summary>
        public string RepairScheduleUrl = "https://www.vendor.example/support/Repair-Status-Inquiry/";
        public static string DefaultPhoneServiceUrl = "https://www.vendor.example/support/Hotline/";
        /// <summary>
        /// Phone, online and repair reservation addresses start empty, unlike the three addresses
        /// above them, so they stay empty unless the constructor receives a non-null value.
        /// </summary>
        public string PhoneServiceUrl = "";
        public static string DefaultOnlineServiceUrl = "https://secure.livechatinc.com/licence/YOUR_LICENCE_ID/open_chat.cgi?groups=0";
        public string OnlineServiceUrl = "";
        public static string DefaultRepairReservationUrl = "http://vip.vendor.example/RCBooking/";
        public string RepairReservationUrl = "";

        public LocationService()
        {

        }

        /// <summary>
        /// A null address argument keeps the field's initial value, while an empty string replaces
        /// it. For example, passing null for phoneservice leaves PhoneServiceUrl empty, but passing
        /// null for myproduct leaves MyProductUrl at its non-empty initial value.
        /// </summary>
        public LocationService(string local, string iso3location, string language, string myproduct, string registerproduct,
            string technicalassistance, string repairschedule, string phoneservice,string onlineservice, string repairreservation)
        {
            // The three identity strings are assigned as given, with no null check, so null
            // arguments become null fields.
            ISO3Location = iso3location;
            Location = local;
            Language = language;
            if (myproduct != null)
                MyProductUrl = myproduct;
            if (registerproduct != null)
                RegisterProductUrl = registerproduct;
            if (technicalassistance != null)
                TechnicalAssistanceUrl = technicalassistance;
            if (repairschedule != null)
                RepairScheduleUrl = repairschedule;
            if (phoneservice != null)
                PhoneServiceUrl = phoneservice;
            if (onlineservice != null)
                OnlineServiceUrl = onlineservice;
            if (repairreservation != null)
                RepairReservationUrl = repairreservation;
        }
    }
}
