/*
 * Declares agent and user operations scoped to a team: list or fetch records, create one from
 * AgentPostParams, and update one from AgentPutParams, where the update calls return a bool the
 * implementation takes from a UserExists flag.
 */
using SyvoRa.Model;
using Newtonsoft.Json.Linq;

namespace SyvoRa.Contract
{
    public interface IUserRepository
    {
        AgentsDetailInfo GetAgents(int teamId, bool? acceptingChats = null, int? status = null);

        AgentDetailedInfo GetAgent(int teamId, int agentId);

        AgentDetailedInfo AddAgent(int userGroupId, int teamId, AgentPostParams userParams);

        bool UpdateAgent(int userGroupId, int teamId, int agentId, AgentPutParams agentParams);

        UsersDetailInfo GetUsers(int teamId, int pageSize, int page = 1, string filterCriteria = null);

        UserDetailedInfo GetUser(int teamId, int agentId);

        UserDetailedInfo AddUser(int userGroupId, int teamId, AgentPostParams userParams);

        /// <summary>
        /// userDetailedInfo is filled with the updated record when the implementation gets one
        /// back, and is null otherwise.
        /// </summary>
        bool UpdateUser(int userGroupId, int teamId, int agentId, AgentPutParams agentParams, out UserDetailedInfo userDetailedInfo);
    }
}
