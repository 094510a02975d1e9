/*
 * Models live chat widget settings as plain data: appearance and texts, visible hours, blocked IP
 * ranges, survey fields with options and conditions, visitor IP lookup data and an out-of-office
 * message. Member names are the JSON keys as written, since no JsonProperty renames them.
 * Constructors create the collections and the out-of-office object so they serialize as empty
 * rather than null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class LivechatSettings
    {
        /// <summary>
        /// IpStackData is not created here and stays null until assigned.
        /// </summary>
        public LivechatSettings()
        {
            VisibleHours = new List<WidgetVisibleHour>();
            BlacklistedIPs = new List<BlacklistedIP>();
            SurveyFields = new List<SurveyField>();
            OooMsg = new OutOfOfficeMsg();
        }
        public string appid { get; set; }

        public string clientkey { get; set; }

        public string button_shape { get; set; }

        public string button_color { get; set; }

        public string headertext { get; set; }

        public string bylinetext { get; set; }

        public string buttontext { get; set; }

        public string widgetcolor { get; set; }

        /// <summary>
        /// Nullable flags and numbers let an absent setting stay null instead of reading as false
        /// or 0.
        /// </summary>
        public bool? isemojienable { get; set; }

        public string name { get; set; }

        public string site_url { get; set; }

        public int? wt_type { get; set; }

        public bool? wt_type_enabled { get; set; }

        public string text_color { get; set; }

        public string logo_path { get; set; }

        public bool? visble_on_wh { get; set; }

        public List<WidgetVisibleHour> VisibleHours { get; set; }
        public List<BlacklistedIP> BlacklistedIPs { get; set; }
        public List<SurveyField> SurveyFields { get; set; }

        public IpStackInfo IpStackData { get; set; }
        public OutOfOfficeMsg OooMsg { get; set; }
    }

    public class WidgetVisibleHour
    {
        public int weekday { get; set; }

        /// <summary>
        /// Nullable, so a weekday entry can lack a start or end time.
        /// </summary>
        public TimeSpan? starttime { get; set; }

        public TimeSpan? endtime { get; set; }

        public int status { get; set; }
    }

    public class BlacklistedIP
    {
        public string ip_range_start { get; set; }

        public string ip_range_end { get; set; }
    }

    public class SurveyField
    {
        public SurveyField()
        {
            options = new List<SurveyFieldOption>();
        }

        public long id { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        public bool is_profile_type { get; set; }

        public int field_type { get; set; }

        public int data_type { get; set; }

        public bool is_mandatory { get; set; }

        [JsonIgnore]
        public long? cond_field_id { get; set; }

        /// <summary>
        /// cond_field_id holds the raw id and is hidden; ConditionalField carries the referenced
        /// field itself, so one SurveyField can nest another in JSON.
        /// </summary>
        public SurveyField ConditionalField { get; set; }

        /// <summary>
        /// The @ prefix allows the C# keyword as a name; the member and its JSON key are plain
        /// "operator".
        /// </summary>
        public int? @operator { get; set; }

        public string value { get; set; }

        public int status { get; set; }

        public List<SurveyFieldOption> options { get; set; }

        public DateTime created_date { get; set; }

        /// <summary>
        /// Hidden from JSON, so it never leaves or enters through serialized data.
        /// </summary>
        [JsonIgnore]
        public bool cond_processed { get; set; }
    }

    public class SurveyFieldOption
    {
        /// <summary>
        /// Hidden, so an option appears in JSON only as name and value.
        /// </summary>
        [JsonIgnore]
        public long field_id { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    public class Error
    {
        public int code { get; set; }
        public string type { get; set; }
        public string info { get; set; }

      /// <summary>
      /// Sets nothing; every member keeps its default until assigned.
      /// </summary>
      public Error()
      {

      }
    }

    public class Location
    {
        public string country_flag { get; set; }
    }

    public class IpStackInfo
    {
        public string ip { get; set; }
        public string country_name { get; set; }
        public string city { get; set; }
        public bool success { get; set; }
        public Error error { get; set; }
        public Location location { get; set; }
    }

    public class OutOfOfficeMsg
    {
        public string outoff_office_msg { get; set; }
        public int agentAvail { get; set; }
    }

    public class SurveyFieldData
    {
        public string name { get; set; }

        public long id { get; set; }

        public bool is_profile_type { get; set; }

        public bool is_conditional { get; set; }

        public string value { get; set; }
        /// <summary>
        /// Unlike SurveyField, field_type here is the FieldType enum rather than an int.
        /// </summary>
        public FieldType field_type { get; set; }
    }
}
