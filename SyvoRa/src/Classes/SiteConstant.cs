/*
 * Holds shared settings as public static fields: .NET custom date and time format strings, a
 * default company code, and the DSN_WMS and DSN_CHAT names that repository code passes to
 * DBFactory and to failure traps.
 */
namespace SyvoRa.Classes
{
    public static class SiteConstant
    {
        public static string DateFormat = "dd-MMM-yyyy";
        public static string DateFormat2 = "dd/MM/yyyy";
        public static string DateNumFormat = "dMyyyy";
        public static string TimeFormat = "hhmmsstt";
        public static string DateTimeFormat = "dd-MMM-yyyy H:mm";
        public static string DateTimeFormatFull = "dd-MMM-yyyy H:mm:ss";
        public static string DateTimeFormat12 = @"dd/MM/yyyy hh\:mm tt";
        /// <summary>
        /// Built once when the class initialises, from DateFormat declared above it, giving
        /// "dd-MMM-yyyy HH:mm:ss". Assigning a new DateFormat later at run time does not change
        /// this value.
        /// </summary>
        public static string DateTimeFormat24 = string.Format("{0} HH:mm:ss", DateFormat);
        public static string DateTimeFormatSQL = @"dd/MM/yyyy";
        public static string DefaultCompanyCode = "webpms";
        public static string DSN_WMS = "DSN_WMS";
        public static string DSN_CHAT = "DSN_CHAT";
        public static string MailDateFormat = @"dd MMM yyyy\, ddd\.";
        public static string ReportDateFormat = @"dd MMM yyyy";
    }
}
