using System;
using SyvoRa.Data;

namespace SyvoRa.Classes
{
    public static class ChatGeneral
    {
        /// <summary>
        /// Sends DataUtil's success trap under the chat code.
        /// </summary>
        public static void SendSuccessTrap(eTrapChat trapChatCode, string senderName, string procedureName)
        {
            DataUtil.SendSuccessTrap((eTrapApi)trapChatCode, senderName, procedureName);
        }

        /// <summary>
        /// Sends DataUtil's failure trap under the chat code.
        /// </summary>
        public static void SendFailureTrap(Exception ex, eTrapChat trapChatCode, string senderName, string procedureName, string dbDetails = "DSN_CHAT", string fileName = null)
        {
            DataUtil.SendFailureTrap(ex, (eTrapApi)trapChatCode, senderName, procedureName, dbDetails, fileName);
        }

        /// <summary>
        /// The status text, " by " and the agent where there is one, then the time in the given
        /// zone (the server's time for an empty zone).
        /// </summary>
        public static string GetChatTypeCompleteMessage(string chatType, string text, string agent, DateTime timestamp, string timeZone)
        {
            return string.Format("{0}{1} at {2}", text, string.IsNullOrEmpty(agent) ? string.Empty : " by " + agent,
                CustomTime.GetUserDateTime(timeZone, timestamp).ToString(SiteConstant.DateTimeFormat));
        }
    }
}
