/*
 * Declares team, asset, tag and chat operations, keyed by team id and by conversation or chat id.
 * Lookups return a chat id, details or ADO.NET tables, and checks return a bool or an int code.
 */
using System.Collections.Generic;
using System.Data;
using SyvoRa.Model;

namespace SyvoRa.Contract
{
    public interface IChatRepository
    {
        bool CheckTeamAsset(int groupid, int teamId, int channelId, string assetId);

        DataSet GetTeamDetails(int teamid, int userGroupId);

        bool CheckTeamTags(int teamId, string tags);

        bool AddChatTags(int teamId, string chatId, string tags);

        ChatList GetChats(int teamId, int pageSize, int page = 1, Dictionary<string, object> queryDataCol = null, string filtrationQuery = null);

        /// <summary>
        /// Besides the int result, the out parameters hand back the chat id and the status, agent
        /// and tags the chat had before the change.
        /// </summary>
        int UpdatechatStatus(int teamId, string convid, UpdateChatDetails chatInfo, out long chatId, out int prevStatus, out string prevAgentUserid, out string prevTags);

        long GetChatIdByConvid(int teamId, string convid);

        ChatDetailed GetChatDetails(int teamId, string chatId);

        DataTable GetChatInfo(string convId, int teamId, ref int iRes);

        int CheckCustomerInfo(int groupId, int teamId, int channelId, string socialId, string customerId, string destId);
    }
}
