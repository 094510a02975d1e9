/*
 * Implements IUserRepository with stored procedures on the DSN_WMS connection. Each public method
 * opens a DBFactory in a using block, adds its parameters, runs one procedure and maps the rows
 * after the block ends. The agent methods build objects column by column through ProcessAgentsData
 * and ProcessAgentData, while the user methods use MapData. Custom attributes go out as a
 * key^value|key^value string built by GetSerializedCustomAttributes and come back as a table that
 * GetSerializedCA turns into a JObject, each translating the business and location keys. A success
 * trap follows each completed mapping; any exception sends a failure trap on DSN_CHAT and is
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvoRa.Contract;
using SyvoRa.Model;
using System.Data;
using ELLERIX.SqlWrapper;
using SyvoRa.Classes;
using WebPMS.Config;
using Newtonsoft.Json.Linq;

namespace SyvoRa.Data
{
    /// <summary>
    /// Holds no fields, so calls share no state and each one opens and disposes its own DBFactory.
    /// </summary>
    public class UserRepository : IUserRepository
    {
        /// <summary>
        /// Gets all agents of a team
        /// </summary>
        public AgentsDetailInfo GetAgents(int teamId, bool? acceptingChats = null, int? status = null)
        {
            AgentsDetailInfo aDetailInfo;

            try
            {
                DataTable dtAgents;

                using (DBFactory dbFactory = new DBFactory(SiteConstant.DSN_WMS))
                {
                    // TeamId is always sent; the two filters below are added only when the caller
                    // supplies them, so a null filter is not passed to the procedure at all.
                    dbFactory.AddInParam("TeamId", SqlType.Int, teamId);

                    if (acceptingChats.HasValue)
                    {
                        dbFactory.AddInParam("AcceptingChats", SqlType.Bit, acceptingChats);
                    }

                    if (status.HasValue)
                    {
                        dbFactory.AddInParam("Status", SqlType.Int, status);
                    }

                    dbFactory.RunProc("spChat_API_GetUsers_V1", out dtAgents);
                }

                // Mapping runs after the using block, so the DBFactory is already disposed and
                // only the in-memory DataTable is read.
                aDetailInfo = ProcessAgentsData(dtAgents);
                // The success trap is sent only after mapping succeeds, so a bad cast in
                // ProcessAgentsData is reported through the catch as a failure.
                ChatGeneral.SendSuccessTrap(eTrapChat.C5000534, "UserRepository.GetAgents()", "spChat_API_GetUsers_V1");
            }
            catch (Exception ex)
            {
                // Reports with the same trap code as the success path; the bare throw then keeps
                // the original exception and stack trace for the caller.
                ChatGeneral.SendFailureTrap(ex, eTrapChat.C5000534, "UserRepository.GetAgents()", "spChat_API_GetUsers_V1", SiteConstant.DSN_CHAT);
                throw;
            }

            return aDetailInfo;
        }

        /// <summary>
        /// Gets an agent of a team
        /// </summary>
        /// <param name="agentId">agent id</param>
        public AgentDetailedInfo GetAgent(int teamId, int agentId)
        {
            AgentDetailedInfo aDetailInfo;

            try
            {
                DataSet dsAgentDetails;

                using (DBFactory dbFactory = new DBFactory(SiteConstant.DSN_WMS))
                {
                    dbFactory.AddInParam("TeamId", SqlType.Int, teamId);
                    dbFactory.AddInParam("UserId", SqlType.Int, agentId);

                    // Two result sets are read from this DataSet: table 0 holds the agent row and
                    // table 1 its custom attributes, both used by ProcessAgentData.
                    dbFactory.RunProc("spChat_API_GetUser_V1", out dsAgentDetails, 2);
                }

                // An unknown agent gives an empty first table. Returning null here leaves the try
                // early, so no success trap is sent for a missing agent.
                if (dsAgentDetails.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                aDetailInfo = ProcessAgentData(dsAgentDetails);
                ChatGeneral.SendSuccessTrap(eTrapChat.C5000539, "UserRepository.GetAgent()", "spChat_API_GetUser_V1");
            }
            catch (Exception ex)
            {
                ChatGeneral.SendFailureTrap(ex, eTrapChat.C5000539, "UserRepository.GetAgent()", "spChat_API_GetUser_V1", SiteConstant.DSN_CHAT);
                throw;
            }

            return aDetailInfo;
        }

        /// <summary>
        /// Turns each row into an AgentInfo in row order; an empty table yields an AgentsDetailInfo
        /// with nothing added. The direct casts need non-null values of exactly these types, so a
        /// DBNull or a mismatched column throws InvalidCastException, which the caller's catch
        /// reports.
        /// </summary>
        private AgentsDetailInfo ProcessAgentsData(DataTable dtAgents)
        {
            AgentsDetailInfo aDetailInfo = new AgentsDetailInfo();

            foreach (DataRow drAgent in dtAgents.AsEnumerable())
            {
                // Status is the name of the UserStatus member for the stored number, lower-cased;
                // a number with no matching member comes out as its digits, because Enum.ToString
                // falls back to the numeric value.
                AgentInfo aInfo = new AgentInfo
                {
                    Id = (int)drAgent["userid"],
                    CreatedAt = (DateTime)drAgent["createddate"],
                    UpdatedAt = (DateTime)drAgent["updateddate"],
                    FirstName = drAgent["fname"].ToString(),
                    LastName = drAgent["lname"].ToString(),
                    LoginId = drAgent["loginid"].ToString(),
                    EmailId = drAgent["email"].ToString(),
                    Status = ((UserStatus)drAgent["status"]).ToString().ToLower(),
                    AcceptingChats = (bool)drAgent["accept_chats"],
                    ActiveChats = (int)drAgent["active_chats"]
                };

                aDetailInfo.Agents.Add(aInfo);
            }

            return aDetailInfo;
        }

        /// <summary>
        /// Reads only the first row of table 0, so the caller must already have checked that the
        /// row exists. Columns shared with ProcessAgentsData are mapped the same way, plus job
        /// description, role and scope, role type, the email-login flag and the attributes from
        /// table 1.
        /// </summary>
        private AgentDetailedInfo ProcessAgentData(DataSet dsAgentDetails)
        {
            AgentDetailedInfo aDetailInfo = new AgentDetailedInfo();
            DataRow drAgent = dsAgentDetails.Tables[0].Rows[0];

            aDetailInfo.Id = (int)drAgent["userid"];
            aDetailInfo.CreatedAt = (DateTime)drAgent["createddate"];
            aDetailInfo.UpdatedAt = (DateTime)drAgent["updateddate"];
            aDetailInfo.FirstName = drAgent["fname"].ToString();
            aDetailInfo.LastName = drAgent["lname"].ToString();
            aDetailInfo.LoginId = drAgent["loginid"].ToString();
            aDetailInfo.EmailId = drAgent["email"].ToString();
            aDetailInfo.Status = ((UserStatus)drAgent["status"]).ToString().ToLower();
            aDetailInfo.AcceptingChats = (bool)drAgent["accept_chats"];
            aDetailInfo.ActiveChats = (int)drAgent["active_chats"];
            aDetailInfo.JobDescription = drAgent["jobdescription"].ToString();
            aDetailInfo.Privileges = new AgentPriviledges
            {
                Role = drAgent["role"].ToString(),
                Scope = new AgentRoleScope
                {
                    Group = drAgent["group"].ToString(),
                    Team = drAgent["team"].ToString()
                }
            };
            aDetailInfo.RoleType = drAgent["roletype"].ToString();
            // Needs a second table in the DataSet; a result with only one table throws here.
            aDetailInfo.CustomAttributes = GetSerializedCA(dsAgentDetails.Tables[1]);
            aDetailInfo.LoginUsingEmail = (bool)drAgent["loginusingemail"];

            return aDetailInfo;
        }

        /// <summary>
        /// Builds a JObject with one string property per attribute row, keyed by metaname with
        /// metavalue as the value. The stored names BUZUNIT and LOCATION become business and
        /// location, the reverse of GetSerializedCustomAttributes; other names pass through
        /// unchanged and are matched case-sensitively. Rows (BUZUNIT, Sales) and (floor, 2) give
        /// {"business":"Sales","floor":"2"}.
        /// </summary>
        private JObject GetSerializedCA(DataTable dtAttributes)
        {
            JObject jObject = new JObject();

            foreach (DataRow drAttribute in dtAttributes.AsEnumerable())
            {
                string metaname = drAttribute["metaname"].ToString();

                if (metaname == "BUZUNIT")
                {
                    metaname = "business";
                }

                if (metaname == "LOCATION")
                {
                    metaname = "location";
                }

                // JObject.Add throws when the name is already present, so two rows with the same
                // resulting key fail the whole read.
                jObject.Add(metaname, drAttribute["metavalue"].ToString());
            }

            return jObject;
        }

        /// <summary>
        /// Adds an agent
        /// </summary>
        /// <param name="userGroupId"></param>
        /// <param name="teamId"></param>
        /// <param name="agentParams"></param>
        public AgentDetailedInfo AddAgent(int userGroupId, int teamId, AgentPostParams agentParams)
        {
            AgentDetailedInfo aDetailInfo;

            try
            {
                DataSet dsAgentDetails;

                using (DBFactory dbFactory = new DBFactory(SiteConstant.DSN_WMS))
                {
                    dbFactory.AddInParam("UserGroupId", SqlType.Int, userGroupId);
                    dbFactory.AddInParam("TeamId", SqlType.Int, teamId);
                    dbFactory.AddInParam("FirstName", SqlType.NVarchar, agentParams.FirstName);
                    dbFactory.AddInParam("LoginId", SqlType.Varchar, agentParams.LoginId);
                    dbFactory.AddInParam("LastName", SqlType.NVarchar, agentParams.LastName);
                    // FullName is the two names joined by one space, so Ann and Lee give "Ann
                    // Lee"; a null part becomes empty in the interpolation and leaves a stray
                    // space.
                    dbFactory.AddInParam("FullName", SqlType.NVarchar, $"{agentParams.FirstName} {agentParams.LastName}");
                    // The email is stored lower-cased; EmailId must not be null or this throws
                    // before the procedure runs.
                    dbFactory.AddInParam("EmailId", SqlType.Varchar, agentParams.EmailId.ToLower());
                    dbFactory.AddInParam("AcceptingChats", SqlType.Int, agentParams.AcceptingChats);                 
                    // The password reaches the database only after passing through AES.Encrypt.
                    dbFactory.AddInParam("Password", SqlType.Varchar, AES.Encrypt(agentParams.Password));
                    dbFactory.AddInParam("JobDescription", SqlType.Varchar, agentParams.JobDescription);
                    dbFactory.AddInParam("Role", SqlType.Varchar, agentParams.Role);
                    dbFactory.AddInParam("LoginUsingEmail", SqlType.Bit, agentParams.LoginUsingEmail);
                    // All attributes travel as one flat string built by
                    // GetSerializedCustomAttributes.
                    dbFactory.AddInParam("CustomAttributes", SqlType.Varchar, GetSerializedCustomAttributes(agentParams.CustomAttributes));

                    dbFactory.RunProc("spChat_API_CreateUser_V2", out dsAgentDetails, 2);
                }

                // Null is returned only when no tables come back at all, unlike GetAgent, which
                // tests for an empty first table.
                if (dsAgentDetails.Tables.Count == 0)
                {
                    return null;
                }

                // The returned agent is read back from the procedure's result, so its id and dates
                // are the ones in the stored row, not values from agentParams.
                aDetailInfo = ProcessAgentData(dsAgentDetails);
                ChatGeneral.SendSuccessTrap(eTrapChat.C5000536, "UserRepository.AddAgent()", "spChat_API_CreateUser_V2");
            }
            catch (Exception ex)
            {
                ChatGeneral.SendFailureTrap(ex, eTrapChat.C5000536, "UserRepository.AddAgent()", "spChat_API_CreateUser_V2", SiteConstant.DSN_CHAT);
                throw;
            }

            return aDetailInfo;
        }

        /// <summary>
        /// Updates an agent
        /// </summary>
        /// <param name="userGroupId"></param>
        /// <param name="teamId"></param>
        /// <param name="agentId"></param>
        /// <param name="agentParams"></param>
        public bool UpdateAgent(int userGroupId, int teamId, int agentId, AgentPutParams agentParams)
        {
            bool agentExists;

            try
            {
                using (DBFactory dbFactory = new DBFactory(SiteConstant.DSN_WMS))
                {
                    // Unlike AddAgent, no login id, email, password, role or accepting-chats value
                    // is sent, and the group parameter is named GroupId here.
                    dbFactory.AddInParam("GroupId", SqlType.Int, userGroupId);
                    dbFactory.AddInParam("TeamId", SqlType.Int, teamId);
                    dbFactory.AddInParam("UserId", SqlType.Int, agentId);
                    dbFactory.AddInParam("FirstName", SqlType.NVarchar, agentParams.FirstName);
                    dbFactory.AddInParam("LastName", SqlType.NVarchar, agentParams.LastName);
                    dbFactory.AddInParam("FullName", SqlType.NVarchar, $"{agentParams.FirstName} {agentParams.LastName}");
                    // The status text is matched to a UserStatus member ignoring case and its
                    // number is sent. Text matching no member makes Enum.Parse throw
                    // ArgumentException, which is trapped and rethrown like a database error.
                    dbFactory.AddInParam("Status", SqlType.Int, (int)Enum.Parse(typeof(UserStatus), agentParams.Status, true));                    
                    dbFactory.AddInParam("JobDescription", SqlType.Varchar, agentParams.JobDescription);
                    dbFactory.AddInParam("LoginUsingEmail", SqlType.Bit, agentParams.LoginUsingEmail);
                    dbFactory.AddInParam("CustomAttributes", SqlType.Varchar, GetSerializedCustomAttributes(agentParams.CustomAttributes));
                    // UserExists is an output bit: it must be registered before RunProc and read
                    // after it, inside the using block while dbFactory is still open.
                    dbFactory.AddOutParam("UserExists", SqlType.Bit, 1);

                    dbFactory.RunProc("spChat_API_UpdateUser_V3");
                    agentExists = (bool)dbFactory.GetOutValue("UserExists");
                }

                ChatGeneral.SendSuccessTrap(eTrapChat.C5000537, "UserRepository.UpdateAgent()", "spChat_API_UpdateUser_V3");
            }
            catch (Exception ex)
            {
                ChatGeneral.SendFailureTrap(ex, eTrapChat.C5000537, "UserRepository.UpdateAgent()", "spChat_API_UpdateUser_V3", SiteConstant.DSN_CHAT);
                throw;
            }

            // The result is the procedure's UserExists flag, so false reports that flag and not a
            // failed call; failures throw instead.
            return agentExists;
        }

        /// <summary>
        /// Flattens the attribute object into key^value pairs joined by |, turning business and
        /// location in any letter case into BUZUNIT and LOCATION. {"business":"Sales","floor":"2"}
        /// becomes "BUZUNIT^Sales|floor^2"; an empty object gives an empty string, and a null
        /// object throws.
        /// </summary>
        private string GetSerializedCustomAttributes(JObject attributesObject)
        {
            string serializedAttributes = string.Empty;

            var keys = attributesObject.Properties().ToArray();
            for(int i = 0; i < keys.Length; i++)
            {
                string key = keys[i].Name;

                if (key.ToLower() == "business")
                {
                    key = "BUZUNIT";
                }

                if(key.ToLower() == "location")
                {
                    key = "LOCATION";
                }

                serializedAttributes += $"{key}^{keys[i].Value}";

                // The separator goes only between pairs, so no | follows the last one.
                if(i < keys.Length -1)
                {
                     serializedAttributes += "|";
                }
            }

            return serializedAttributes;
        }

        /// <summary>
        /// Gets a page of the users of a team
        /// </summary>
        public UsersDetailInfo GetUsers(int teamId, int pageSize, int page = 1, string filterCriteria = null)
        {
            // Starts from an empty result so that a query returning no rows still yields an object
            // rather than null.
            UsersDetailInfo usersInfo = new UsersDetailInfo();
            try
            {
                DataTable dtUsers;

                using (DBFactory dbFactory = new DBFactory(SiteConstant.DSN_WMS))
                {
                    dbFactory.AddInParam("TEAMID", SqlType.Int, teamId);
                    dbFactory.AddInParam("PAGENO", SqlType.Int, page);
                    dbFactory.AddInParam("PAGESIZE", SqlType.Int, pageSize);
                    if (!string.IsNullOrEmpty(filterCriteria))
                    {
                        // The filter text is sent as a varchar of size 6000 and only when
                        // non-empty, so an empty string acts like null.
                        dbFactory.AddInParam("WHERE", SqlType.Varchar, 6000, filterCriteria);
                    }

                    dbFactory.RunProc("spChat_API_GetUsers_V2", out dtUsers);
                }

                // API Pagination info
                if (dtUsers.Rows.Count > 0)
                {
                    // The paging values are taken from the first row only, replacing the empty
                    // object made above; then every row, including that first one, is mapped again
                    // as a UserInfo and appended to Users.
                    usersInfo = dtUsers.Rows[0].MapData<UsersDetailInfo>();
                }

                // User info
                usersInfo.Users.AddRange(dtUsers.AsEnumerable().Select(x => x.MapData<UserInfo>()));

                // Reached only after both mappings succeed, so a mapping error is reported as a
                // failure.
                ChatGeneral.SendSuccessTrap(eTrapChat.C5000108, "UserRepository.GetUsers()", "spChat_API_GetUsers_V2");
            }
            catch (Exception ex)
            {
                ChatGeneral.SendFailureTrap(ex, eTrapChat.C5000108, "UserRepository.GetUsers()", "spChat_API_GetUsers_V2", SiteConstant.DSN_CHAT);
                throw;
            }

            return usersInfo;
        }

        /// <summary>
        /// Gets a user of a team
        /// </summary>
        /// <param name="agentId">user id</param>
        public UserDetailedInfo GetUser(int teamId, int agentId)
        {
            UserDetailedInfo userInfo;

            try
            {
                DataSet dsUserInfo;

                using (DBFactory dbFactory = new DBFactory(SiteConstant.DSN_WMS))
                {
                    dbFactory.AddInParam("TeamId", SqlType.Int, teamId);
                    dbFactory.AddInParam("UserId", SqlType.Int, agentId);

                    dbFactory.RunProc("spChat_API_GetUser_V2", out dsUserInfo, 2);
                }

                // A missing user gives an empty first table and a null result, with no success
                // trap sent.
                if (dsUserInfo.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                // The user row is mapped by MapData, then the attributes from table 1 are assigned
                // over whatever that mapping set on CustomAttributes.
                userInfo = dsUserInfo.Tables[0].Rows[0].MapData<UserDetailedInfo>();
                userInfo.CustomAttributes = GetSerializedCA(dsUserInfo.Tables[1]);

                ChatGeneral.SendSuccessTrap(eTrapChat.C5000608, "UserRepository.GetUser()", "spChat_API_GetUser_V2");
            }
            catch (Exception ex)
            {
                ChatGeneral.SendFailureTrap(ex, eTrapChat.C5000608, "UserRepository.GetUser()", "spChat_API_GetUser_V2", SiteConstant.DSN_CHAT);
                throw;
            }

            return userInfo;
        }

        /// <summary>
        /// Adds a user
        /// </summary>
        /// <param name="userGroupId"></param>
        /// <param name="teamId"></param>
        /// <param name="agentParams"></param>
        public UserDetailedInfo AddUser(int userGroupId, int teamId, AgentPostParams agentParams)
        {
            UserDetailedInfo userInfo;

            try
            {
                DataSet dsUserInfo;

                using (DBFactory dbFactory = new DBFactory(SiteConstant.DSN_WMS))
                {
                    // Takes the same inputs and transformations as AddAgent but calls the V3
                    // create procedure, whose result is mapped into UserDetailedInfo.
                    dbFactory.AddInParam("UserGroupId", SqlType.Int, userGroupId);
                    dbFactory.AddInParam("TeamId", SqlType.Int, teamId);
                    dbFactory.AddInParam("FirstName", SqlType.NVarchar, agentParams.FirstName);
                    dbFactory.AddInParam("LoginId", SqlType.Varchar, agentParams.LoginId);
                    dbFactory.AddInParam("LastName", SqlType.NVarchar, agentParams.LastName);
                    dbFactory.AddInParam("FullName", SqlType.NVarchar, $"{agentParams.FirstName} {agentParams.LastName}");
                    dbFactory.AddInParam("EmailId", SqlType.Varchar, agentParams.EmailId.ToLower());
                    dbFactory.AddInParam("AcceptingChats", SqlType.Int, agentParams.AcceptingChats);
                    dbFactory.AddInParam("Password", SqlType.Varchar, AES.Encrypt(agentParams.Password));
                    dbFactory.AddInParam("JobDescription", SqlType.Varchar, agentParams.JobDescription);
                    dbFactory.AddInParam("Role", SqlType.Varchar, agentParams.Role);
                    dbFactory.AddInParam("LoginUsingEmail", SqlType.Bit, agentParams.LoginUsingEmail);
                    dbFactory.AddInParam("CustomAttributes", SqlType.Varchar, GetSerializedCustomAttributes(agentParams.CustomAttributes));

                    dbFactory.RunProc("spChat_API_CreateUser_V3", out dsUserInfo, 2);
                }

                // Only a result with no tables gives null; once tables come back, row 0 of table 0
                // and all of table 1 are read.
                if (dsUserInfo.Tables.Count == 0)
                {
                    return null;
                }

                userInfo = dsUserInfo.Tables[0].Rows[0].MapData<UserDetailedInfo>();
                userInfo.CustomAttributes = GetSerializedCA(dsUserInfo.Tables[1]);

                ChatGeneral.SendSuccessTrap(eTrapChat.C5000609, "UserRepository.AddUser()", "spChat_API_CreateUser_V3");
            }
            catch (Exception ex)
            {
                ChatGeneral.SendFailureTrap(ex, eTrapChat.C5000609, "UserRepository.AddUser()", "spChat_API_CreateUser_V3", SiteConstant.DSN_CHAT);
                throw;
            }

            return userInfo;
        }

        /// <summary>
        /// Updates a user
        /// </summary>
        /// <param name="userGroupId"></param>
        /// <param name="teamId"></param>
        /// <param name="agentId"></param>
        /// <param name="agentParams"></param>
        public bool UpdateUser(int userGroupId, int teamId, int agentId, AgentPutParams agentParams, out UserDetailedInfo userDetailedInfo)
        {
            // An out parameter must be assigned on every path, so it starts as null and stays null
            // when the procedure returns no tables or an exception is thrown.
            userDetailedInfo = null;
            bool userExists;
            
            try
            {
                DataSet dataset;

                using (DBFactory dbFactory = new DBFactory(SiteConstant.DSN_WMS))
                {
                    dbFactory.AddInParam("GroupId", SqlType.Int, userGroupId);
                    dbFactory.AddInParam("TeamId", SqlType.Int, teamId);
                    dbFactory.AddInParam("UserId", SqlType.Int, agentId);
                    dbFactory.AddInParam("FirstName", SqlType.NVarchar, agentParams.FirstName);
                    dbFactory.AddInParam("LastName", SqlType.NVarchar, agentParams.LastName);
                    dbFactory.AddInParam("FullName", SqlType.NVarchar, $"{agentParams.FirstName} {agentParams.LastName}");
                    dbFactory.AddInParam("Status", SqlType.Int, (int)Enum.Parse(typeof(UserStatus), agentParams.Status, true));
                    dbFactory.AddInParam("JobDescription", SqlType.Varchar, agentParams.JobDescription);
                    dbFactory.AddInParam("LoginUsingEmail", SqlType.Bit, agentParams.LoginUsingEmail);
                    dbFactory.AddInParam("CustomAttributes", SqlType.Varchar, GetSerializedCustomAttributes(agentParams.CustomAttributes));
                    // The same UserExists output bit as in UpdateAgent, read after RunProc while
                    // dbFactory is still open.
                    dbFactory.AddOutParam("UserExists", SqlType.Bit, 1);

                    // This version also returns result sets, which are used to fill the out value
                    // with the updated user.
                    dbFactory.RunProc("spChat_API_UpdateUser_V4", out dataset, 2);
                    userExists = (bool)dbFactory.GetOutValue("UserExists");
                }

                // When tables are present, the updated row and its attributes go into the out
                // value; the bool result still comes only from UserExists.
                if (dataset.Tables.Count > 0)
                {
                    userDetailedInfo = dataset.Tables[0].Rows[0].MapData<UserDetailedInfo>();
                    userDetailedInfo.CustomAttributes = GetSerializedCA(dataset.Tables[1]);
                }

                ChatGeneral.SendSuccessTrap(eTrapChat.C5000537, "UserRepository.UpdateAgent()", "spChat_API_UpdateUser_V4");
            }
            catch (Exception ex)
            {
                ChatGeneral.SendFailureTrap(ex, eTrapChat.C5000537, "UserRepository.UpdateAgent()", "spChat_API_UpdateUser_V4", SiteConstant.DSN_CHAT);
                throw;
            }

            return userExists;
        }
    }
}
