/*
 * Runs chat and team stored procedures through DBFactory and turns their output parameters or
 * result sets into booleans, ids, DataSets or model objects. Most methods open their own DBFactory
 * in a using block, add named input and output parameters, run one procedure, read the results and
 * then send a success trap. On an exception they send a failure trap and, except in GetChatInfo,
 * rethrow. GetChats instead builds a SQL text and hands paging and filtering to
 * DataUtil.GetPaginatedData. No state is kept between calls, so the methods have no required call
 * order.
 */
namespace SyvoRa.Data
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using ELLERIX.SqlWrapper;

	using SyvoRa.Classes;
	using SyvoRa.Contract;
	using SyvoRa.Model;

    using Newtonsoft.Json;

    using WebPMS.Config;
    using WebPMS.Classes;

    public class ChatRepository : IChatRepository
    {
        #region Public Methods
        /// <summary>
        /// CheckTeamAsset
        /// </summary>
        /// <param name="groupid">group id</param>
        /// <param name="teamId">team id</param>
        /// <param name="channelId">channel id</param>
        /// <param name="assetId">asset id</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CheckTeamAsset(int groupid, int teamId, int channelId, string assetId)
        {
            var blVal = false;
            try
            {
                using (var Idb = new DBFactory("DSN_WMS"))
                {
                    // Parameter names are plain strings and must match the procedure's own
                    // parameter names; the int ids are all sent as BigInt.
                    Idb.AddInParam("GROUPID", SqlType.BigInt, groupid);
                    Idb.AddInParam("TeamId", SqlType.BigInt, teamId);
                    Idb.AddInParam("channelId", SqlType.BigInt, channelId);
                    Idb.AddInParam("ASSETID", SqlType.DBString, assetId);
                    Idb.AddOutParam("retval", SqlType.BigInt, 1);
                    Idb.RunProc("SPCHAT_API_CheckAssetDetails_V1");
                    // Gives true only when retval comes back as exactly 1; any other value, such
                    // as 0 or 2, gives false.
                    blVal = (int)Idb.GetOutValue("retval") == 1 ? true : false;
                }

                // Sent after the using block closes, so a success trap is recorded only once the
                // procedure has run and retval has been read without an exception.
                DataUtil.SendSuccessTrap(eTrapApi.GetAgents, "ChatRepository.CheckTeamAsset()", "SPCHAT_API_CheckAssetDetails_V1");
            }
            catch (Exception exp)
            {
                DataUtil.SendFailureTrap(exp, eTrapApi.GetAgents, "ChatRepository.CheckTeamAsset()", "SPCHAT_API_CheckAssetDetails_V1", "DSN_CHAT");
                // A bare throw keeps the original stack trace, so the caller sees the database
                // error instead of a default false.
                throw;
            }

            return blVal;
        }

        /// <summary>
        /// The GetTeamDetails
        /// </summary>
        /// <param name="teamid">teamid</param>
        /// <param name="userGroupId">userGroupId</param>
        /// <returns>
        /// The <see cref="DataSet"/>.
        /// </returns>
        public DataSet GetTeamDetails(int teamid, int userGroupId)
        {
            // The procedure name and method name are held in locals so the success and failure
            // traps report the same values.
            var strProc = "SPCHAT_API_GET_TEAMDEATILS_V1";
            var ApiMethodName = "ChatRepository.GetTeamDetails";
            var dsData = new DataSet();
            try
            {
                using (var Idb = new DBFactory("DSN_WMS"))
                {
                    Idb.AddInParam("TEAMID", SqlType.BigInt, teamid);
                    Idb.AddInParam("USERGRPID", SqlType.BigInt, userGroupId);
                    // RunProc assigns dsData through the out parameter, so the DataSet created at
                    // its declaration is replaced by the one the procedure fills.
                    Idb.RunProc(strProc, out dsData, 2);
                }

                DataUtil.SendSuccessTrap(eTrapApi.GetAgents, ApiMethodName, strProc);
            }
            catch (Exception exp)
            {
                DataUtil.SendFailureTrap(exp, eTrapApi.GetAgents, ApiMethodName, strProc, "DSN_CHAT");
                throw;
            }

            return dsData;
        }
        
		/// <summary>
		/// CheckTeamTags
		/// </summary>
		/// <param name="teamId">team id</param>
		/// <param name="tags">tags</param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public bool CheckTeamTags(int teamId, string tags)
        {
            var blVal = false;
            try
            {
                using (var Idb = new DBFactory("DSN_WMS"))
                {
                    Idb.AddInParam("TEAMID", SqlType.BigInt, teamId);
                    Idb.AddInParam("tags", SqlType.Text, tags);
                    Idb.AddOutParam("retval", SqlType.BigInt, 1);
                    Idb.RunProc("SPCHAT_API_Checkteamtags_V1");
                    // True only when retval is greater than 1; a retval of 0 or 1 gives false,
                    // whereas CheckTeamAsset tests for exactly 1.
                    blVal = (int)Idb.GetOutValue("retval") > 1 ? true : false;
                }

                DataUtil.SendSuccessTrap(eTrapApi.GetAgents, "ChatRepository.CheckTeamTags()", "SPCHAT_API_Checkteamtags_V1");
            }
            catch (Exception exp)
            {
                DataUtil.SendFailureTrap(exp, eTrapApi.GetAgents, "ChatRepository.CheckTeamTags()", "SPCHAT_API_Checkteamtags_V1", "DSN_CHAT");
                throw;
            }

            return blVal;
        }

		/// <summary>
		/// AddChatTags
		/// </summary>
		/// <param name="teamId">team id</param>
		/// <param name="chatId">chat id</param>
		/// <param name="tags">tags</param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public bool AddChatTags(int teamId, string chatId, string tags)
        {
            var blVal = false;
            try
            {
                using (var Idb = new DBFactory("DSN_WMS"))
                {
                    Idb.AddInParam("TEAMID", SqlType.BigInt, teamId);
                    Idb.AddInParam("CHATID", SqlType.Char, chatId);
                    Idb.AddInParam("tags", SqlType.Text, tags);
                    // reqdate is taken from CustomTime.Get() on this side and sent with the tags,
                    // not set by the procedure itself.
                    Idb.AddInParam("reqdate", SqlType.DBTimestamp, CustomTime.Get());
                    Idb.AddOutParam("retval", SqlType.BigInt, 1);
                    Idb.RunProc("SPCHAT_API_addchattags_V1");
                    // Any retval of 1 or more counts as success and 0 or a negative value as
                    // failure; for example, a retval of 3 returns true.
                    blVal = (int)Idb.GetOutValue("retval") < 1 ? false : true;
                }

                DataUtil.SendSuccessTrap(eTrapApi.AddChatTags, "ChatRepository.AddChatTags()", "SPCHAT_API_addchattags_V1");
            }
            catch (Exception exp)
            {
                DataUtil.SendFailureTrap(exp, eTrapApi.AddChatTags, "ChatRepository.AddChatTags()", "SPCHAT_API_addchattags_V1", "DSN_CHAT");
                throw;
            }

            return blVal;
        }
        
		/// <summary>
		/// The GetChats
		/// </summary>
		/// <param name="teamId">The teamId<see cref="int"/></param>
		/// <param name="pageSize">The pageSize<see cref="int"/></param>
		/// <param name="page">The page<see cref="int"/></param>
		/// <param name="queryDataCol">The queryDataCol<see cref="Dictionary{string, object}"/></param>
		/// <param name="filtrationQuery">The filtrationQuery<see cref="string"/></param>
		/// <returns>The <see cref="ChatList"/></returns>
		public ChatList GetChats(
            int teamId,
            int pageSize,
            int page = 1,
            Dictionary<string, object> queryDataCol = null, string filtrationQuery = null)
        {
            var resData = new ChatList();
            // {0} receives the team id and {1} an optional extra OR clause on meta names. Tag
            // names are joined with a leading '|', and STUFF(...,1,1,'') cuts the first one, so
            // tags a and b give '|a|b' and then 'a|b'. totalcount=count(1) over() puts the count
            // of all rows from the inner query on every row.
            var unFilteredQuery = @"SELECT A.*, totalcount=count(1) over() FROM (SELECT A.convid chatid,
                            A.aliaschatid aliasid,
                            A.date_create createdat,
                            A.date_update updatedat,
                            A.[status] cstatus,
                            A.channelid,
                            C.customerid,
                            A.mobileno DestinationId,
                            A.agentid Assignee,
                            tagdetails=STUFF((
                                SELECT '|' + T1.tagname
	                            FROM dbo.tbl_chat_tags(NOLOCK) CT1
	                            INNER JOIN dbo.tbl_tags(NOLOCK) T1 ON  CT1.tagid=T1.tagid
	                            WHERE CT1.chatid = A.chatid AND T1.parentid=A.chatgrpid AND T1.[status]=1
                                FOR XML PATH('')), 1, 1,''),
                            assetid=(select id from dbo.fnGetAssetDetails(A.channelid, A.groupid, A.socialid)),
                            assetname=(select [name] from dbo.fnGetAssetDetails(A.channelid, A.groupid, A.socialid)),
                            chatmetadetails=STUFF((
                            SELECT '{{{{|}}}}' + LM.metaname+'{{{{^}}}}'+LM.metavalue
	                        FROM dbo.tbl_chat_list_meta(NOLOCK) LM
	                        WHERE LM.chatid = A.chatid
                            AND (EXISTS(SELECT TOP 1 1
                                        FROM dbo.TBL_CHAT_SYSTEM_PARAMS SP
                                        WHERE SP.teamid=A.chatgrpid AND SP.[NAME]=LM.metaname) {1})
	                        ORDER BY LM.createddate
                            FOR XML PATH('')), 1, 5,'')
                            FROM dbo.tbl_chat_list(NOLOCK) A
                            INNER JOIN dbo.tbl_chat_customer_meta(NOLOCK) B ON A.mobileno=B.accountid AND A.chatgrpid=B.teamid
                            INNER JOIN dbo.tbl_chat_customer_profile(nolock) C ON C.id=B.profileid
                            WHERE A.chatgrpid={0}) A ";
            // Formatting also halves the literal braces, so '{{{{|}}}}' becomes '{{|}}', five
            // characters, the length the meta STUFF(...,1,5,'') removes from the front. With
            // teamId 42 and CustomMeta 'x','y' the filter reads A.chatgrpid=42 and the EXISTS test
            // gains OR LM.metaname IN ('x','y'); with CustomMeta null or empty, {1} becomes
            // nothing.
            var unFilteredParams = string.Format(unFilteredQuery, teamId,
                !string.IsNullOrEmpty(DataUtil.CustomMeta) ? string.Format("OR LM.metaname IN ({0})", DataUtil.CustomMeta) : string.Empty);
            // Sorts the newest chats first by createdat, the alias the inner query gives
            // date_create; the outer query keeps the alias A.
            var sortingCol = " order by A.createdat desc";
            // Paging, the caller's query values and the filtration text are all applied inside
            // DataUtil.GetPaginatedData; page defaults to 1, and queryDataCol and filtrationQuery
            // default to null.
            var dtData = DataUtil.GetPaginatedData(teamId, page, pageSize, unFilteredParams, sortingCol, queryDataCol, filtrationQuery);
            // Each row is mapped to a ChatBasic and appended to the list ChatList already holds.
            // GetChats has no try block, so errors reach the caller with no trap sent.
            resData.Chats.AddRange(dtData.AsEnumerable().Select(x => DataUtil.MapData<ChatBasic>(x)));

            return resData;
        }
        
		/// <summary>
		/// The UpdatechatStatus
		/// </summary>
		/// <param name="teamId">The teamId<see cref="int"/></param>
		/// <param name="convid">The convid<see cref="string"/></param>
		/// <param name="chatInfo">The chatInfo<see cref="UpdateChatDetails"/></param>
		/// <param name="chatId">The chatId<see cref="long"/></param>
		/// <param name="prevStatus">The prevStatus<see cref="int"/></param>
		/// <param name="prevAgentUserid">The prevAgentUserid<see cref="string"/></param>
		/// <param name="prevTags">The prevTags<see cref="string"/></param>
		/// <returns>The <see cref="int"/></returns>
		public int UpdatechatStatus(int teamId, string convid, UpdateChatDetails chatInfo, out long chatId, out int prevStatus, out string prevAgentUserid, out string prevTags)
        {
            // Out parameters are set first because C# requires them to be assigned before return.
            // prevTags is only set after the procedure runs, which compiles because every failure
            // path rethrows.
            chatId = 0;
            prevStatus = 0;
            prevAgentUserid = "";
            int retVal = 0;
            try
            {
                using (var Idb = new DBFactory("DSN_WMS"))
                {
                    Idb.AddInParam("TEAMID", SqlType.BigInt, teamId);
                    Idb.AddInParam("convid", SqlType.DBString, convid);
                    Idb.AddInParam("aliaschatid", SqlType.DBString, chatInfo.AliasId);
                    Idb.AddInParam("assigne", SqlType.DBString, chatInfo.Assignee);
                    // The status is sent as CStatus.GetHashCode(), not as its name.
                    Idb.AddInParam("status", SqlType.BigInt, chatInfo.CStatus.GetHashCode());
                    // Tags go as one comma-joined string, so ["a","b"] becomes "a,b"; a null or
                    // empty list sends an empty string.
                    Idb.AddInParam("tags", SqlType.Text, chatInfo.Tags != null && chatInfo.Tags.Count > 0 ? string.Join(",", chatInfo.Tags.ToArray()) : string.Empty);
                    Idb.AddInParam("reqdate", SqlType.DBTimestamp, CustomTime.Get());
                    Idb.AddOutParam("retval", SqlType.BigInt, 1);
                    Idb.AddOutParam("chatId", SqlType.Char, 100);
                    Idb.AddOutParam("prevStatus", SqlType.BigInt, 1);
                    Idb.AddOutParam("prevAgentUserid", SqlType.BigInt, 1);
                    Idb.AddOutParam("prevtags", SqlType.Text, 1000);

                    Idb.RunProc("SPCHAT_API_updatechatstatus_V1");
                    retVal = Convert.ToInt32(Idb.GetOutValue("retval"));
                    prevStatus = Convert.ToInt32(Idb.GetOutValue("prevStatus"));
                    // Parsed through its string form, so a value that is not a whole number makes
                    // Convert.ToInt64 throw, and the catch traps and rethrows it.
                    chatId = Convert.ToInt64(Idb.GetOutValue("chatId").ToString());
                    // Declared as BigInt above but handed to the caller as its string form.
                    prevAgentUserid = Idb.GetOutValue("prevAgentUserid").ToString();
                    prevTags = Idb.GetOutValue("prevtags").ToString();
                }

                DataUtil.SendSuccessTrap(eTrapApi.UpdatechatStatus, "ChatRepository.UpdatechatStatus()", "SPCHAT_API_updatechatstatus_V1");
            }
            catch (Exception exp)
            {
                DataUtil.SendFailureTrap(exp, eTrapApi.UpdatechatStatus, "ChatRepository.UpdatechatStatus()", "SPCHAT_API_updatechatstatus_V1", "DSN_CHAT");
                throw;
            }

            return retVal;
        }
        
		/// <summary>
		/// The GetChatIdByConvid
		/// </summary>
		/// <param name="teamId">The teamId<see cref="int"/></param>
		/// <param name="convid">The convid<see cref="string"/></param>
		/// <returns>The <see cref="long"/></returns>
		public long GetChatIdByConvid(int teamId, string convid)
        {
            // A failure never returns this 0, because every exception is rethrown after the trap.
            long chatId = 0;
            try
            {
                using (var Idb = new DBFactory("DSN_WMS"))
                {
                    Idb.AddInParam("TEAMID", SqlType.BigInt, teamId);
                    Idb.AddInParam("convid", SqlType.DBString, convid);
                    Idb.AddOutParam("retval", SqlType.Char, 100);
                    Idb.RunProc("SPCHAT_API_GETCHATIDBYCONVID_V1");
                    chatId = (long)Idb.GetOutValue("retval");
                }

                DataUtil.SendSuccessTrap(eTrapApi.GetChatIdByConvid, "ChatRepository.GetChatIdByConvid()", "SPCHAT_API_GETCHATIDBYCONVID_V1");
            }
            catch (Exception exp)
            {
                DataUtil.SendFailureTrap(exp, eTrapApi.GetChatIdByConvid, "ChatRepository.GetChatIdByConvid()", "SPCHAT_API_GETCHATIDBYCONVID_V1", "DSN_CHAT");
                throw;
            }

            return chatId;
        }

		/// <summary>
		/// The GetChatDetails
		/// </summary>
		/// <param name="teamId">teamId</param>
		/// <param name="chatId">chatId</param>
		/// <returns>
		/// The <see cref="ChatDetailed"/>.
		/// </returns>
		public ChatDetailed GetChatDetails(int teamId, string chatId)
        {
            try
            {
                // Table 0 is read as the chat header row and table 1 as its messages.
                DataSet dsChatRes;
                using (var Idb = new DBFactory("DSN_WMS"))
                {
                    Idb.AddInParam("TEAMID", SqlType.BigInt, teamId);
                    Idb.AddInParam("CONVID", SqlType.VarChar, chatId);
                    Idb.RunProc("spChat_API_GetChatDetails_V1", out dsChatRes, 2);
                }

                // No header row means no chat is returned; null comes back before any success trap
                // is sent.
                if (dsChatRes.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                var resChat = DataUtil.MapData<ChatDetailed>(dsChatRes.Tables[0].Rows[0]);
                // AddRange enumerates the Select at once, so every message is mapped inside the
                // try and a mapping error goes through the failure trap.
                resChat.Messages.AddRange(dsChatRes.Tables[1].AsEnumerable().Select(x =>
                {
                    var resMessage = DataUtil.MapData<ChatMessageDetailed>(x);
                    // Parsed from the raw Type before Type is overwritten below. A Type that is
                    // not a ChatType name makes Enum.Parse throw ArgumentException, which fails
                    // the whole call.
                    var messageType = (ChatType)Enum.Parse(typeof(ChatType), resMessage.Type);

                    if (messageType == ChatType.status)
                    {
                        // Status messages get their text rebuilt by ChatGeneral from type, text,
                        // agent and timestamp.
                        resMessage.Text = ChatGeneral.GetChatTypeCompleteMessage(resMessage.Type, resMessage.Text, resMessage.Agent, resMessage.Timestamp, string.Empty);
                    }

                    // Type is replaced by the lower-cased name of the value DataUtil.MessageType
                    // gives for the parsed ChatType.
                    resMessage.Type = DataUtil.MessageType(messageType).ToString().ToLower();

                    if (!string.IsNullOrEmpty(resMessage.AttachmentUrl))
                    {
                        if (messageType == ChatType.photo)
                        {
                            // Only for photos, every occurrence of the ATTCHMENT_PATH config text
                            // in the URL is replaced with ATTCHMENT_VIRTUAL; other types keep
                            // their stored URL.
                            resMessage.AttachmentUrl = resMessage.AttachmentUrl.Replace(ConfigHandler.GetConfigValue("ATTCHMENT_PATH"), ConfigHandler.GetConfigValue("ATTCHMENT_VIRTUAL"));
                        }

                        // An attachment object is built only when a URL exists, so messages
                        // without one leave Attachment unset.
                        resMessage.Attachment = new ChatAttachment()
                        {
                            Type = resMessage.AttachmentType,
                            Url = resMessage.AttachmentUrl,
                        };
                    }

                    if (!string.IsNullOrEmpty(resMessage.Sender))
                    {
                        // Signature is set only when Sender has text.
                        resMessage.Signature = new MessageSignature()
                        {
                            Sender = resMessage.Sender
                        };
                    }

                    return resMessage;
                }));

                DataUtil.SendSuccessTrap(eTrapApi.GetChatDetails, "ChatRepository.GetChatDetails()", "spChat_API_GetChatDetails_V1");

                return resChat;
            }
            catch (Exception exp)
            {
                DataUtil.SendFailureTrap(exp, eTrapApi.GetChatDetails, "ChatRepository.GetChatDetails()", "spChat_API_GetChatDetails_V1", "DSN_CHAT");
                throw;
            }
		}

		/// <summary>
		/// The GetChatInfo
		/// </summary>
		/// <param name="convId">convId</param>
		/// <param name="teamId">teamId</param>
		/// <param name="iRes">iRes</param>
		/// <returns>
		/// The <see cref="DataTable"/>.
		/// </returns>
		public DataTable GetChatInfo(string convId, int teamId, ref int iRes)
        {
            var dt = new DataTable();
            try
            {
                // Runs on the DSN_CHAT connection rather than DSN_WMS.
                using (var Idb = new DBFactory("DSN_CHAT"))
                {
                    Idb.AddInParam("CONVID", SqlType.DBString, convId);
                    Idb.AddInParam("TEAMID", SqlType.BigInt, teamId);
                    Idb.AddOutParam("RETVAL", SqlType.BigInt, 10);
                    Idb.RunProc("SPCHAT_API_GET_CHATDEATILS_V1", out dt);
                    // iRes is written through ref only after the procedure succeeds; on failure it
                    // keeps whatever value the caller passed in.
                    iRes = Idb.GetOutValue("RETVAL").ToString().GetInt();
                    DataUtil.SendSuccessTrap(eTrapApi.GetChatDetails, "ChatRepository.GetChatInfo()", "SPCHAT_API_GET_CHATDEATILS_V1");
                }
            }
            catch (Exception exp)
            {
                // The exception is logged and trapped but not rethrown, so a failure returns dt
                // instead of an error, and callers must detect it through iRes or the table.
                TextLog.Error("", "syvoraapi", "Message::" + exp.Message + "::StackTrace::" + exp.StackTrace);
                DataUtil.SendFailureTrap(exp, eTrapApi.GetChatDetails, "ChatRepository.GetChatInfo()", "SPCHAT_API_GET_CHATDEATILS_V1", "DSN_CHAT");
            }

            return dt;
        }
        
		/// <summary>
		/// The CheckCustomerInfo
		/// </summary>
		/// <param name="groupId">The groupId<see cref="int"/></param>
		/// <param name="teamId">The teamId<see cref="int"/></param>
		/// <param name="channelId">The channelId<see cref="int"/></param>
		/// <param name="socialId">The socialId<see cref="string"/></param>
		/// <param name="customerId">The customerId<see cref="string"/></param>
		/// <param name="destId">The destId<see cref="string"/></param>
		/// <returns>The <see cref="int"/></returns>
		public int CheckCustomerInfo(int groupId, int teamId, int channelId, string socialId, string customerId, string destId)
        {
            // Held in locals so the log line and both traps name the same procedure and method.
            var strProc = "SPCHAT_API_CHECK_CUSTID_V1";
            var ApiMethodName = "ChatRepository.GetCustomerInfo()";
            var blUserCreated = 0;
            try
            {
                using (var Idb = new DBFactory("DSN_CHAT"))
                {
                    Idb.AddInParam("GROUPID", SqlType.BigInt, groupId);
                    Idb.AddInParam("TEAMID", SqlType.BigInt, teamId);
                    Idb.AddInParam("CHANNELID", SqlType.BigInt, channelId);
                    Idb.AddInParam("SOCIALID", SqlType.DBString, socialId);
                    Idb.AddInParam("CUSTOMERID", SqlType.VarChar, customerId);
                    Idb.AddInParam("DESTID", SqlType.VarChar, destId);
                    Idb.AddOutParam("RETVAL", SqlType.BigInt, 10);
                    Idb.RunProc(strProc);
                    // RETVAL is read through its string form, converted with GetInt and returned
                    // to the caller as it is.
                    blUserCreated = Idb.GetOutValue("RETVAL").ToString().GetInt();
                }
                // Sent only after the procedure has run and RETVAL has been read without an
                // exception.
                DataUtil.SendSuccessTrap(eTrapApi.CheckCustomerInfo, ApiMethodName, strProc);   
            }
            catch (Exception exp)
            {
                // The failure is rethrown after the log and the trap, so it is not taken for the
                // procedure's 0.
                TextLog.Error("", "syvoraapi", "procName:" + strProc + "::Message::" + exp.Message + "::StackTrace::" + exp.StackTrace);
                DataUtil.SendFailureTrap(exp, eTrapApi.CheckCustomerInfo, ApiMethodName, strProc, "DSN_CHAT");
                throw;
            }

            return blUserCreated;
        }
        #endregion
    }
}
