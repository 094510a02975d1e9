/*
 * Reads and writes live-chat widget data through stored procedures on the "DSN_WMS" connection and
 * reports each call's outcome through success and failure traps. GetLivechatSettings is the main
 * path. It loads a multi-table result, links survey fields into conditional chains and drops the
 * settings for blacklisted IPs or outside visible hours. It then calls GetWidgetTimezone and
 * GetLcOooMsg to fill in the out-of-office state and tries an IP-stack lookup. UpdateSurveyData
 * saves visitor answers one field at a time and stops at the first failure. The methods share no
 * state; each one opens its own DBFactory.
 */
using ELLERIX.SqlWrapper;
using SyvoRa.Classes;
using SyvoRa.Contract;
using SyvoRa.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using WebPMS.Config;

namespace SyvoRa.Data
{
    /// <summary>
    /// Most methods catch their own exceptions and send a failure trap, so callers see default or
    /// partial results rather than exceptions.
    /// </summary>
    public class APIInternalRepository : IAPIInternalRepository
    {
        /// <summary>
        /// Queues a forget-customer request and returns the procedure's OutVal. It returns 0 if
        /// anything throws, including a null customerId or actualCustId reaching ToLower.
        /// </summary>
        public int AddForgetCustomerRequest(int groupId, string customerId, string actualCustId, CustomerIdType customerIdType = CustomerIdType.EmailId, QueueStatus queueStatus = QueueStatus.Queued, string createdByUserId = "SYSTEM")
        {
            var val = 0;
            try
            {
                using (var cmd = new DBFactory("DSN_WMS"))
                {
                    cmd.AddInParam("GroupId", SqlType.Int, groupId);
                    cmd.AddInParam("EXPSRCTRIGGER", SqlType.Int, 2);
                    cmd.AddInParam("CustomerId", SqlType.NVarChar, 250, customerId.ToLower());
                    cmd.AddInParam("ACTUALCUSTOMERID", SqlType.NVarChar, 250, actualCustId.ToLower());
                    cmd.AddInParam("EMPTYNV250", SqlType.NVarChar, 250, string.Empty);
                    cmd.AddInParam("QueueStatus", SqlType.Int, (int)queueStatus);
                    cmd.AddInParam("REQBYUSERID", SqlType.VarChar, createdByUserId);
                    cmd.AddInParam("REQTIME", SqlType.DateTime, CustomTime.Get());
                    cmd.AddOutParam("OutVal", SqlType.Int, 4);
                    cmd.AddOutParam("ChatId", SqlType.Int, 4);
                    cmd.AddOutParam("AgentId", SqlType.VarChar, 100);

                    cmd.RunProc("spChat_ManageFCRequest_V2");

                    val = Convert.ToInt32(cmd.GetOutValue("OutVal"));
                }
                // This line is reached only when the procedure and the OutVal conversion both
                // succeeded.
                ChatGeneral.SendSuccessTrap(eTrapChat.DeQueueForgetCustomer, "SqlForgetCustomerActions.AddForgetCustomerRequest()", "spChat_ManageFCRequest_V2");
            }
            catch (Exception ex)
            {
                ChatGeneral.SendFailureTrap(ex, eTrapChat.DeQueueForgetCustomer, "SqlForgetCustomerActions.AddForgetCustomerRequest()", "spChat_ManageFCRequest_V2", "DSN_CHAT", null);
            }
            return val;
        }

        /// <summary>
        /// Returns the widget settings for a service key and host, or null. outVal carries the
        /// procedure's status; it starts at 100 and is overwritten once the procedure returns.
        /// </summary>
        public LivechatSettings GetLivechatSettings(string serviceKey, string host, string reqIPAddress, out int outVal)
        {
            LivechatSettings data = null;
            HttpWebResponse objresponse = null;
            outVal = 100;
            string resSource = "";
            try
            {
                DataSet dsResult;
                using (DBFactory DB = new DBFactory("DSN_WMS"))
                {
                    DB.AddInParam("SERVICEKEY", SqlType.VarChar, serviceKey);
                    DB.AddInParam("HOST", SqlType.VarChar, host);
                    DB.AddOutParam("OUTVAL", SqlType.Int, 4);

                    DB.RunProc("spChat_API_GetLivechatWebsiteSettings_V1", out dsResult, 5);
                    outVal = Convert.ToInt32(DB.GetOutValue("OUTVAL"));
                }
                // A status above 100 returns null straight away, so no success trap is sent on
                // this path.
                if (outVal > 100)
                {
                    return null;
                }

                // The result tables are read by position: 0 settings, 1 visible hours, 2
                // blacklisted IPs, 3 survey fields, 4 survey field options. If table 0 is empty,
                // null is returned.
                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    data = dsResult.Tables[0].Rows[0].MapData<LivechatSettings>();
                    data.VisibleHours.AddRange(dsResult.Tables[1].AsEnumerable().Select(x => x.MapData<WidgetVisibleHour>()));
                    data.BlacklistedIPs.AddRange(dsResult.Tables[2].AsEnumerable().Select(x => x.MapData<BlacklistedIP>()));

                    // The options are materialised once, and each survey field then takes the
                    // options whose field_id matches its id.
                    var surveyFieldOptions = dsResult.Tables[4].AsEnumerable().Select(x => x.MapData<SurveyFieldOption>()).ToList();
                    data.SurveyFields.AddRange(dsResult.Tables[3].AsEnumerable().Select(x =>
                    {
                        var surveyField = x.MapData<SurveyField>();
                        surveyField.options.AddRange(surveyFieldOptions.Where(y => y.field_id == surveyField.id));
                        return surveyField;
                    }));

                    // Fields that carry cond_field_id are linked in created_date order, and any
                    // field already absorbed into an earlier chain is skipped. Example: A points
                    // to B and B points to C. Processing A sets A→B→C and marks B and C, the loop
                    // then skips B, and only A stays at the top level.
                    foreach (SurveyField field in data.SurveyFields.Where(x => x.cond_field_id != null).OrderBy(x => x.created_date).ToArray())
                    {
                        if (!field.cond_processed)
                        {
                            BindConditionalField(field, data.SurveyFields);
                        }
                    }
                    // Fields used as conditional targets are removed from the top-level list, so
                    // each one appears only nested under the field that references it.
                    data.SurveyFields = data.SurveyFields.Where(x => !x.cond_processed).ToList();

                    VerifyIPRange verifyIP = null;
                    bool isBlockedIP = false;
                    // Each range bound and reqIPAddress go through IPAddress.Parse, so a malformed
                    // address throws into the outer catch. The loop stops at the first range that
                    // contains the request IP.
                    foreach (BlacklistedIP ipData in data.BlacklistedIPs)
                    {
                        verifyIP = new VerifyIPRange(System.Net.IPAddress.Parse(ipData.ip_range_start), System.Net.IPAddress.Parse(ipData.ip_range_end));
                        if (verifyIP.IsInRange(System.Net.IPAddress.Parse(reqIPAddress)))
                        {
                            isBlockedIP = true;
                            TextLog.Info("", "SyvoRaAPI", "GetLivechatSettings || ipRange: " + verifyIP + " ||isBlockedIP:" + isBlockedIP);
                            break;
                        }
                    }
                    if (!isBlockedIP)
                    {
                        // Visibility is judged in the widget's own time zone; the service key is
                        // passed as the app id.
                        var appTimeZ = GetWidgetTimezone(serviceKey);
                        var userTime = CustomTime.GetUserDateTime(appTimeZ, CustomTime.Get());
                        // The settings are hidden only when visible hours exist and none of them
                        // is active: matching weekday, status 1, and starttime ≤ now ≤ endtime.
                        // Example: on Tuesday at 10:30, a row with weekday 2, status 1 and hours
                        // 09:00–17:00 matches, so the settings are kept. With no rows at all, the
                        // widget is always visible.
                        if (data.VisibleHours.Count() > 0 && data.VisibleHours.Find(x => ((x.weekday == (int)userTime.DayOfWeek) && x.status == 1 && x.starttime <= userTime.TimeOfDay && x.endtime >= userTime.TimeOfDay)) == null)
                        {
                            //if doesn't have any hit then ignore the data
                            data = null;
                            TextLog.Info("", "SyvoRaAPI", "GetLivechatSettings ||VisibleHours");
                        }
                        else
                        {
                            //Fetch OOOMsg for Livechat
                            int res = 10;
                            // res starts at 10 and only changes if GetLcOooMsg reads OUTVAL, so a
                            // failed lookup matches neither branch and leaves OooMsg untouched.
                            var oooMsgData = GetLcOooMsg(serviceKey, (int)userTime.DayOfWeek, userTime.TimeOfDay.ToString(), host, ref res);
                            // Status 1 means out of office: the message template gets the row's
                            // start and end times substituted and agentAvail is forced to 0. Both
                            // branches assume the table has at least one row.
                            if (res == 1)
                            {
                                var buf = oooMsgData.Rows[0]["ooomsg"].ToString();
                                var stTime = oooMsgData.Rows[0]["starttime"].ToString();
                                var etTime = oooMsgData.Rows[0]["endtime"].ToString();

                                buf = buf.Replace("<stime>", stTime);
                                buf = buf.Replace("<etime>", etTime);
                                data.OooMsg.outoff_office_msg = buf;
                                data.OooMsg.agentAvail = 0;
                            }
                            else if (res == 2)
                            {
                                // Status 2 clears the message and takes agent availability from
                                // the row.
                                data.OooMsg.outoff_office_msg = string.Empty;
                                data.OooMsg.agentAvail = int.Parse(oooMsgData.Rows[0]["agentavail"].ToString());
                            }
                        }
                    }
                    else
                    {
                        data = null;
                    }

                    //Fetch Country & Location using IP stack and Provide Setting data
                    if (data != null)
                    {
                        // The blacklist is used only for the check above and is cleared so it is
                        // not part of the returned settings.
                        data.BlacklistedIPs = null;

                        // The IP lookup has its own try, so its failures are only logged and the
                        // settings are still returned.
                        try
                        {
                            TextLog.Info("", "GetLivechatSettings", "reqIPAddress-" + reqIPAddress);
                            var reqUrl = ConfigHandler.GetConfigValue("IPSTACKURL");
                            if (!string.IsNullOrEmpty(reqUrl))
                            {
                                // The configured URL has its "##IP##" placeholder replaced by the
                                // request IP.
                                reqUrl = reqUrl.Replace("##IP##", reqIPAddress);
                            }

                            objresponse = MakeWebRequest.DoJsonPost(reqUrl, string.Empty, null, "SyvoRaAPI-FetchIPData", ref resSource);
                            // A response is used only when it is non-null, has a non-empty body
                            // and returns HTTP 200.
                            if (objresponse != null && !String.IsNullOrEmpty(resSource) &&
                                objresponse.StatusCode == HttpStatusCode.OK)
                            {

                                data.IpStackData = JsonConvert.DeserializeObject<SyvoRa.Model.IpStackInfo>(resSource);

                                // Lookup data for an IP other than the requester's is discarded.
                                if (data.IpStackData.ip.ToString() != reqIPAddress)
                                {
                                    data.IpStackData = null;
                                }
                            }
                            else
                            {
                                TextLog.Info("", "SyvoRaAPI", "IPStack -response ERR::" + resSource);
                            }
                        }
                        catch (Exception ex)
                        {
                            TextLog.Error("", "SyvoRaAPI", "IPStack -calling URL ERR::" + ex.Message);
                        }
                    }
                }

                // This trap is also sent when the settings were nulled for a blacklist or
                // visible-hours reason.
                DataUtil.SendSuccessTrap(eTrapApi.GetLivechatSettings, "SqlChatRTD.GetLivechatSettings()", "spChat_API_GetLivechatWebsiteSettings_V1");
            }
            catch (Exception ex)
            {
                // Any exception in the outer try ends here, and the method returns whatever data
                // held at that moment.
                DataUtil.SendFailureTrap(ex, eTrapApi.GetLivechatSettings, "SqlChatRTD.GetLivechatSettings()", "spChat_API_GetLivechatWebsiteSettings_V1", "DSN_CHAT", null);
            }
            return data;
        }

        /// <summary>
        /// Walks the chain of conditional fields, linking each field to its target and marking the
        /// target as processed. Single throws unless exactly one field has the referenced id.
        /// </summary>
        private static void BindConditionalField(SurveyField field, List<SurveyField> surveyFields)
        {
            SurveyField targetField = surveyFields.Single(x => x.id == field.cond_field_id);
            field.ConditionalField = targetField;
            targetField.cond_processed = true;

            if (targetField.cond_field_id != null)
            {
                BindConditionalField(targetField, surveyFields);
            }
        }

        /// <summary>
        /// Saves each answer in list order and stops at the first one that fails. It returns the
        /// failing field, or null when all succeed or the list is empty. A null list throws.
        /// </summary>
        public SurveyFieldData UpdateSurveyData(string browserThumbprint, string threadId, string socialId, List<SurveyFieldData> fieldsData)
        {
            var i = 0;
            var result = true;
            SurveyFieldData fieldData = null;
            for (; i < fieldsData.Count; i++)
            {
                //Update
                fieldData = fieldsData[i];

                // Name fields and profile email fields update the customer's name or email; every
                // other field goes to the survey-data overload.
                if (fieldData.field_type == FieldType.Name || (fieldData.field_type == FieldType.Email && fieldData.is_profile_type))
                {
                    result = UpdateNameOrEmail(browserThumbprint, threadId, socialId, fieldData);
                    //update it to the customer table
                }
                else
                {
                    //update the survey details
                    result = UpdateSurveyData(browserThumbprint, threadId, socialId, fieldData);
                }

                //In case of false
                if (!result) break;
            }

            if (result)
                return null;

            return fieldData;
        }

        /// <summary>
        /// Returns false when OUTVAL is above 100 or the call throws. The early return inside the
        /// using block skips the success trap.
        /// </summary>
        private bool UpdateNameOrEmail(string browserThumbprint, string threadId, string socialId, SurveyFieldData fieldData)
        {
            var outval = 100;

            try
            {
                using (var DBf = new DBFactory("DSN_WMS"))
                {
                    DBf.AddInParam("APPID", SqlType.VarChar, 200, socialId);
                    DBf.AddInParam("BROWSERTHUBPRINT", SqlType.NVarChar, 200, browserThumbprint);
                    DBf.AddInParam("THREADID", SqlType.NVarChar, 2000, threadId);
                    // ISNAME is true for a name field and false for a profile email, so one
                    // procedure handles both.
                    DBf.AddInParam("ISNAME", SqlType.Bit, (fieldData.field_type == FieldType.Name));
                    DBf.AddInParam("VALUE", SqlType.NVarChar, 250, fieldData.value);

                    DBf.AddOutParam("OUTVAL", SqlType.Int, 4);
                    DBf.RunProc("spChat_UpdateLCEmailOrName_V1");
                    outval = Convert.ToInt32(DBf.GetOutValue("OUTVAL"));

                    if (outval > 100)
                    {
                        return false;
                    }
                }
                DataUtil.SendSuccessTrap(eTrapApi.UpdateNameOrEmail, "APIInternalRepository.UpdateNameOrEmail()", "spChat_UpdateLCEmailOrName_V1");
            }
            catch (Exception ex)
            {
                DataUtil.SendFailureTrap(ex, eTrapApi.UpdateNameOrEmail, "APIInternalRepository.UpdateNameOrEmail()", "spChat_UpdateLCEmailOrName_V1", "DSN_CHAT", null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same contract as UpdateNameOrEmail, but it stores the field by name and flags whether it
        /// is profile data.
        /// </summary>
        private bool UpdateSurveyData(string browserThumbprint, string threadId, string socialId, SurveyFieldData fieldData)
        {
            var outval = 100;

            try
            {
                using (var DBf = new DBFactory("DSN_WMS"))
                {
                    DBf.AddInParam("APPID", SqlType.VarChar, 200, socialId);
                    DBf.AddInParam("BROWSERTHUBPRINT", SqlType.NVarChar, 200, browserThumbprint);
                    DBf.AddInParam("THREADID", SqlType.NVarChar, 2000, threadId);
                    DBf.AddInParam("ISPROFILEDATA", SqlType.Bit, fieldData.is_profile_type);
                    // The field name parameter is declared 30 characters long, while the value is
                    // 250.
                    DBf.AddInParam("FIELDNAME", SqlType.NVarChar, 30, fieldData.name);
                    DBf.AddInParam("VALUE", SqlType.NVarChar, 250, fieldData.value);

                    DBf.AddOutParam("OUTVAL", SqlType.Int, 4);
                    DBf.RunProc("spChat_LCSurveyData_V1");
                    outval = Convert.ToInt32(DBf.GetOutValue("OUTVAL"));

                    if (outval > 100)
                    {
                        return false;
                    }
                }
                DataUtil.SendSuccessTrap(eTrapApi.UpdateSurveyData, "APIInternalRepository.UpdateSurveyData()", "spChat_LCSurveyData_V1");
            }
            catch (Exception ex)
            {
                DataUtil.SendFailureTrap(ex, eTrapApi.UpdateSurveyData, "APIInternalRepository.UpdateSurveyData()", "spChat_LCSurveyData_V1", "DSN_CHAT", null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the time-zone string that the procedure writes to RETVAL. It returns an empty
        /// string if the call throws before RETVAL is read.
        /// </summary>
        public string GetWidgetTimezone(string appId)
        {
            var strRes = string.Empty;
            const string sqlSP = "SPCHAT_API_GETWEBCHAT_TIMEZONE_V1";
            const string sqlAct = "SqlProfileActions.GetWidgetTimezone()";
            try
            {
                using (DBFactory DB = new DBFactory("DSN_WMS"))
                {
                    DB.AddInParam("APPID", SqlType.VarChar, appId);
                    DB.AddInOutParam("RETVAL", SqlType.VarChar, 200, strRes);
                    DB.RunProc(sqlSP);
                    strRes = DB.GetOutValue("RETVAL").ToString();
                }
                DataUtil.SendSuccessTrap(eTrapApi.GetWidgetTimezone, sqlAct, sqlSP);
            }
            catch (System.Exception ex)
            {
                DataUtil.SendFailureTrap(ex, eTrapApi.GetWidgetTimezone, sqlAct, sqlSP, "DSN_CHAT", null);
            }
            return strRes;
        }

        /// <summary>
        /// Returns the out-of-office table and writes the procedure status to iRes. On an
        /// exception, iRes keeps the caller's value and the returned table is the empty one created
        /// here.
        /// </summary>
        public DataTable GetLcOooMsg(string serviceKey, int day, string userTime, string host, ref int iRes)
        {
            var dtOooMsg = new DataTable();
            const string sqlSP = "SPCHAT_GETLCOOOMSG_V2";
            const string sqlAct = "SqlProfileActions.GetLcOooMsg()";
            try
            {
                using (DBFactory DB = new DBFactory("DSN_WMS"))
                {
                    DB.AddInParam("SERVICEKEY", SqlType.VarChar, serviceKey);
                    DB.AddInParam("DAY", SqlType.Int, day);
                    // The time of day arrives as a string and is passed as a DateTime parameter.
                    DB.AddInParam("USERTIME", SqlType.DateTime, userTime);
                    DB.AddInParam("HOST", SqlType.VarChar, host);
                    DB.AddOutParam("OUTVAL", SqlType.Int, 10);
                    DB.RunProc(sqlSP, out dtOooMsg);
                    iRes = int.Parse(DB.GetOutValue("OUTVAL").ToString());
                }
                DataUtil.SendSuccessTrap(eTrapApi.GetLcOooMsg, sqlAct, sqlSP);
            }
            catch (Exception ex)
            {
                DataUtil.SendFailureTrap(ex, eTrapApi.GetLcOooMsg, sqlAct, sqlSP, "DSN_CHAT", null);
            }
            return dtOooMsg;
        }
    }
}
